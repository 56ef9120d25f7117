/*
 * Periodic saver and play-time tracker, added to the runtime on login success. Updates accumulate
 * milliseconds, and past 20 seconds the player's total seconds are synced to wall-clock time and a
 * save is queued through LoomComp.RunAsync. A separate one-second tick adds a second of play time
 * and runs any pending delayed star upgrades, while a two-second timer requests the delayed
 * one-key summoner upgrade. On game quit the data is saved directly.
 */
namespace HotfixScript.Runtime
{
    using HotfixScript.PropertyData;
    using System;

    class SaveDataComp : EntityObject
    {
        int saveTime;

        /// <summary>
        /// Save interval in milliseconds; the strict greater-than test fires a save on the first
        /// update after 20000 has been passed.
        /// </summary>
        private int saveInvatel = 20000;

        private float secoTimer = 0;
        private float checkUpFormatTimer = 0;

        private DateTime usedDateTime;
        private int usedTimeSeco = 0;

        protected override void OnInit()
        {
            this.enabled = true;
            EventSystem.Instance.AddEvent(EventIdDefine.GameQuit, OnGameQuit);
        }

        private void OnGameQuit()
        {
            if (PlayerDatas.Instance != null)
            {
                PlayerDatas.Instance.Save();
            }
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
            saveTime += milliDeltaTime;
            if (saveTime > saveInvatel)
            {
                saveTime = 0;

                if (PlayerDatas.Instance != null && PlayerDatas.Instance.playerPro != null)
                {
                    // The first pass only records a wall-clock baseline and the stored total.
                    // Later passes overwrite totalSeco with baseline plus elapsed real seconds
                    // plus one, replacing the per-second increments below. For example, a baseline
                    // of 500 and 45.7 seconds later gives 500 + 45 + 1 = 546.
                    if (usedTimeSeco == 0)
                    {
                        usedDateTime = DateTime.Now;
                        usedTimeSeco = PlayerDatas.Instance.playerPro.totalSeco;
                    }
                    else
                    {
                       PlayerDatas.Instance.playerPro.totalSeco = usedTimeSeco + (int)(DateTime.Now - usedDateTime).TotalSeconds + 1;
                    }
                }

                LoomComp.Instance.RunAsync(() => {
                    if(PlayerDatas.Instance != null)
                    {
                        PlayerDatas.Instance.Save();
                    }
                });
            }

            if(PlayerDatas.Instance != null && PlayerDatas.Instance.playerPro != null)
            {

                // The timer is tested before deltaTime is added, so each tick fires on the first
                // frame after it exceeds one second, and any overshoot is discarded by the reset
                // to zero.
                if (this.secoTimer > 1)
                {
                    this.secoTimer = 0;
                    PlayerDatas.Instance.playerPro.totalSeco++;
                    if (PlayerDatas.Instance.isDelayKeyUpStar)
                    {
                        PlayerDatas.Instance.isDelayKeyUpStar = false;
                        PlayerDatas.Instance.DelayOneKeyUpStarSummoner();
                    }

                    if (PlayerDatas.Instance.isDelayKeyEquipUpStar)
                    {
                        PlayerDatas.Instance.isDelayKeyEquipUpStar = false;
                        PlayerDatas.Instance.DelayUpStarEquip();
                    }
                }
                this.secoTimer += deltaTime;

                // Every two seconds this sets the flag, so the one-key summoner upgrade runs at
                // the next one-second tick above.
                if (this.checkUpFormatTimer > 2)
                {
                    this.checkUpFormatTimer = 0;
                    PlayerDatas.Instance.isDelayKeyUpStar = true;
                }
                this.checkUpFormatTimer += deltaTime;

            }
        }
    }


}
