/*
 * Converts a player's saved state to and from a keyed binary layout: a 4-byte header length, a
 * text header of "key,offset,length;" entries, then the field payloads packed back to back.
 * GetBytes puts each field's bytes under a fixed numeric key and builds the header from running
 * offsets. It leaves out null or empty strings and arrays. ApplyBytes parses the header into a map
 * from key to offset and length, cuts off the payload, and reads only the keys it finds. Missing
 * scalar keys leave the field unchanged, and missing array keys give an empty array. The ref-index
 * constructor lets a caller go on reading after this object, because ApplyBytes moves index past
 * the payload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HotfixScript.PropertyData
{
    /// <summary>
    /// 玩家属性 hotfix同款
    /// </summary>
    public class PlayerPro : PropertyBasics
    {
        /** 登陆用的id */
        public string userId;
        /** 设备登录id */
        public string deviceId;
        /** 昵称 */
        public string nick;
        /** 基础对象id 决定玩家的基础样式 召唤师就是使用这个id */
        public int baseObjectId;
        /** 召唤师id */
        public int heroId;
        /** 总魂 由于剩余魂不知道是多少 所以做记录 */
        public int soul;
        /** 临时id */
        public int playerTempSummonerId;
        /** 游戏开始时间 ulong时间戳 */
        public ulong gameTime;
        /** 游戏总游戏时间 */
        public int totalSeco;
        /** 玩家金币 */
        public int money;

        /** 引导值 */
        public int[] guideLogValues;
        /** 装备技能id*/
        public int equipSkillId;
        /** 天琊石 */
        public string numberSoul;
        /** 玩家离线金币保存 每回小数点保存下数据 */
        public string offlineGold;
        
        /** 阵法等级组 以000.000.010形式 小数点前是配置 小数点后是等级 */
        public int[] formationSetLevels;

        /** 装备切换组配置 前一位动态位置 后一位装备组列表配置 */
        public int[] equipSets;
        /** 阵法切换组配置 前一位动态位置 后一位阵组配置 */
        public int[] choukaSets;
        /** 动态阵法组配置 */
        public int[] upFormatSets;
        /** 动态组阵等级endtime 当客户端时间超过时 键还在 则主动触发下动态组阵*/
        public int formationUpLevelEndTime;
        /** 装备组动态组时间 当客户端时间超过时 键还在 则主动触发下收回*/
        public int equipSetEndTime;
        /** 秽土动态组时间 当客户端时间超过时 键还在 则主动触发下收回*/
        public int choukaSetEndTime;
        /** 阵法组动态组时间 当客户端时间超过时 键还在 则主动触发下收回*/
        public int upFormatSetEndTime;
        /// <summary>
        /// Leaves every field at its default, so strings and arrays stay null until they are
        /// assigned or read.
        /// </summary>
        public PlayerPro()
        {
        }

        /// <summary>
        /// Parses a buffer that begins with this object's header, using a local index that starts
        /// at 0 and is then discarded.
        /// </summary>
        public PlayerPro(byte[] bytes)
        {
            int index = 0;
            ApplyBytes(bytes, ref index);
        }

        /// <summary>
        /// Parses from the given position; on return index points just after this object's payload,
        /// so several serialized objects can be read from one buffer in turn.
        /// </summary>
        public PlayerPro(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }

        /// <summary>
        /// 转换成对应的Property对象
        /// </summary>
        public override void ApplyBytes(byte[] bytes, ref int index)
        {
            // Maps each field key to a two-element array {offset, length}. The offset is relative
            // to the payload start and is moved forward in place by the ref-taking reads below,
            // which does no harm because the map is local.
            Dictionary<int, int[]> serverIndexDic = new();
            // Sum of all listed field lengths. GetBytes packs fields with no gaps, so this equals
            // the payload size used to move index forward.
            int dataLength = 0;
            // The header text lists one "key,offset,length" entry per field, separated by
            // semicolons, e.g. "4,0,4;5,4,4;".
            string lengthStr = BtConvent.ReadLengthString(bytes, ref index);
            string[] lengthStrs = lengthStr.Split(';');
            for (int i = 0; i < lengthStrs.Length; i++)
            {
                // The header ends with ';', so Split leaves a trailing empty string, which is
                // skipped here.
                if (!String.IsNullOrEmpty(lengthStrs[i]))
                {
                    string[] strings = lengthStrs[i].Split(',');
                    // 0是键 1是位置 2是长度
                    int.TryParse(strings[0], out int key);
                    // A part that fails to parse becomes 0; an entry with fewer than three parts
                    // makes the indexing throw, and a repeated key makes Add throw.
                    int.TryParse(strings[1], out int start);
                    int.TryParse(strings[2], out int length);
                    serverIndexDic.Add(key, new[] { start, length });
                    dataLength += length;
                }
            }

            // From here bytes holds only the payload, so the header offsets can be used directly
            // without adding the header size.
            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            // Example: entries with lengths 4, 4 and 8 add 16, leaving index at the first byte
            // after this object.
            index += dataLength;
            // Each block below reads only when its key is present; a missing scalar or string key
            // leaves the field with the value it had before the call.
            if (serverIndexDic.ContainsKey(1))
            {
                // Strings take their byte count from the entry's length; numbers take a fixed
                // width and need only the offset.
                userId = BtConvent.ReadString(bytes, serverIndexDic[1][1], ref serverIndexDic[1][0]);
            }

            if (serverIndexDic.ContainsKey(2))
            {
                deviceId = BtConvent.ReadString(bytes, serverIndexDic[2][1], ref serverIndexDic[2][0]);
            }

            if (serverIndexDic.ContainsKey(3))
            {
                nick = BtConvent.ReadString(bytes, serverIndexDic[3][1], ref serverIndexDic[3][0]);
            }

            if (serverIndexDic.ContainsKey(4))
            {
                baseObjectId = BtConvent.ReadInt(bytes, ref serverIndexDic[4][0]);
            }

            if (serverIndexDic.ContainsKey(5))
            {
                heroId = BtConvent.ReadInt(bytes, ref serverIndexDic[5][0]);
            }

            if (serverIndexDic.ContainsKey(6))
            {
                soul = BtConvent.ReadInt(bytes, ref serverIndexDic[6][0]);
            }

            if (serverIndexDic.ContainsKey(7))
            {
                playerTempSummonerId = BtConvent.ReadInt(bytes, ref serverIndexDic[7][0]);
            }

            if (serverIndexDic.ContainsKey(8))
            {
                // Key 8 holds an unsigned 64-bit value of 8 bytes, while the other scalar keys are
                // 4-byte ints.
                gameTime = BtConvent.ReadULong(bytes, ref serverIndexDic[8][0]);
            }

            if (serverIndexDic.ContainsKey(9))
            {
                totalSeco = BtConvent.ReadInt(bytes, ref serverIndexDic[9][0]);
            }

            if (serverIndexDic.ContainsKey(10))
            {
                money = BtConvent.ReadInt(bytes, ref serverIndexDic[10][0]);
            }

            if (serverIndexDic.ContainsKey(11))
            {
                // Each array field is copied into its own slice whose first int is the element
                // count, followed by that many 4-byte ints; e.g. {3, 7} is stored as 2, 3, 7 in 12
                // bytes.
                byte[] subBytes = BtConvent.ArraySubToCount(bytes, serverIndexDic[11][0], serverIndexDic[11][1]);
                int bytesIndex = 0;
                int itemsCount = BtConvent.ReadInt(subBytes, ref bytesIndex);
                guideLogValues = new int[itemsCount];
                for (int i = 0; i < itemsCount; i++)
                {
                    guideLogValues[i] = BtConvent.ReadInt(subBytes, ref bytesIndex);
                }
            }
            else
            {
                // An absent key gives an empty array rather than null, so callers can read Length
                // without a null check.
                guideLogValues = new int[] { };
            }

            if (serverIndexDic.ContainsKey(12))
            {
                equipSkillId = BtConvent.ReadInt(bytes, ref serverIndexDic[12][0]);
            }

            if (serverIndexDic.ContainsKey(13))
            {
                numberSoul = BtConvent.ReadString(bytes, serverIndexDic[13][1], ref serverIndexDic[13][0]);
            }

            if (serverIndexDic.ContainsKey(14))
            {
                offlineGold = BtConvent.ReadString(bytes, serverIndexDic[14][1], ref serverIndexDic[14][0]);
            }

            if (serverIndexDic.ContainsKey(15))
            {
                // Same count-then-values layout as key 11.
                byte[] subBytes = BtConvent.ArraySubToCount(bytes, serverIndexDic[15][0], serverIndexDic[15][1]);
                int bytesIndex = 0;
                int itemsCount = BtConvent.ReadInt(subBytes, ref bytesIndex);
                formationSetLevels = new int[itemsCount];
                for (int i = 0; i < itemsCount; i++)
                {
                    formationSetLevels[i] = BtConvent.ReadInt(subBytes, ref bytesIndex);
                }
            }
            else
            {
                formationSetLevels = new int[] { };
            }

            if (serverIndexDic.ContainsKey(16))
            {
                byte[] subBytes = BtConvent.ArraySubToCount(bytes, serverIndexDic[16][0], serverIndexDic[16][1]);
                int bytesIndex = 0;
                int length = BtConvent.ReadInt(subBytes, ref bytesIndex);
                equipSets = new int[length];
                for (int i = 0; i < length; i++)
                {
                    equipSets[i] = BtConvent.ReadInt(subBytes, ref bytesIndex);
                }
            }
            else
            {
                equipSets = new int[] { };
            }

            if (serverIndexDic.ContainsKey(17))
            {
                byte[] subBytes = BtConvent.ArraySubToCount(bytes, serverIndexDic[17][0], serverIndexDic[17][1]);
                int bytesIndex = 0;
                int length = BtConvent.ReadInt(subBytes, ref bytesIndex);
                choukaSets = new int[length];
                for (int i = 0; i < length; i++)
                {
                    choukaSets[i] = BtConvent.ReadInt(subBytes, ref bytesIndex);
                }
            }
            else
            {
                choukaSets = new int[] { };
            }

            if (serverIndexDic.ContainsKey(18))
            {
                byte[] subBytes = BtConvent.ArraySubToCount(bytes, serverIndexDic[18][0], serverIndexDic[18][1]);
                int bytesIndex = 0;
                int length = BtConvent.ReadInt(subBytes, ref bytesIndex);
                upFormatSets = new int[length];
                for (int i = 0; i < length; i++)
                {
                    upFormatSets[i] = BtConvent.ReadInt(subBytes, ref bytesIndex);
                }
            }
            else
            {
                upFormatSets = new int[] { };
            }

            // The four end-time keys are plain 4-byte ints, read the same way as keys 4 to 10.
            if (serverIndexDic.ContainsKey(19))
            {
                formationUpLevelEndTime = BtConvent.ReadInt(bytes, ref serverIndexDic[19][0]);
            }

            if (serverIndexDic.ContainsKey(20))
            {
                equipSetEndTime = BtConvent.ReadInt(bytes, ref serverIndexDic[20][0]);
            }

            if (serverIndexDic.ContainsKey(21))
            {
                choukaSetEndTime = BtConvent.ReadInt(bytes, ref serverIndexDic[21][0]);
            }

            if (serverIndexDic.ContainsKey(22))
            {
                upFormatSetEndTime = BtConvent.ReadInt(bytes, ref serverIndexDic[22][0]);
            }
        }

        /// <summary>
        /// Builds the layout that ApplyBytes reads: each field's bytes go into a dictionary under
        /// its key, and the header is then derived from those entries.
        /// </summary>
        public override byte[] GetBytes()
        {
            Dictionary<int, byte[]> dictionary = new Dictionary<int, byte[]>();
            // Null or empty strings are left out entirely, so after a round trip into a new object
            // they come back as null, not "".
            if (!String.IsNullOrEmpty(userId))
            {
                dictionary.Add(1, BtConvent.GetStringBytes(userId));
            }

            if (!String.IsNullOrEmpty(deviceId))
            {
                dictionary.Add(2, BtConvent.GetStringBytes(deviceId));
            }

            if (!String.IsNullOrEmpty(nick))
            {
                dictionary.Add(3, BtConvent.GetStringBytes(nick));
            }

            // Numeric fields are always written, zero included, so their keys are always present
            // in the header.
            dictionary.Add(4, BitConverter.GetBytes(baseObjectId));
            dictionary.Add(5, BitConverter.GetBytes(heroId));
            dictionary.Add(6, BitConverter.GetBytes(soul));
            dictionary.Add(7, BitConverter.GetBytes(playerTempSummonerId));
            dictionary.Add(8, BitConverter.GetBytes(gameTime));
            dictionary.Add(9, BitConverter.GetBytes(totalSeco));
            dictionary.Add(10, BitConverter.GetBytes(money));
            // The property pattern rejects both null and zero-length arrays; either way ApplyBytes
            // later produces an empty array because the key is absent.
            if (guideLogValues is { Length: > 0 })
            {
                List<byte> lists = new List<byte>();
                lists.AddRange(BitConverter.GetBytes(guideLogValues.Length));
                for (int i = 0; i < guideLogValues.Length; i++)
                {
                    lists.AddRange(BitConverter.GetBytes(guideLogValues[i]));
                }

                dictionary.Add(11, lists.ToArray());
            }

            dictionary.Add(12, BitConverter.GetBytes(equipSkillId));
            if (!String.IsNullOrEmpty(numberSoul))
            {
                dictionary.Add(13, BtConvent.GetStringBytes(numberSoul));
            }

            if (!String.IsNullOrEmpty(offlineGold))
            {
                dictionary.Add(14, BtConvent.GetStringBytes(offlineGold));
            }

            if (formationSetLevels is { Length: > 0 })
            {
                List<byte> lists = new List<byte>();
                lists.AddRange(BitConverter.GetBytes(formationSetLevels.Length));
                for (int i = 0; i < formationSetLevels.Length; i++)
                {
                    lists.AddRange(BitConverter.GetBytes(formationSetLevels[i]));
                }

                dictionary.Add(15, lists.ToArray());
            }

            if (equipSets is { Length: > 0 })
            {
                List<byte> lists = new List<byte>();
                lists.AddRange(BitConverter.GetBytes(equipSets.Length));
                for (int i = 0; i < equipSets.Length; i++)
                {
                    lists.AddRange(BitConverter.GetBytes(equipSets[i]));
                }

                dictionary.Add(16, lists.ToArray());
            }

            if (choukaSets is { Length: > 0 })
            {
                List<byte> lists = new List<byte>();
                lists.AddRange(BitConverter.GetBytes(choukaSets.Length));
                for (int i = 0; i < choukaSets.Length; i++)
                {
                    lists.AddRange(BitConverter.GetBytes(choukaSets[i]));
                }

                dictionary.Add(17, lists.ToArray());
            }

            if (upFormatSets is { Length: > 0 })
            {
                List<byte> lists = new List<byte>();
                lists.AddRange(BitConverter.GetBytes(upFormatSets.Length));
                for (int i = 0; i < upFormatSets.Length; i++)
                {
                    lists.AddRange(BitConverter.GetBytes(upFormatSets[i]));
                }

                dictionary.Add(18, lists.ToArray());
            }

            dictionary.Add(19, BitConverter.GetBytes(formationUpLevelEndTime));
            dictionary.Add(20, BitConverter.GetBytes(equipSetEndTime));
            dictionary.Add(21, BitConverter.GetBytes(choukaSetEndTime));
            dictionary.Add(22, BitConverter.GetBytes(upFormatSetEndTime));
            
            // Offsets come from listByte.Count at the moment each entry is appended, so they stay
            // correct whatever order the dictionary enumerates its keys in.
            string index = "";
            var enumerator = dictionary.GetEnumerator();
            List<byte> listByte = new List<byte>();
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, byte[]> keyValuePair = enumerator.Current;
                int length = keyValuePair.Value.Length;
                // Example: if key 1 holds 6 bytes and key 4 holds 4 bytes, the header gains
                // "1,0,6;4,6,4;" and listByte grows to 10 bytes.
                index = index + keyValuePair.Key + "," + listByte.Count + "," + length + ";";
                listByte.AddRange(keyValuePair.Value);
            }

            byte[] bytes = BtConvent.GetStringBytes(index);
            List<byte> playerProByte = new List<byte>();
            // The header's byte count goes first as a 4-byte int in machine byte order, then the
            // header bytes, then the payload.
            playerProByte.AddRange(BitConverter.GetBytes(bytes.Length));
            playerProByte.AddRange(bytes);
            playerProByte.AddRange(listByte);
            return playerProByte.ToArray();
        }
    }
}
