/*
 * Represents a possibly very large number as a float mantissa eLeft times ten to the integer power
 * eRight. The value is kept normalized so the mantissa's magnitude lies in [1, 10), or is exactly
 * zero. Values are built from floats or from strings such as "1.5E+03", or from ranges "a~b" drawn
 * at random. Arithmetic aligns or combines the exponents and then renormalizes with
 * RestCalcUnitNumber. Display splits the exponent into groups of three and appends a suffix from
 * unitDesc, which starts empty.
 */
using UnityEngine;
using System;
using HUnityFrame;

namespace HotfixScript
{
    public struct NumberSuperValue
    {
        public float eLeft;
        public int eRight;
        /// <summary>
        /// Never assigned, so it keeps mantissa 0 and exponent 0, the same form RestCalcUnitNumber
        /// gives any zero.
        /// </summary>
        public static NumberSuperValue Zero;
        public NumberSuperValue(float value)
        {
            eLeft = value;
            eRight = 0;
            RestCalcUnitNumber();
        }

        /// <summary>
        /// Accepts mantissa-exponent text, two such values joined by '~' (a random value between
        /// them), or plain numbers and ranges handled by GetRandomRangeValue. Null or empty text
        /// leaves zero.
        /// </summary>
        public NumberSuperValue(string numstr)
        {
            eLeft = 0;
            eRight = 0;
            if (string.IsNullOrEmpty(numstr))
            {
                return;
            }
            if (numstr.IndexOf('E') > -1)
            {
                if (numstr.IndexOf('~') > -1)
                {
                    var numberval = numstr.Split('~');
                    var a = new NumberSuperValue(numberval[0]);
                    var b = new NumberSuperValue(numberval[1]);
                    var c = Random(a, b);
                    eLeft = c.eLeft;
                    eRight = c.eRight;
                }
                else
                {
                    // "2.5E-04" splits into "2.5" and "-04". Digits are read from the second
                    // character on and the sign from the first, giving 2.5 and -4, so the exponent
                    // part is expected to start with + or -.
                    var numberval = numstr.Split('E');
                    float.TryParse(numberval[0], out eLeft);
                    int.TryParse(numberval[1].Substring(1), out eRight);
                    if (numberval[1][0] == '-')
                    {
                        eRight = -eRight;
                    }
                }
            }
            else
            {
                eLeft = GetRandomRangeValue(numstr);
            }
            RestCalcUnitNumber();
        }

        /// <summary>
        /// Shifts the mantissa one decimal place at a time and moves the exponent to match. For
        /// example, 12345 becomes 1.2345 with exponent 4, and 0.05 becomes 5 with exponent -2. Zero
        /// gets exponent 0 so that all zeros compare equal.
        /// </summary>
        public void RestCalcUnitNumber()
        {
            if (eLeft == 0)
            {
                eRight = 0;
                return;
            }
            while (eLeft >= 10 || eLeft <= -10)
            {
                eRight++;
                eLeft *= 0.1f;
            }
            while (eLeft < 1 && eLeft > -1)
            {
                eRight--;
                eLeft *= 10;
            }
        }

        /// <summary>
        /// Unparsable text gives 0. Whole-number range ends go straight to
        /// RandomHelper.RandomNumber; if either end has a decimal point, both ends are scaled by
        /// 10000 so the draw keeps four decimal places.
        /// </summary>
        public static float GetRandomRangeValue(string desc)
        {
            if (string.IsNullOrEmpty(desc))
            {
                return 0;
            }
            float result;
            if (desc.IndexOf('~') > -1)
            {
                var rangeParts = desc.Split('~');
                float a;
                float.TryParse(rangeParts[0], out a);
                float b;
                float.TryParse(rangeParts[1], out b);
                if (rangeParts[0].IndexOf('.') > -1 || rangeParts[1].IndexOf('.') > -1)
                {
                    //带小数点 * 0.0001是为了取小数：如0~4，在参数表里边填的0.0001~3.9999的话 拆分开是0 和3.9999 然后RandomNumber直接取(int)的话 就从0开始随机了 
                    return RandomHelper.RandomNumber((int)(a * 10000), (int)(b * 10000)) * 0.0001f + 0.0001f;
                }
                else
                {
                    return RandomHelper.RandomNumber((int)a, (int)b);
                }
            }
            else
            {
                float.TryParse(desc, out result);
            }
            return result;
        }
        /// <summary>
        /// 32位随机数
        /// </summary>
        /// <returns></returns>
        public static NumberSuperValue Random(NumberSuperValue a, NumberSuperValue b)
        {
            // When either exponent exceeds 7, the mantissa (to four decimals) and the exponent are
            // drawn separately between the matching parts of a and b, and the result is not
            // renormalized.
            if (a.eRight > 7 || b.eRight > 7) //容许最大误差10^7
            {
                NumberSuperValue c = new NumberSuperValue();
                c.eLeft = Random((int)(a.eLeft * 10000), (int)(b.eLeft * 10000)) * 0.0001f;
                c.eRight = Random(a.eRight, b.eRight);
                return c;
            }
            // Smaller values go through float and are scaled by 10000 for the draw (by less from
            // exponent 5 on, so the scaled value stays within an int). For example, 2 and 5 give a
            // value from 2 up to just under 5.
            float scale = (float)Math.Pow(10, Math.Min(4, 8 - Math.Max(a.eRight, b.eRight)));
            return new NumberSuperValue(Random((int)(a.ToFloat() * scale), (int)(b.ToFloat() * scale)) / scale);
        }

        /// <summary>
        /// Argument order does not matter, and equal bounds return that value. System.Random.Next
        /// excludes its upper bound, so the larger argument is never returned.
        /// </summary>
        public static int Random(int a, int b)
        {
            if (a == b)
            {
                return a;
            }
            if (random == null)
            {
                random = new System.Random();
            }
            int max = a;
            int min = b;
            if (a < b)
            {
                max = b;
                min = a;
            }
            return random.Next(min, max);
        }

        static int maxRightNum = 5;//低级数字的数量级加到比本身低4级的单位，忽略对总数的影响


        /// <summary>
        /// The mantissa of the operand with the smaller exponent is shifted down by the exponent
        /// gap and added to the other one's. For 3E+10 plus 2E+06 the gap is 4, so 2 becomes
        /// 0.0002 and the result is 3.0002E+10. For 2E+04 the gap is 6, which exceeds
        /// maxRightNum, so 3E+10 is returned unchanged.
        /// </summary>
        public static NumberSuperValue operator +(NumberSuperValue a, NumberSuperValue b)
        {
            NumberSuperValue result = new NumberSuperValue();
            NumberSuperValue main;
            NumberSuperValue sub;
            if (a.eRight >= b.eRight)
            {
                main = a;
                sub = b;
            }
            else
            {
                main = b;
                sub = a;
            }
            int exponentGap = main.eRight - sub.eRight;
            if (exponentGap > maxRightNum)
            {
                result.eLeft = main.eLeft;
                result.eRight = main.eRight;
                return result;
            }
            result.eLeft = sub.eLeft;
            while (result.eLeft != 0 && exponentGap > 0)
            {
                exponentGap--;
                result.eLeft *= 0.1f;
            }
            result.eLeft = result.eLeft + main.eLeft;
            result.eRight = main.eRight;
            result.RestCalcUnitNumber();
            return result;
        }

        /// <summary>
        /// Aligns exponents as in addition, then subtracts in whichever order gives a minus b. For
        /// 5E+03 minus 2E+02, the 2 shifts to 0.2 and the result is 4.8E+03; swapped, it is 0.2 -
        /// 5, giving -4.8E+03. Beyond maxRightNum the result is a itself, or minus b when b has
        /// the larger exponent.
        /// </summary>
        public static NumberSuperValue operator -(NumberSuperValue a, NumberSuperValue b)
        {
            NumberSuperValue result = new NumberSuperValue();
            NumberSuperValue main;
            NumberSuperValue sub;
            bool isFirst = a.eRight >= b.eRight;
            if (isFirst)
            {
                main = a;
                sub = b;
            }
            else
            {
                main = b;
                sub = a;
            }
            int exponentGap = main.eRight - sub.eRight;
            if (exponentGap > maxRightNum)
            {
                if (isFirst)
                {
                    result.eLeft = a.eLeft;
                    result.eRight = a.eRight;
                }
                else
                {
                    result.eLeft = -b.eLeft;
                    result.eRight = b.eRight;
                }
                return result;
            }
            result.eLeft = sub.eLeft;
            while (result.eLeft != 0 && exponentGap > 0)
            {
                exponentGap--;
                result.eLeft *= 0.1f;
            }
            if (isFirst)
            {
                result.eLeft = main.eLeft - result.eLeft;
            }
            else
            {
                result.eLeft = result.eLeft - main.eLeft;
            }
            result.eRight = main.eRight;
            result.RestCalcUnitNumber();
            return result;
        }
        /// <summary>
        /// 只支持和浮点值乘除
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static NumberSuperValue operator *(NumberSuperValue a, float b)
        {
            return a * new NumberSuperValue(b);
        }

        /// <summary>
        /// Multiplies mantissas and adds exponents. For example, 4E+03 times 5E+02 gives 20 with
        /// exponent 5, which renormalizes to 2E+06.
        /// </summary>
        public static NumberSuperValue operator *(NumberSuperValue a, NumberSuperValue b)
        {
            NumberSuperValue result = new NumberSuperValue();
            result.eLeft = a.eLeft * b.eLeft;
            result.eRight = a.eRight + b.eRight;
            result.RestCalcUnitNumber();
            return result;
        }

        /// <summary>
        /// Divides mantissas and subtracts exponents. For example, 2E+06 over 4E+03 gives 0.5 with
        /// exponent 3, which renormalizes to 5E+02. A zero divisor gives zero.
        /// </summary>
        public static NumberSuperValue operator /(NumberSuperValue a, NumberSuperValue b)
        {
            NumberSuperValue result = new NumberSuperValue();
            if (b.eLeft == 0)
            {
                return result;
            }
            result.eLeft = a.eLeft / b.eLeft;
            result.eRight = a.eRight - b.eRight;
            result.RestCalcUnitNumber();
            return result;
        }

        /// <summary>
        /// Requires an exact match of both fields, so mantissas that differ only by float rounding
        /// are not equal.
        /// </summary>
        public static bool operator ==(NumberSuperValue a, NumberSuperValue b)
        {
            return EqulsValue(a, b);
        }


        public static bool operator !=(NumberSuperValue a, NumberSuperValue b)
        {
            return !EqulsValue(a, b);
        }

        public static bool operator >(NumberSuperValue a, NumberSuperValue b)
        {
            return IsGreaterValue(a, b);
        }

        public static bool operator <(NumberSuperValue a, NumberSuperValue b)
        {
            if (EqulsValue(a, b))
            {
                return false;
            }
            return !IsGreaterValue(a, b);
        }


        public static bool operator >=(NumberSuperValue a, NumberSuperValue b)
        {
            return EqulsValue(a, b) || IsGreaterValue(a, b);
        }
        /// <summary>
        /// IsGreaterValue is a strict greater-than, so equal values count as less-or-equal.
        /// </summary>
        public static bool operator <=(NumberSuperValue a, NumberSuperValue b)
        {
            return !IsGreaterValue(a, b);
        }



        public static float operator %(NumberSuperValue curr, NumberSuperValue max)
        {
            //只计算二个数的比（0~1）
            return (curr / max).ToFloat();
        }


        #region helper

        static bool EqulsValue(NumberSuperValue a, NumberSuperValue b)
        {
            if (a.eLeft == b.eLeft && a.eRight == b.eRight)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Values of different signs (zero counts as its own sign) compare by mantissa. Otherwise
        /// the larger exponent wins for positive values and loses for negative ones, and with equal
        /// exponents the larger mantissa wins. For example, 2E+05 beats 9E+04.
        /// </summary>
        static bool IsGreaterValue(NumberSuperValue a, NumberSuperValue b)
        {
            if (Math.Sign(a.eLeft) != Math.Sign(b.eLeft))
            {
                return a.eLeft > b.eLeft;
            }
            if (a.eRight != b.eRight)
            {
                return (a.eRight > b.eRight) == (a.eLeft > 0);
            }
            if (a.eRight == b.eRight && a.eLeft > b.eLeft)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 计算在最大值的百分比下的数值
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public NumberSuperValue CalcMaxValueRatio(float r)
        {
            return this * r;
        }

        #endregion

        public override string ToString()
        {
            return ToUnitString();
        }

        public string ToString(string format)
        {
            return ToUnitString(format);
        }

        static int unitInvteral = 3;
        public static string[] unitDesc = new string[0];

        /// <summary>
        /// 用单位描述方式输出值字符
        /// </summary>
        /// <returns></returns>
        string ToUnitString()
        {
            if (eLeft == 0)
            {
                return "0";
            }
            // Integer division picks the group, and the remainder scales the mantissa back. For
            // 1.2345E+04, the group is 1 and the value is 12.345, shown as "12.3" plus
            // unitDesc[1]. Division truncates toward zero, so exponent -4 gives group -1 and a
            // tenth of the mantissa.
            int unitGroup = eRight / unitInvteral;
            double calcNum = eLeft * Math.Pow(10, eRight - unitGroup * unitInvteral);
            string leftdesc = GetLeftFormatStr(calcNum);
            return leftdesc + ParseUnitDesc(unitGroup);
        }
        /// <summary>
        /// 用单位描述方式输出值字符
        /// </summary>
        /// <returns></returns>
        string ToUnitString(string format)
        {
            int unitGroup = eRight / unitInvteral;
            double calcNum = eLeft * Math.Pow(10, eRight - unitGroup * unitInvteral);
            // The formatted fraction is shown only when it exceeds 0.01; otherwise the truncated
            // whole part is shown.
            if (calcNum - (int)calcNum > 0.01f)
            {
                return calcNum.ToString(format) + ParseUnitDesc(unitGroup);
            }
            return ((int)calcNum).ToString() + ParseUnitDesc(unitGroup);
        }

        /// <summary>
        /// Negative groups use the suffix of their absolute value. Groups past the table end are
        /// built by prefixing a shorter suffix to the last entry; with four entries, group 5 gives
        /// unitDesc[2] + unitDesc[3].
        /// </summary>
        string ParseUnitDesc(int unitGroup)
        {
            if (unitGroup < 0)
            {
                unitGroup = -unitGroup;
            }
            if (unitGroup == 0 || unitDesc.Length == 0)
            {
                return "";
            }
            if (unitGroup < unitDesc.Length)
            {
                return unitDesc[unitGroup];
            }
            return ParseUnitDesc(unitGroup - unitDesc.Length + 1) + unitDesc[unitDesc.Length - 1];
        }

        /// <summary>
        /// Chooses the number of decimals from the size of the fraction. For example, 12.345 prints
        /// as "12.3", 12.05 prints as "12.05", and 12.97 prints as "13". Tiny fractions print no
        /// decimals when the whole part is nonzero, and up to seven decimals when it is zero.
        /// </summary>
        string GetLeftFormatStr(double v)
        {
            double fraction = v - (int)v;
            if (fraction >= 0.1f)
            {
                if (fraction > 0.95f) //四舍五入
                {
                    return v.ToString("f0");
                }
                return v.ToString("f1");
            }
            else if (fraction >= 0.01f)
            {
                return v.ToString("f2");
            }
            else if (fraction >= 0.001f)
            {
                return v.ToString("f3");
            }
            else
            {
                if ((int)v != 0)//四舍五入
                {

                    return v.ToString("f0");
                }
                if (fraction >= 0.0001f)
                {
                    return v.ToString("f4");
                }
                else if (fraction >= 0.00001f)
                {
                    return v.ToString("f5");
                }
                else if (fraction > 0.0000001f)
                {
                    return v.ToString("f6");
                }
                return v.ToString("f7");
            }
        }


        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public NumberSuperValue Clone()
        {
            return new NumberSuperValue() { eLeft = this.eLeft, eRight = this.eRight };
        }

        /// <summary>
        /// Exponents beyond the float range become infinity or zero on the cast.
        /// </summary>
        public float ToFloat()
        {
            return (float)(eLeft * Math.Pow(10, eRight));
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// 偷偷使用的字符串输出
        /// </summary>
        /// <returns></returns>
        public string ToNumberString()
        {
            // Writes the form the string constructor parses back. For example, exponent 3 gives
            // "1.5E+03", and exponent -5 gives "2E-05" because d2 pads the digits after the sign.
            if (eRight < 0)
            {
                return eLeft.ToString() + "E" + string.Format("{0:d2}", eRight);
            }
            return eLeft.ToString() + "E+" + string.Format("{0:d2}", eRight);
        }
        static System.Random random = null;
    }
}
