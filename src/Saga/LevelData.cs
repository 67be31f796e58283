using System;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
    /// <summary>
    /// One level: target, items, ball, hint lines and the ink limits that score it. Ink counts are
    /// the drawn length times GameConst.inkScoreRatio, as DrawingGame and VictoryView use them.
    /// </summary>
    [Serializable]
    public class LevelData
    {
        public int levelID;
        public LevelType levelType;
        public EnemyData target;
        public PlayerData player;
        public List<ItemInfo> items = new List<ItemInfo>();
        public List<LineData> linesData = new List<LineData>();
        /// <summary>
        /// Ink thresholds of the two extra stars.
        /// </summary>
        public List<float> starScore = new List<float>();
        public float limitLength;

        /// <summary>
        /// 0 for a level never finished (int.MaxValue); a win gives one star plus one for each of
        /// the two thresholds the ink stays below, as the HUD shows it.
        /// </summary>
        public int Ink2Star(int inkUsed)
        {
            if (inkUsed == int.MaxValue)
            {
                return 0;
            }
            int stars = 1;
            for (int i = 0; i < 2 && i < starScore.Count; i++)
            {
                if (inkUsed < starScore[i])
                {
                    stars++;
                }
            }
            return stars;
        }

        /// <summary>
        /// The ink left, e.g. 30 used of a limit of 120 leaves 0.75.
        /// </summary>
        public float InkPercent(int inkUsed)
        {
            return Mathf.Clamp01(1f - inkUsed / limitLength);
        }

        /// <summary>
        /// Level ids grow in play order, so a level beyond the unlocked one has a greater id.
        /// </summary>
        public bool IsLock(int level)
        {
            return levelID > level;
        }
    }
}
