/*
 * Keeps the signed-in user's platform data in a component exposed through the static Instance
 * between OnInit and OnDestroy. It also builds the save-file name by merging several strings at
 * the byte level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DataConfig;
using HotfixScript.Runtime;

namespace HotfixScript
{
class PlatformDataComp : EntityObject
{
    public static PlatformDataComp Instance;
    public string userId = "";
    public string session = "";

    public string fileName = "";

    public string deviceUniqueIdentifier = "";

    public int account_type;
    public DateTime serverTime;
    public Dictionary<string, string> loginDic;

    protected override void OnInit()
    {
        Instance = this;
    }

    protected override void OnDestroy()
    {
        Instance = null;
    }

    public string GetSaveDataFileName(params string[] strs)
    {
        byte[] bytes = BtConvent.GetCharString(strs[0]);

        for (int i = 1; i < strs.Length; i++)
        {
            string s = strs[i];
            byte[] addByte = BtConvent.GetCharString(s);
            // Later string i overwrites only byte positions that are multiples of i, starting at i
            // and stopping at its own length. Position 0 and the first string's length never
            // change; for example, the third string writes positions 2, 4 and 6.
            for (int j = i; j < bytes.Length; j++)
            {
                if (j % i == 0)
                {
                    if (j >= addByte.Length)
                    {
                        break;
                    }

                    bytes[j] = addByte[j];
                }
            }
        }

        int offset = 0;
        return BtConvent.ReadCharToString(bytes, bytes.Length, ref offset);
    }
}
}
