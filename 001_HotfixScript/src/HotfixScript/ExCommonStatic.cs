/*
 * Shared static helpers: level-based scaling of a NumberSuperValue from the ratio table, joining
 * game config text, quality colour tags and names, and equipment sell prices read from a cached
 * game config row. It also formats seconds as a clock and provides a reversible octal text
 * encoding. These helpers read the static category Instances, so those tables must be loaded
 * before the first call.
 */
using System;
using DataConfig;
using HotfixScript.Runtime;
using UnityEngine;

namespace HotfixScript
{
internal static class ExCommonStatic
{
    /// <summary>
    /// Offset that GetFormationAdaptaPos adds to every position; it is a public static field, so
    /// assigning it shifts all of them.
    /// </summary>
    public static UnityEngine.Vector3 formationOrigin = UnityEngine.Vector3.zero;

    /// <summary>
    /// Row 0 of the ratio table is the fallback for any level without its own row; for example,
    /// level 57 with no row 57 takes its ratios from row 0.
    /// </summary>
    public static NumberSuperValue GetRatioNumberSuperValue(RatioEnumType ratioType, NumberSuperValue curr,
        int currLevel)
    {
        float ratio = 1f;

        RatioConfig ratioConfig = RatioConfigCategory.Instance.Get(0);
        if (RatioConfigCategory.Instance.Contain(currLevel))
        {
            ratioConfig = RatioConfigCategory.Instance.Get(currLevel);
        }

        if (ratioType == RatioEnumType.levelHpRatio)
        {
            ratio = ratioConfig.ratioHP;
        }
        else if (ratioType == RatioEnumType.goldDropRatio)
        {
            ratio = ratioConfig.ratioGold;
        }
        else if (ratioType == RatioEnumType.formationRaio)
        {
            ratio = ratioConfig.ratioFormatAttack;
        }
        else if (ratioType == RatioEnumType.formationGoldRatio)
        {
            ratio = ratioConfig.ratioFormatCost;
        }

        // A configured ratio of zero or less returns the value untouched. An enum value not
        // matched above leaves ratio at 1 and still goes through CalcMaxValueRatio.
        if (ratio <= 0)
        {
            return curr;
        }

        return curr.CalcMaxValueRatio(ratio);
    }

    /// <summary>
    /// Appends each id's pamas in argument order with no separator, so ids 1000 and 2002 give row
    /// 1000's text followed by row 2002's; no ids give an empty string.
    /// </summary>
    public static string GetGameConfigStrEx(this GameConfigCategory instance, params int[] ids)
    {
        string ret = "";
        for (int i = 0; i < ids.Length; i++)
        {
            ret += instance.Get(ids[i]).pamas;
        }

        return ret;
    }

    /// <summary>
    /// 传入0_0_0的坐标，转换到阵驼源点
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public static Runtime.Vector2 GetFormationAdaptaPos(Runtime.Vector2 pos)
    {
        pos.x += formationOrigin.x;
        pos.y += formationOrigin.y;
        return pos;
    }

    public static string GetQualityColorName(string name, int quality)
    {
        // Only QualityType N to SSR get an opening colour tag; any other value returns the name
        // followed by a bare closing tag.
        switch ((QualityType) quality)
        {
            case QualityType.N:
                name = "<color=black>" + name;
                break;
            case QualityType.R:
                name = "<color=green>" + name;
                break;
            case QualityType.S:
                name = "<color=blue>" + name;
                break;
            case QualityType.SR:
                name = "<color=#9F00FF>" + name;
                break;
            case QualityType.SSR:
                name = "<color=orange>" + name;
                break;
        }
        return name + "</color>";
    }
    
    public static string GetEquipQualityColorName(this string name, int quality = 1)
    {
        switch (quality)
        {
            case 1:
                name = "<color=black>" + name;
                break;
            case 2:
                name = "<color=green>" + name;
                break;
            case 3:
                name = "<color=blue>" + name;
                break;
            case 4:
                name = "<color=#9F00FF>" + name;
                break;
            case 5:
                name = "<color=orange>" + name;
                break;
            case 6:
                name = "<color=red>" + name;
                break;
        }
        return name + "</color>";
    }

    public static string GetEquipQualityDesc(this int quality)
    {
        if (quality == 1)
        {
            return "普通";
        }
        else if (quality == 2)
        {
            return "优秀";
        }
        else if (quality == 3)
        {
            return "稀有";
        }
        else if (quality == 4)
        {
            return "卓越";
        }
        else if (quality == 5)
        {
            return "史诗";
        }
        else if (quality == 6)
        {
            return "传说";
        }

        return "普通";
    }

    public static DictionaryClass<int, int> equipSellQualityMoneyDic = null;

    public static int GetEquipSellQualityMoney(this int quality)
    {
        // Built once on the first call from the equipSellQualityMoney row and never rebuilt, so
        // later changes to that row are not seen.
        if (equipSellQualityMoneyDic == null)
        {
            equipSellQualityMoneyDic = new DictionaryClass<int, int>();
            var gameConfig = GameConfigCategory.Instance.Get(GameConfigType.equipSellQualityMoney);
            var qualityArr = gameConfig.pamas.Split(',');
            for (int i = 0; i < qualityArr.Length; i++)
            {
                var qualityStr = qualityArr[i];
                if (string.IsNullOrEmpty(qualityStr))
                {
                    continue;
                }

                int money;
                int.TryParse(qualityStr, out money);
                // Keys are list positions, not parsed text: with pamas "5,10,20", quality 1
                // returns 10, while "5,,20" leaves no key 1 and so returns 0. Text that fails to
                // parse is stored as 0.
                equipSellQualityMoneyDic[i] = money;
            }
        }

        if (!equipSellQualityMoneyDic.ContainsKey(quality))
        {
            return 0;
        }
        return equipSellQualityMoneyDic[quality];
    }

    public static string GetTimeDescBySeco(int seco)
    {
        // Hours are not wrapped at 24: 3725 seconds gives 01:02:05, and 90000 gives 25:00:00.
        int hour = seco / 3600;
        int min = (seco % 3600) / 60;
        seco = seco % 60;
        return string.Format("{0:d2}", hour) + ":" + string.Format("{0:d2}", min) + ":" + string.Format("{0:d2}", seco);
    }

    /// <summary>
    /// 加密 
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string JsEncrypt(string str)
    {
        // Each UTF-16 code unit of the padded text becomes a backslash followed by its octal
        // value, so "A" (65) becomes \101. The 8-character prefix and suffix are what JsDecrypt
        // strips.
        str = "12345645" + str + "32165454";
        string strs = "";
        for (int i = 0; i < str.Length; i++)
        {
            strs = strs + "\\" + Convert.ToString((int) str[i], 8);
        }

        return strs;
    }

    /// <summary>
    /// JS解密
    /// </summary>
    public static string JsDecrypt(string str)
    {
        {
            string[] arrs = str.Split('\\');
            string oString = "";

            // Starts at 1 because the text before the first backslash is the empty piece at index
            // 0.
            for (int i = 1; i < arrs.Length; i++)
            {
                oString += ((char) Convert.ToInt32(arrs[i], 8)).ToString();
            }

            // Removes the 8 padding characters from each end; decoded text shorter than 16
            // characters makes Substring throw.
            return oString.Substring(8, oString.Length - 16);
        }
    }
}
}
