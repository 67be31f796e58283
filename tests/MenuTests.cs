// The Menu scene's features, each tried as a new or returning player would, through the
// start's commands: main page, settings, chapters, levels, entering a level, back buttons.
using System.IO;
using Play;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    /// <summary>
    /// Drives the Menu scene through the TestGame command runner: each test writes a player's saved
    /// state with NewPlayer or SavedPlayer, sends text commands such as "click", "wait" and "show"
    /// through Run, and asserts on the text that comes back. In that text "+" marks an added
    /// element, "-" a removed one, "~ old =&gt; new" a changed value, and "views:" lists the open
    /// views in order, so every expectation is written against that format. Restart starts the
    /// program again over the same saved state, which is how the tests check that mutes, spins and
    /// scores persist.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// A returning player: level 102 unlocked, level 101 last played and won with 60 ink (two
        /// stars), then the program started again.
        /// </summary>
        static void ReturningPlayer() => SavedPlayer(("Level", 102), ("Chapter", 1), ("LastPlayLevel", 101), ("InkUsed101", 60));

        /// <summary>
        /// Returns the whole current state as text rather than the changes of one command, so it
        /// suits checks of what is left after a sequence of clicks.
        /// </summary>
        static string Show() => Run("show");

        [Fact]
        public void OpensOnMainPageWithLevelTitleAndStars()
        {
            // A new player has no score for level 101, so all three stars are blank.
            NewPlayer();
            string shown = Show();
            Assert.Contains("scene: Menu", shown);
            Assert.Contains("views: LoadingView MainPageView FlyCoinView", shown);
            Assert.Contains("MainPageView/levelTitle: \"LEVEL 1\"", shown);
            Assert.Contains("MainPageView/star1: image blankStar", shown);
            Assert.Contains("MainPageView/star3: image blankStar", shown);

            // The title follows the last played level 101, not the unlocked 102, so it still reads
            // LEVEL 1; 60 ink lies between the thresholds 50 and 80, giving two stars.
            ReturningPlayer();
            shown = Show();
            Assert.Contains("MainPageView/levelTitle: \"LEVEL 1\"", shown);
            Assert.Contains("MainPageView/star1: image fullStar", shown);
            Assert.Contains("MainPageView/star2: image fullStar", shown);
            Assert.Contains("MainPageView/star3: image blankStar", shown);
        }

        [Fact]
        public void Settings_MuteAndUnmuteMusicAndSound_IconsFollowAlsoAfterRestart()
        {
            NewPlayer();
            string opened = Run("click settingButton");
            Assert.Contains("+ SettingView/BGMButton: button", opened);
            Assert.DoesNotContain("muted", opened);
            // The audio line has three channels; BGMButton mutes only the music, while
            // _volumeButton then mutes click and enter together.
            Assert.Contains("~ audio: music on, click on, enter on => music muted, click on, enter on", Run("click BGMButton"));
            Assert.Contains("=> music muted, click muted, enter muted", Run("click _volumeButton"));
            string shown = Show();
            Assert.Contains("SettingView/BGMButton/muted: image", shown);
            Assert.Contains("SettingView/_volumeButton/muted: image", shown);

            // After a restart all three mutes are read back from the saved settings.
            Restart();
            Assert.Contains("audio: music muted, click muted, enter muted", Show());
            // The effect mute reaches the level's ball and the victory's chimes too.
            Run("click enterButton", "wait 2", "collide hedgehog WorkerBoy");
            // The collision sound plays but with mute set, so the setting also reaches audio
            // sources inside the level.
            var hit = Commands.Find("GameManager/hedgehog").GetComponent<AudioSource>();
            Assert.True(hit.isPlaying && hit.mute);
            Assert.Contains("rewardSound1 muted", Show());
            Restart();
            // A freshly opened settings view shows both muted icons at once, taken from the saved
            // state.
            opened = Run("click settingButton");
            Assert.Contains("+ SettingView/BGMButton/muted: image", opened);
            Assert.Contains("+ SettingView/_volumeButton/muted: image", opened);

            Assert.Contains("=> music on, click muted, enter muted", Run("click BGMButton"));
            string unmuted = Run("click _volumeButton");
            Assert.Contains("=> music on, click on, enter on", unmuted);
            Assert.Contains("- SettingView/_volumeButton/muted: image", unmuted);
            // Once everything is unmuted, the word "muted" appears nowhere in the state.
            Assert.DoesNotContain("muted", Show());
        }

        [Fact]
        public void ChooseChapter_ShowsCardsWithLocksStarTotalsAndLevelRanges()
        {
            ReturningPlayer();
            string shown = Run("click chaptersButton");
            // The chapters view replaces MainPageView between LoadingView and FlyCoinView, which
            // stay open.
            Assert.Contains("views: LoadingView MainPageView FlyCoinView => LoadingView ChooseChapterView FlyCoinView", shown);
            // Two chapters of three levels at three stars each give 18; the returning player's two
            // stars come from level 101.
            Assert.Contains("+ ChooseChapterView/starInTotal: \"2/18\"", shown);

            // A trailing newline right after "button" means no "(off)" suffix, so chapter 1 can be
            // clicked.
            Assert.Contains("Chapter1/chapter_Button: button\n", shown);
            Assert.DoesNotContain("Chapter1/lockImage", shown);
            Assert.Contains("Chapter1/starAmount: \"2/9\"", shown);
            Assert.Contains("Chapter1/chapterTitle: \"CHAPTER 1\"", shown);
            Assert.Contains("Chapter1/chapterLevelTitle: \"LEVEL 1-3\"", shown);

            // Unlocked level 102 belongs to chapter 1, so chapter 2's button is off and its lock
            // and mask images are shown.
            Assert.Contains("Chapter2/chapter_Button: button (off)", shown);
            Assert.Contains("Chapter2/lockImage: image", shown);
            Assert.Contains("Chapter2/mask: image", shown);
            Assert.Contains("Chapter2/starAmount: \"0/9\"", shown);
            Assert.Contains("Chapter2/chapterLevelTitle: \"LEVEL 4-6\"", shown);

            // A locked chapter does not open.
            Assert.Contains("does not react\n(no change)", Run("click Chapter2/chapter_Button"));
        }

        [Fact]
        public void ChooseLevel_ShowsTilesAndAnUnlockedTileLoadsItsLevelUnderTheCover()
        {
            ReturningPlayer();
            Run("click chaptersButton");
            string tiles = Run("click Chapter1/chapter_Button");
            Assert.Contains("+ ChooseLevelView/choose_title_text: \"CHAPTER 1\"", tiles);
            Assert.Contains("+ ChooseLevelView/ChapterStar_text: \"2/9\"", tiles);

            // Tile 1 is level 101, the last played level, so it carries the lastPlay mark and two
            // of three stars.
            Assert.Contains("LevelItem1/levelTitle: \"LEVEL 1\"", tiles);
            Assert.Contains("LevelItem1/lastPlay: image", tiles);
            Assert.Contains("LevelItem1/star2: image fullStar", tiles);
            Assert.Contains("LevelItem1/star3: image blankStar", tiles);
            Assert.DoesNotContain("LevelItem1/lockImage", tiles);

            // Tile 2 is level 102: unlocked but never played, so it is clickable with no lastPlay
            // mark, no lock and blank stars.
            Assert.Contains("LevelItem2/page_btn: button\n", tiles);
            Assert.DoesNotContain("LevelItem2/lastPlay", tiles);
            Assert.DoesNotContain("LevelItem2/lockImage", tiles);
            Assert.Contains("LevelItem2/star1: image blankStar", tiles);

            // Tile 3 is level 103, beyond the unlocked 102.
            Assert.Contains("LevelItem3/page_btn: button (off)", tiles);
            Assert.Contains("LevelItem3/lockImage: image", tiles);
            Assert.Contains("LevelItem3/mask: image", tiles);

            // A locked tile does nothing.
            Assert.Contains("does not react\n(no change)", Run("click LevelItem3/page_btn"));
            // The ignored click leaves the player in the Menu scene.
            Assert.Contains("scene: Menu", Show());

            // Entering goes through the loading view: the cover fades in at PreLoading, the Game
            // scene loads, then PostLoading hides the cover; "wait 1" leaves time for the whole
            // sequence.
            string entered = Run("click LevelItem2/page_btn", "wait 1");
            Assert.Contains("> loading PreLoading\n> cover fading in", entered);
            Assert.Contains("> scene Game", entered);
            Assert.Contains("> loading PostLoading\n> cover hidden", entered);
            Assert.Contains("~ scene: Menu => Game", entered);
            // The chosen level reaches the Game scene through the LevelDataValue asset, and the
            // level text shows its chapter-wide number 2.
            Assert.Equal(102, Assets.Get<LevelDataValue>().prop.Value.levelID);
            Assert.Contains("DrawingGame/level_txt: \"LEVEL 2\"", Show());
            // Alpha 0 shows the cover fully transparent once loading ends.
            Assert.Contains("MainManager/LoadingView/cover: image alpha 0.00", Show());
        }

        [Fact]
        public void SavedPicturesShowAndLevelTilesFollowEachChaptersSize()
        {
            // Chapter 2 has two levels here, one fewer than chapter 1.
            WithStreamingCopy(dir =>
            {
                string ids = Path.Combine(dir, "LevelIDModel.json");
                // Only chapter 2's array is shortened, matched by its exact JSON text.
                File.WriteAllText(ids, File.ReadAllText(ids).Replace("[201, 202, 203]", "[201, 202]"));
            }, _ =>
            {
                foreach (int level in new[] { 101, 103 })
                {
                    // Saved pictures are looked up in persistentDataPath by level id; any valid
                    // 8×8 PNG counts as one.
                    File.WriteAllBytes(Application.persistentDataPath + "/onMobileSavedScreen" + level + ".png", new Texture2D(8, 8).EncodeToPNG());
                }
                SavedPlayer(("Level", 201), ("Chapter", 2), ("LastPlayLevel", 101));
                Assert.Contains("MainPageView/user_pic: image (picture)", Show());
                Assert.Contains("Chapter1/user_pic: image (picture)", Run("click chaptersButton"));

                // Showing chapter 2 before chapter 1 checks that chapter 1's tiles are filled
                // correctly after another chapter's tiles were shown.
                Run("click Chapter2/chapter_Button", "click back_button");
                string chapter1 = Run("click Chapter1/chapter_Button");
                Assert.Contains("LevelItem1/user_pic: image (picture)", chapter1);
                Assert.Contains("LevelItem3/user_pic: image (picture)", chapter1);

                // Back in chapter 2, its first tile hides chapter 1's picture and the third tile is gone.
                string chapter2 = Run("click back_button", "click Chapter2/chapter_Button");
                // Tile 2 of chapter 2 is level 202, shown as LEVEL 5 because level numbers run on
                // across chapters.
                Assert.Contains("LevelItem2/levelTitle: \"LEVEL 5\"", chapter2);
                Assert.DoesNotContain("LevelItem1/user_pic", Show());
                Assert.DoesNotContain("LevelItem3", Show());
                // The pictures are deleted so later tests do not find them in persistentDataPath.
                File.Delete(Application.persistentDataPath + "/onMobileSavedScreen101.png");
                File.Delete(Application.persistentDataPath + "/onMobileSavedScreen103.png");
            });
        }

        /// <summary>Listeners on a button's click: a tap runs each once.</summary>
        class CountedClick : UnityEngine.UI.Button.ButtonClickedEvent
        {
            /// <summary>
            /// Counts the listeners on this event; putting a new instance on a button's onClick
            /// means only listeners the page adds afterwards are counted.
            /// </summary>
            public int Listeners => Calls().Length;
        }

        [Fact]
        public void MainPageShownAgainKeepsOneTapHandlerOnTheShopButtons()
        {
            // A player past the subscribe button's unlock level, then a VIP player with the super pack.
            foreach (var vip in new[] { 0, 1 })
            {
                SavedPlayer(("Level", 103), ("LastPlayLevel", 103), ("Chapter", 1), ("VIP", vip));
                var clicks = new CountedClick();
                Commands.Find(vip == 1 ? "MainPageView/superPackButton" : "MainPageView/subscribeBtn").GetComponent<UnityEngine.UI.Button>().onClick = clicks;
                // The main page is shown again twice; a page that added its listener on each
                // showing would leave two or more.
                Run("click backButton", "click playButton", "click backButton", "click playButton");
                Assert.Equal(1, clicks.Listeners);
            }
        }

        [Fact]
        public void BackButtonsReturn()
        {
            NewPlayer();
            Run("click chaptersButton", "click Chapter1/chapter_Button");
            // Each back button steps one level up: levels to chapters, chapters to the main page,
            // and the main page back to StartView, which playButton leaves again.
            Assert.Contains("=> LoadingView ChooseChapterView FlyCoinView", Run("click back_button"));
            Assert.Contains("=> LoadingView MainPageView FlyCoinView", Run("click back_Button"));
            Assert.Contains("=> LoadingView StartView FlyCoinView", Run("click backButton"));
            Assert.Contains("=> LoadingView MainPageView FlyCoinView", Run("click playButton"));
            Run("click settingButton");
            // Both toMenu_btn and close_btn close the settings and return to the main page.
            Assert.Contains("=> LoadingView MainPageView FlyCoinView", Run("click toMenu_btn"));
            Run("click settingButton");
            Assert.Contains("=> LoadingView MainPageView FlyCoinView", Run("click close_btn"));
        }

        [Fact]
        public void DailySpin_EachTapOpensTheRollerAndCountsDownUntilTheButtonHides()
        {
            NewPlayer();
            // A new player starts the day with three spins.
            Assert.Contains("MainPageView/spinButton/label: \"Daily Video Left:3\"", Show());
            // Each tap opens LuckyRollerView over the main page and lowers the count by one.
            string opened = Run("click spinButton");
            Assert.Contains("=> LoadingView MainPageView LuckyRollerView FlyCoinView", opened);
            Assert.Contains("=> \"Daily Video Left:2\"", opened);

            // The count is kept over a restart on the same day; the day's last spin hides the button.
            Restart();
            Assert.Contains("=> \"Daily Video Left:1\"", Run("click spinButton", "wait 1"));
            // The tap that uses the last spin removes the button.
            Assert.Contains("- MainPageView/spinButton", Run("click spinButton"));
        }
    }
}
