// The rules the game rests on: a level's stars, ink and lock over the shipped data as the
// program loads it, level ids across chapters, and the best score kept over a restart.
using Play;
using Saga;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    /// <summary>
    /// Checks the level rules directly against the data DataManager loads after NewPlayer or
    /// Restart, with no clicks: Ink2Star and InkPercent on LevelData, IsLock against an unlocked
    /// level id, LevelIDModel's mapping of ids to numbers, chapters and next levels, and the best
    /// ink kept by starStore. Scores are written with SaveScore and read again after Restart to
    /// show they persist.
    /// </summary>
    public class RulesTests
    {
        /// <summary>
        /// Returns null for an id that is not in the data, as Level(999) shows.
        /// </summary>
        static LevelData Level(int id) => DataManager.Instance.levelDataList.GetLevelData(id);

        [Fact]
        public void Level_StarsFollowThresholdsInkIsWhatIsLeftAndLaterLevelsLock()
        {
            NewPlayer();
            // Level 101: thresholds 50 and 80, limit 100.
            var level = Level(101);
            // int.MaxValue is the ink of a level never won and earns no star.
            Assert.Equal(0, level.Ink2Star(int.MaxValue));
            // Less ink gives more stars, and each threshold itself earns the lower count: 80 gives
            // 1 and 50 gives 2, while 79 gives 2 and 49 gives 3.
            Assert.Equal(1, level.Ink2Star(80));
            Assert.Equal(2, level.Ink2Star(50));
            Assert.Equal(2, level.Ink2Star(79));
            Assert.Equal(3, level.Ink2Star(49));

            // InkPercent is the share of the limit left over: 30 used of level 102's limit of 120
            // leaves 90/120 = 0.75.
            Assert.Equal(0.75f, Level(102).InkPercent(30), 4);
            Assert.Equal(1f, level.InkPercent(0));
            // Ink beyond the limit gives 0, never a negative share.
            Assert.Equal(0f, level.InkPercent(130));
            Assert.Equal(0f, level.InkPercent(int.MaxValue));

            int unlocked = DataManager.Instance.dataStore.level;
            Assert.Equal(101, unlocked);
            Assert.False(level.IsLock(unlocked));
            Assert.True(Level(102).IsLock(unlocked));
            // IsLock compares level ids across chapters, so 201 is locked at 103 and 101 stays
            // open at 201.
            Assert.False(Level(103).IsLock(103));
            Assert.True(Level(201).IsLock(103));
            Assert.False(level.IsLock(201));
            Assert.Null(Level(999));
        }

        [Fact]
        public void LevelIds_UiIdChapterAndNextAcrossChapters()
        {
            NewPlayer();
            var ids = DataManager.Instance.levelIDModel;
            // DataManager holds the same LevelIDModel instance as the asset store.
            Assert.Same(Assets.Get<LevelIDModel>(), ids);
            // Numbers run on across chapters, so 201 is the fourth level and 203 the sixth; an
            // unknown id gives 0.
            Assert.Equal(1, ids.GetLevelUIID(101));
            Assert.Equal(4, ids.GetLevelUIID(201));
            Assert.Equal(6, ids.GetLevelUIID(203));
            Assert.Equal(0, ids.GetLevelUIID(999));

            Assert.Equal(1, ids.GetChapterID(103));
            Assert.Equal(2, ids.GetChapterID(202));
            Assert.Equal(0, ids.GetChapterID(999));
            Assert.Null(ids.GetChapter(3));

            Assert.Equal(102, ids.NextLevelID(101));
            // After a chapter's last level comes the first level of the next chapter.
            Assert.Equal(201, ids.NextLevelID(103));
            Assert.Equal(203, ids.NextLevelID(202));
            // The last level's next is itself.
            Assert.Equal(203, ids.NextLevelID(203));
        }

        [Fact]
        public void Scores_BestInkAndFirstEntryKeptOverARestart()
        {
            NewPlayer();
            var store = DataManager.Instance.starStore;
            // A level with no saved score counts as not yet entered and reports int.MaxValue ink.
            Assert.True(store.IsLevelFirstEnter(102));
            Assert.Equal(int.MaxValue, store.GetInkUsed(102));

            // A first entry records "entered, never won"; a later entry leaves it so.
            store.SaveScore(102, int.MaxValue);
            Assert.False(store.IsLevelFirstEnter(102));
            Assert.Equal(int.MaxValue, store.GetInkUsed(102));

            store.SaveScore(101, 60);
            // Only less ink replaces the best: 75 leaves 60, and a loss at int.MaxValue leaves 40.
            store.SaveScore(101, 75);
            Assert.Equal(60, store.GetInkUsed(101));
            store.SaveScore(101, 40);
            store.SaveScore(101, int.MaxValue);
            Assert.Equal(40, store.GetInkUsed(101));

            Restart();
            store = DataManager.Instance.starStore;
            Assert.Equal(40, store.GetInkUsed(101));
            Assert.Equal(3, Level(101).Ink2Star(store.GetInkUsed(101)));
            Assert.False(store.IsLevelFirstEnter(102));
            Assert.Equal(int.MaxValue, store.GetInkUsed(102));
            Assert.True(store.IsLevelFirstEnter(103));
            // Chapter 1 totals 3 stars from level 101's 40 ink; 102 was entered but never won and
            // adds nothing.
            Assert.Equal(3, DataManager.Instance.GetChapterStar(1));
            Assert.Equal(0, DataManager.Instance.GetChapterStar(2));
        }
    }
}
