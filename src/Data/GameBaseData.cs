/*
 * Keeps the player's progress, money and settings in PlayerPrefs behind properties, so each read
 * and write goes straight to PlayerPrefs with no cached copy. Level counts combine the stored
 * completed-level count with TotalLevel, which depends on the UseDebug switch. Setting
 * MoneyBalance notifies onMoneyBalenceUpdated, and the sound toggles push their new state to
 * SoundRoom. Clearing HasGameRecord also clears the first-time money flag and zeroes the balance,
 * which fires the money callback.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using Obdevia.Games.My90s.Core;
using Obdevia.Games.My90s.Player;
using Obdevia.Games.My90s.Game;

namespace Obdevia.Games.My90s.Data {
    public class GameBaseData : ISingleton<GameBaseData> {

        public static readonly int FTMoneyAwardAmount = 20;
        public static readonly int SupportAwardAmount = 300;
        public int[] LevelAward;

        public bool UseDebug;
        public int DebugTotalLevel = 15; // no operation if not debug

        private static readonly int RealTotalLevel = 18; // this is real total level - not for testing

        /// <summary>
        /// Called after every MoneyBalance write, including the reset done when HasGameRecord is
        /// set to false.
        /// </summary>
        public Action onMoneyBalenceUpdated;
        
        /// <summary>
        /// Gives DebugTotalLevel (15 unless changed) when UseDebug is on, else RealTotalLevel (18).
        /// </summary>
        public static int TotalLevel {
            get {
                return GameBaseData.Instance.UseDebug ? GameBaseData.Instance.DebugTotalLevel : RealTotalLevel;
            }
        }

        public bool IsShopUnlocked {
            get {
                return TotalCompletedLevel >= 1;
            }
        }

        public bool IsCollectionUnlocked {
            get {
                return TotalCompletedLevel >= 1;
            }
        }

        public bool IsAllLevelCompleted {
            get {
                return TotalCompletedLevel >= TotalLevel;
            }
        }

        /// <summary>
        /// Clamps to the last level once all are done: with 18 levels, 5 completed gives index 5,
        /// and 18 completed gives min(18, 17) = 17.
        /// </summary>
        public int PlayableLevelIndex {
            get {
                return Mathf.Min(TotalCompletedLevel, TotalLevel - 1);
            }
        }

        public int TotalCompletedLevel {
            get {
                return PlayerPrefs.GetInt("CompletedLevel", 0);
            } set {
                PlayerPrefs.SetInt("CompletedLevel", value);
            }
        }

        /// <summary>
        /// Only the presence of the key counts, not its stored value.
        /// </summary>
        public bool HasGameRecord {
            get {
                return PlayerPrefs.HasKey("GameFlag");
            }
            set {
                if (value) {
                    PlayerPrefs.SetInt("GameFlag", 1);
                } else {
                    PlayerPrefs.DeleteKey("GameFlag");
                    HasFTMoneyAward = false;
                    MoneyBalance = 0;
                }
            }
        }

        public bool IsGamePlayedThroughOnce
        {
            get
            {
                return PlayerPrefs.HasKey("GamePlayedThrough");
            }
            // Only a true value writes the key; assigning false leaves an existing key in place.
            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt("GamePlayedThrough", 1);
                }
            }
        }

        public int CurrentPlayLevel {
            get {
                return PlayerPrefs.GetInt("PlayIndex", 0);
            } set {
                PlayerPrefs.SetInt("PlayIndex", value);
            }
        }

        public int MoneyBalance {
            get {
                return PlayerPrefs.GetInt("MoneyBalance", 0);
            } set {
                PlayerPrefs.SetInt("MoneyBalance", value);
                if (onMoneyBalenceUpdated != null) {
                    onMoneyBalenceUpdated();
                }
            }
        }

        public bool IsTutorialDialogShowed {
            get {
                return PlayerPrefs.HasKey("TutorialDialogShowed");
            } set {
                if (value) {
                    PlayerPrefs.SetInt("TutorialDialogShowed", 1);
                } else {
                    PlayerPrefs.DeleteKey("TutorialDialogShowed");
                }
            }
        }

        public bool HasFTMoneyAward {
            get {
                return PlayerPrefs.HasKey("FTMoney");
            } set {
                if (value) {
                    PlayerPrefs.SetInt("FTMoney", 1);
                } else {
                    PlayerPrefs.DeleteKey("FTMoney");
                }
            }
        }

        /// <summary>
        /// Kept as a string because PlayerPrefs stores only int, float and string, and an int would
        /// not hold a long tick count.
        /// </summary>
        public long LastWatchAdTick {
            get {
                return Convert.ToInt64(PlayerPrefs.GetString("LastAdTick", "0"));
            } set {
                PlayerPrefs.SetString("LastAdTick", value.ToString());
            }
        }

        /// <summary>
        /// A missing key reads as 1, so sound effects start on.
        /// </summary>
        public bool IsSFXOn {
            get {
                return PlayerPrefs.GetInt("SFXToggleValue", 1) == 1;
            } set {
                PlayerPrefs.SetInt("SFXToggleValue", value ? 1 : 0);
                // Applies the new state to the SoundRoom channel at once; the getter alone never
                // touches SoundRoom.
                SoundRoom.Instance.MuteSFXChannel = !value;
            }
        }

        public bool IsMusicOn {
            get {
                return PlayerPrefs.GetInt("MusicToggleValue", 1) == 1;
            } set {
                PlayerPrefs.SetInt("MusicToggleValue", value ? 1 : 0);
                SoundRoom.Instance.MuteMusicChannel = !value;
            }
        }
    }
}
