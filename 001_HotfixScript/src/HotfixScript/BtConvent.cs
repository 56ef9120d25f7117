/*
 * Static helpers for a hand-rolled binary format. Write methods put a value at buf[index] and
 * return the index just past it, so calls chain by feeding each result into the next. Read methods
 * take index by ref and advance it the same way. Numbers go through BitConverter, so both sides
 * use the platform's byte order. The class also holds array copy and insert helpers, tick-based
 * time conversion and two-decimal float truncation.
 */
namespace HotfixScript
{
    using System;
    using System.Text;
    using UnityEngine;

    public class BtConvent
    {
        /// <summary>
        /// Keeps only the low 8 bits of each char, one byte per char; e.g. "AB" gives {65, 66}, and
        /// characters above 255 lose their high byte.
        /// </summary>
        public static byte[] GetCharString(string str)
        {
            byte[] buf = new byte[str.Length];
            for (int i = 0; i < str.Length; i++)
            {
                buf[i] = (byte) str[i];
            }
            return buf;
        }

        /// <summary>
        /// The caller must size buf, since nothing here grows it; the return value is index + 1,
        /// ready for the next write.
        /// </summary>
        public static int WriteChar(byte[] buf, int index, char num)
        {
            buf[index] = (byte) num;
            index++;
            return index;
        }

        public static int WriteString(byte[] buf, int index, string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                buf[index] = (byte) str[i];
                index++;
            }
            return index;
        }

        /// <summary>
        /// Writes 4 bytes in BitConverter order, so index 10 returns 14; ReadInt reads them back.
        /// </summary>
        public static int WriteInt(byte[] buf, int index, int num)
        {
            byte[] bytes = BitConverter.GetBytes(num);
            for (int i = 0; i < bytes.Length; i++)
            {
                buf[index] = bytes[i];
                index++;
            }
            return index;
        }

        public static int WriteULong(byte[] buf, int index, ulong num)
        {
            byte[] bytes = BitConverter.GetBytes(num);
            for (int i = 0; i < bytes.Length; i++)
            {
                buf[index] = bytes[i];
                index++;
            }
            return index;
        }

        /// <summary>
        /// Exactly two bytes, which ReadShort reads back.
        /// </summary>
        public static int WriteUshort(byte[] buf, int index, ushort num)
        {
            byte[] bytes = BitConverter.GetBytes(num);
            buf[index] = bytes[0];
            index++;
            buf[index] = bytes[1];
            index++;
            return index;
        }

        public static int WriteFloat(byte[] buf, int index, float num)
        {
            byte[] bytes = BitConverter.GetBytes(num);
            for (int i = 0; i < bytes.Length; i++)
            {
                buf[index] = bytes[i];
                index++;
            }
            return index;
        }

        public static int WriteSByte(byte[] buf, int index, sbyte num)
        {
            buf[index] = (byte) num;
            index++;
            return index;
        }

        /// <summary>
        /// Bytes above 0x7f map to negative values: 0xFF gives 255 - 256 = -1 and 0x80 gives -128.
        /// </summary>
        public static sbyte ReadSByte(byte[] buf, ref int index)
        {
            sbyte num;
            if (buf[index] > 0x7f)
            {
                num = (sbyte) (buf[index++] - 0x100);
            }
            else
            {
                num = (sbyte) buf[index++];
            }
            return num;
        }

        public static byte ReadByte(byte[] buf, ref int index)
        {
            return buf[index++];
        }

        /// <summary>
        /// Maps one byte to the char with that code, the inverse of WriteChar for codes 0-255.
        /// </summary>
        public static char ReadChar(byte[] buf, ref int index)
        {
            return Convert.ToChar(buf[index++]);
        }

        public static int ReadInt(byte[] buf, ref int index)
        {
            int num = BitConverter.ToInt32(buf, index);
            index += 4;
            return num;
        }

        public static ulong ReadULong(byte[] buf, ref int index)
        {
            ulong num = BitConverter.ToUInt64(buf, index);
            index += 8;
            return num;
        }

        public static ushort ReadShort(byte[] buf, ref int index)
        {
            ushort num = BitConverter.ToUInt16(buf, index);
            index += 2;
            return num;
        }

        /// <summary>
        /// The decoded value is truncated to two decimals, so a stored 1.2399 reads back as about
        /// 1.23.
        /// </summary>
        public static float ReadFloat(byte[] buf, ref int index)
        {
            float num = BitConverter.ToSingle(buf, index);
            index += 4;
            return ToRoundFloat(num);
        }

        /// <summary>
        /// Layout is a 4-byte length followed by that many UTF-8 bytes. An empty buf returns ""
        /// without touching index, while a zero length still moves index past the 4 length bytes.
        /// </summary>
        public static string ReadLengthString(byte[] buf, ref int index)
        {
            if (buf.Length == 0)
            {
                return "";
            }
            int len = ReadInt(buf, ref index);
            if (len == 0)
            {
                return "";
            }
            string str = Encoding.UTF8.GetString(buf, index, len);
            index += len;
            return str;
        }

        /// <summary>
        /// The caller supplies the byte count, and index advances by that many bytes, not by the
        /// number of characters decoded.
        /// </summary>
        public static string ReadString(byte[] buf, int len, ref int index)
        {
            string str = Encoding.UTF8.GetString(buf, index, len);
            index += len;
            return str;
        }

        /// <summary>
        /// Decodes one char per byte, matching what WriteString writes, unlike the UTF-8 decoding
        /// in ReadString.
        /// </summary>
        public static string ReadCharToString(byte[] buf, int len, ref int index)
        {
            string str = "";
            for (int i = 0; i < len; i++)
            {
                str = str + ((char) buf[index++]).ToString();
            }
            return str;
        }

        public static byte[] ReadBytes(byte[] buf, int len, ref int index)
        {
            byte[] buffer = new byte[len];
            for (int i = 0; i < len; i++)
            {
                buffer[i] = buf[index++];
            }
            return buffer;
        }

        public static byte[] GetStringBytes(string str)
        {
            return Encoding.UTF8.GetBytes(str);
        }

        /// <summary>
        /// Copies count bytes starting at start, so the source must hold at least start + count
        /// bytes.
        /// </summary>
        public static byte[] ArraySubToCount(byte[] bytes, int start, int count)
        {
            byte[] buffer = new byte[count];
            for (int i = 0; i < count; i++)
            {
                buffer[i] = bytes[start + i];
            }
            return buffer;
        }

        /// <summary>
        /// end is exclusive: start 2 and end 5 copy bytes 2, 3 and 4.
        /// </summary>
        public static byte[] ArraySubStartToEnd(byte[] bytes, int start, int end)
        {
            byte[] buffer = new byte[end - start];
            int position = 0;
            for (int i = start; i < end; i++)
            {
                buffer[position++] = bytes[i];
            }
            return buffer;
        }

        /// <summary>
        /// The string is parsed as a tick count (100-nanosecond units) added to the Unix epoch
        /// shown in local time, so "10000000" is one second after the epoch; long.Parse throws on
        /// non-numeric text.
        /// </summary>
        public static DateTime TimeCanvetToDateTime(string timeStamp)
        {
            DateTime epoch = TimeZoneInfo.ConvertTimeFromUtc(new DateTime(1970, 1, 1), TimeZoneInfo.Local);
            TimeSpan span = new TimeSpan(long.Parse(timeStamp));
            return epoch.Add(span);
        }

        /// <summary>
        /// Both strings pass through TimeCanvetToDateTime, so both are tick counts; e.g. a "20" and
        /// b "10" give "&gt;".
        /// </summary>
        public static string DateTimeCompare(string a, string b)
        {
            DateTime timeA = TimeCanvetToDateTime(a);
            DateTime timeB = TimeCanvetToDateTime(b);
            if (timeA > timeB)
            {
                return ">";
            }
            if (timeA == timeB)
            {
                return "=";
            }
            return "<";
        }

        public static int ToInt(object o)
        {
            return Convert.ToInt32(o);
        }

        public static string ToString(object o)
        {
            return o.ToString();
        }

        public static float ToFloat(object o)
        {
            return ToRoundFloat(Convert.ToSingle(o));
        }

        /// <summary>
        /// Multiplying by 100, casting to int and scaling back truncates toward zero. 3.14159
        /// becomes 314 and then about 3.14, and -1.239 becomes -123 and then about -1.23. The
        /// result is the nearest float to that value, not an exact decimal.
        /// </summary>
        public static float ToRoundFloat(float ret)
        {
            ret *= 100f;
            ret = ((int) ret) * 0.01f;
            return ret;
        }

        /// <summary>
        /// A null array counts as empty and yields a length-1 result. Otherwise a new array one
        /// longer is built with t last. The input array is never changed.
        /// </summary>
        public static T[] AddToArray<T>(T[] ts, T t)
        {
            T[] oldArray = ts;
            if (oldArray == null)
            {
                ts = new T[1];
            }
            else
            {
                ts = new T[oldArray.Length + 1];
                for (int i = 0; i < oldArray.Length; i++)
                {
                    ts[i] = oldArray[i];
                }
            }
            ts[ts.Length - 1] = t;
            return ts;
        }

        /// <summary>
        /// Copies the old items around a gap at index, then fills the gap. E.g. {a, b, c} with
        /// index 1: a goes to 0, position skips 1, b and c go to 2 and 3, and x fills 1, giving {a,
        /// x, b, c}. index must lie in 0..Length, and must be 0 for a null array.
        /// </summary>
        public static T[] InsetToArray<T>(T[] ts, int index, T t)
        {
            T[] oldArray = ts;
            if (oldArray == null)
            {
                ts = new T[1];
            }
            else
            {
                ts = new T[oldArray.Length + 1];
                int position = 0;
                for (int i = 0; i < oldArray.Length; i++)
                {
                    if (position == index)
                    {
                        position++;
                    }
                    ts[position++] = oldArray[i];
                }
            }
            ts[index] = t;
            return ts;
        }
    }
}
