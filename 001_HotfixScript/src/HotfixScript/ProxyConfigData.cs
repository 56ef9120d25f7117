/*
 * Parses comma-separated config text made of entries like "id=value", where '%' marks a percentage
 * value and a "*n" suffix carries a type number. ParseProperty turns such text straight into
 * PropertyValue entries keyed by id, merging repeated ids with PropertyValue's + operator.
 * ParseWord splits text into WordData records and resolves each value either through
 * NumberSuperValue or as a number or random range. The second ParseProperty turns those records
 * into the same kind of dictionary.
 */
namespace HotfixScript
{
    using HUnityFrame;
    using System;
    using HotfixScript.PropertyData;

    public class ProxyConfigData
    {
        private static DictionaryClass<string, DictionaryClass<int, PropertyValue>> calcPropertyDic = new DictionaryClass<string, DictionaryClass<int, PropertyValue>>();

        public static DictionaryClass<int, PropertyValue> ParseProperty(string property)
        {
            DictionaryClass<int, PropertyValue> propertyDic = new DictionaryClass<int, PropertyValue>();
            if (!string.IsNullOrEmpty(property))
            {
                string[] entries = property.Split(new char[] { ',' });
                int index = 0;
                while (true)
                {
                    if (index >= entries.Length)
                    {
                        break;
                    }
                    // Only the id part is checked for '%'. E.g. "%5=2*3" gives isPer true, key 5,
                    // value text "2" and logType 3.
                    string[] parts = entries[index].Split(new char[] { '=' });
                    bool isPer = false;
                    if (parts[0].IndexOf('%') > -1)
                    {
                        isPer = true;
                        parts[0] = parts[0].Replace("%", "");
                    }
                    int result = 0;
                    int.TryParse(parts[0], out result);
                    // Entries without '=', with a non-numeric id, or with an id of 0 or less are
                    // skipped silently.
                    if (result > 0 && parts.Length > 1)
                    {
                        int key = result;
                        PropertyValue item = new PropertyValue();
                        int logType = 0;
                        // Text after the first '*' becomes logType (0 if it is not a number), and
                        // the text before it is the value.
                        if (parts[1].IndexOf('*') > -1)
                        {
                            string[] valueParts = parts[1].Split(new char[] { '*' });
                            int.TryParse(valueParts[1], out logType);
                            parts[1] = valueParts[0];
                        }
                        item.logType = logType;
                        if (isPer)
                        {
                            item.valuePer = new NumberSuperValue(parts[1]);
                        }
                        else
                        {
                            item.value = new NumberSuperValue(parts[1]);
                        }
                        // A repeated id is combined with the earlier entry through PropertyValue's
                        // + operator, so "5=10,5=2" yields a single entry for key 5.
                        if (!propertyDic.ContainsKey(key))
                        {
                            propertyDic[key] = item;
                        }
                        else
                        {
                            propertyDic[key] += item;
                        }
                    }
                    index++;
                }
            }
            return propertyDic;
        }

        public static WordParseData ParseWord(string words)
        {
            if (string.IsNullOrEmpty(words))
            {
                return new WordParseData();
            }
            // Text without a comma becomes a single-entry array, so Parse always gets at least one
            // item.
            if (words.IndexOf(",") > -1)
            {
                return Parse(words.Split(new char[] { ',' }));
            }
            return Parse(new string[] { words });
        }

        public static WordParseData Parse(string[] words)
        {
            WordParseData data = new WordParseData();
            data.wordDatas = new WordData[words.Length];
            for (int i = 0; i < words.Length; i++)
            {
                data.wordDatas[i] = ParseData(words[i]);
            }
            return data;
        }

        /// <summary>
        /// Unlike ParseProperty, a '%' anywhere in the text sets isPer. Text with no '=' returns
        /// with configId 0 and only isPer and wordType set.
        /// </summary>
        public static WordData ParseData(string words)
        {
            WordData data = new WordData();
            if (string.IsNullOrEmpty(words))
            {
                return data;
            }
            if (words.IndexOf('%') > -1)
            {
                words = words.Replace("%", "");
                data.isPer = true;
            }
            int index = words.IndexOf('*');
            if (index > -1)
            {
                int.TryParse(words.Substring(index + 1), out data.wordType);
                words = words.Substring(0, index);
            }
            int equalsIndex = words.IndexOf('=');
            if (equalsIndex > -1)
            {
                int result = 0;
                int.TryParse(words.Substring(0, equalsIndex), out result);
                data.configId = result;
                data.valueStr = words.Substring(equalsIndex + 1);
                // A value containing 'E' goes through NumberSuperValue: valueStr takes its
                // ToNumberString form, numberDec takes its ToString form, and value stays 0. Any
                // other value is resolved numerically, possibly as a random range.
                if (data.valueStr.IndexOf('E') > -1)
                {
                    NumberSuperValue superValue = new NumberSuperValue(data.valueStr);
                    data.valueStr = superValue.ToNumberString();
                    data.numberDec = superValue.ToString();
                }
                else
                {
                    data.value = GetRandomRangeValue(data.valueStr);
                }
            }
            return data;
        }

        /// <summary>
        /// Bounds containing a '.' are scaled by 10000 before the pick: "0.5~1.5" calls
        /// RandomNumber(5000, 15000), multiplies the result by 0.0001 and adds 0.0001. Integer
        /// bounds pass max + 1, so "1~3" calls RandomNumber(1, 4). Unparseable text counts as 0,
        /// with or without '~'.
        /// </summary>
        public static float GetRandomRangeValue(string desc)
        {
            float value;
            if (string.IsNullOrEmpty(desc))
            {
                return 0f;
            }
            if (desc.IndexOf('~') > -1)
            {
                string[] range = desc.Split(new char[] { '~' });
                float min;
                float.TryParse(range[0], out min);
                float max;
                float.TryParse(range[1], out max);
                if ((range[0].IndexOf('.') > -1) || (range[1].IndexOf('.') > -1))
                {
                    return ((RandomHelper.RandomNumber((int) (min * 10000f), (int) (max * 10000f)) * 0.0001f) + 0.0001f);
                }
                return RandomHelper.RandomNumber((int) min, ((int) max) + 1);
            }
            float.TryParse(desc, out value);
            return value;
        }

        /// <summary>
        /// Unlike the string overload, entries are not filtered: configId 0 and entries without '='
        /// still produce a PropertyValue. Repeated ids merge through + as above.
        /// </summary>
        public static DictionaryClass<int, PropertyValue> ParseProperty(WordParseData wordParseData)
        {
            DictionaryClass<int, PropertyValue> propertyDic = new DictionaryClass<int, PropertyValue>();
            if ((wordParseData != null) && (wordParseData.wordDatas != null))
            {
                for (int i = 0; i < wordParseData.wordDatas.Length; i++)
                {
                    WordData data = wordParseData.wordDatas[i];
                    PropertyValue item = new PropertyValue();
                    item.logType = data.wordType;
                    if (data.isPer)
                    {
                        item.valuePer = new NumberSuperValue(data.valueStr);
                    }
                    else
                    {
                        item.value = new NumberSuperValue(data.valueStr);
                    }
                    if (!propertyDic.ContainsKey(data.configId))
                    {
                        propertyDic[data.configId] = item;
                    }
                    else
                    {
                        propertyDic[data.configId] += item;
                    }
                }
            }
            return propertyDic;
        }
    }
}
