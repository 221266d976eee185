/*
 * Covers saved progress: unlocks per language, the end menu's next level, conversion between
 * group/level pairs and flat indexes, and parsing of saved unlock and last-opened values. It also
 * covers prefixed prefs and one-time completion posts for a signed-in kid. Locked reads a grid
 * button's private locked flag, with pages standing for groups and buttons numbered from 1. Finish
 * starts a level and wins it at once, so the tests advance progress without sailing.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Boat.Scripts;
using Assets.Boat.Scripts.UI;
using Assets.Common.IKP.Scripts;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ProgressTests
    {
        static Main Main => Game.Get<Main>("Main");

        /// <summary>
        /// Reads the private field through Game.Field.
        /// </summary>
        static bool Locked(int page, int level) =>
            Game.Field<bool>(Game.Get<LevelButton>("Gui/Menu/LevelGrid/Pages/page" + page + "/level" + level), "locked");

        static void Finish(int group, int level)
        {
            Main.StartLevel(group, level);
            Driver.Call("MainGame", "Win");
        }

        /// <summary>
        /// Counts the logged completion posts for one level number.
        /// </summary>
        static int Posts(int level) => Host.Log.Count(l => l.Contains("IKP: PostAchievements level_complete " + level));

        [Fact]
        public void FinishingALevelUnlocksTheNextPerLanguageAcrossGroupsAndAfterARestart()
        {
            var file = Path.GetTempFileName();
            File.Delete(file);
            // A fresh temp prefs file and en, so the later relaunch reads exactly what this
            // session saved.
            MenuTests.Boat(null, () => { Host.prefsFile = file; PlayerPrefs.SetString("lang", "en"); });
            Finish(0, 0);
            Assert.Equal("Level 1", Game.Get<TextMesh>("Gui/Menu/EndGame/Label").text);
            Assert.True(Game.Active("Gui/Menu/EndGame/Next"));
            Assert.False(Locked(0, 2));
            // "1,0" holds the highest open index per group: group 0 is open through index 1
            // (button level2), group 1 through index 0.
            Assert.Equal("1,0", PlayerPrefs.GetString("boat_opened_level_en"));
            Assert.True(Game.Logged("Flurry: LogEvent Level 0  level:finished"));
            Assert.True(Game.Logged("Flurry: LogEvent Level completed"));
            Driver.Call("Main", "NextLevel");
            Assert.False(Game.Active("Gui/Menu/EndGame"));
            // NextLevel moves currentLevel from 0 to 1 within the same group.
            Assert.Equal(1, Game.Field<int>(Main, "currentLevel"));
            Assert.True(Game.Logged("Flurry: LogEvent alfalevel_1"));

            // The last level of group 0 leads to level 0 of group 1.
            Finish(0, 3);
            Assert.True(Game.Active("Gui/Menu/EndGame/Next"), "group 1 level 0 follows");
            Driver.Call("Main", "NextLevel");
            Assert.Equal(1, Game.Field<int>(Main, "currentGroup"));
            Assert.Equal(0, Game.Field<int>(Main, "currentLevel"));
            Finish(1, 3);
            Assert.False(Game.Active("Gui/Menu/EndGame/Next"), "the last level has no next");
            // From the win screen, both RestartLevel and FinishGame close the end menu.
            foreach (var leave in new[] { "RestartLevel", "FinishGame" })
            {
                Driver.Call("MainGame", "Win");
                Driver.Call("Main", leave);
                Assert.False(Game.Active("Gui/Menu/EndGame"), leave + " leaves the end menu");
            }

            // After the relaunch, en keeps index 1 open and index 2 shut. Tapping to ru then shows
            // ru's own list, in which index 1 is still shut.
            Game.Start("scene_boat", () => Host.prefsFile = file);
            Assert.False(Locked(0, 2));
            Assert.True(Locked(0, 3));
            Driver.Tap("Gui/Menu/LevelSelect/LangSwitcher");
            Assert.True(Locked(0, 2), "ru has its own progress");
            File.Delete(file);
        }

        [Fact]
        public void ProgressMadeBeforeAnyLanguageTapSurvivesSwitchingBackToTheSameLanguage()
        {
            Game.Start("scene_boat");
            // Progress made before any tap is saved under ru, so two taps back to ru still find
            // level2 open.
            Finish(0, 0);
            Driver.Call("Main", "ShowLevelSelect");
            Driver.Tap("Gui/Menu/LevelSelect/LangSwitcher");
            Driver.Tap("Gui/Menu/LevelSelect/LangSwitcher");
            Assert.Equal("ru", PlayerPrefs.GetString("lang"));
            Assert.False(Locked(0, 2), "level 2 of ru was unlocked while ru was the default language");
        }

        [Fact]
        public void FlatLevelIndexConvertsBothWaysWithGroupsOfFour()
        {
            var main = MenuTests.Boat();
            // The flat index is group × 4 + level, so (1, 2) gives 6. A negative group or level
            // gives -1.
            Assert.Equal(6, Game.Invoke(main, "GetFlatLevelIndex", 1, 2));
            Assert.Equal(-1, Game.Invoke(main, "GetFlatLevelIndex", -1, 0));
            Assert.Equal(-1, Game.Invoke(main, "GetFlatLevelIndex", 0, -1));
            // The out parameters come back through the args array: flat 6 gives group 1, level 2.
            var args = new object[] { 6, 0, 0 };
            typeof(Main).GetMethod("ExtractFromFlatLevelIndex", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, args);
            Assert.Equal(new object[] { 6, 1, 2 }, args);
        }

        [Fact]
        public void SavedUnlocksAreReadAsACommaListOfTheRightLengthOrAsAFlatMask()
        {
            // In the comma form, "2,1" opens group 0 through index 2 (level3, not level4) and
            // group 1 through index 1.
            Assert.Equal(new[] { 2, 1 }, Game.Field<int[]>(MenuTests.Boat("2,1"), "unlockedLevels"));
            Assert.False(Locked(0, 3));
            Assert.True(Locked(0, 4));
            Assert.False(Locked(1, 2));
            // Three values for two groups are rejected, and every group falls back to 0.
            Assert.Equal(new[] { 0, 0 }, Game.Field<int[]>(MenuTests.Boat("2,1,3"), "unlockedLevels"));
            // The mask form has one flag per flat level, and each group keeps its highest set
            // flag. "00100100" sets flat 2 (group 0, level 2) and flat 5 (group 1, level 1),
            // giving 2,1.
            Assert.Equal(new[] { 2, 1 }, Game.Field<int[]>(MenuTests.Boat("00100100"), "unlockedLevels"));
            // A mask longer than the levels: the flags past the end stand for the last level.
            Assert.Equal(new[] { 2, 3 }, Game.Field<int[]>(MenuTests.Boat("0010010001"), "unlockedLevels"));
        }

        static (int, int) LastOpened(System.Action save)
        {
            // boat_first_entry is set to 0 and the saved value is written before the catalog
            // opens; the boat scene is then loaded directly.
            Game.Start("catalog", () => { PlayerPrefs.SetInt("boat_first_entry", 0); save(); });
            Host.LoadScene("scene_boat");
            // The flag is set after the load and before the first frame of the new scene is
            // stepped.
            Main.playLastOpenedLevel = true;
            Host.Step(Driver.Frame);
            Assert.True(Game.Active("Gui/Game"));
            return (Game.Field<int>(Main, "currentGroup"), Game.Field<int>(Main, "currentLevel"));
        }

        [Fact]
        public void PlayLastOpenedLevelReadsGroupColonLevelTrainingAndAFlatIndex()
        {
            // Three forms are read: "group:level", "-1:-1" for training, and a bare int taken as a
            // flat index, where 5 is group 1, level 1.
            Assert.Equal((1, 2), LastOpened(() => PlayerPrefs.SetString("boat_last_opened_level", "1:2")));
            Assert.Equal((-1, -1), LastOpened(() => PlayerPrefs.SetString("boat_last_opened_level", "-1:-1")));
            Assert.Equal((1, 1), LastOpened(() => PlayerPrefs.SetInt("boat_last_opened_level", 5)));
        }

        [Fact]
        public void SignedInKidHasPrefixedPrefsAndPostsAFirstCompletionOnce()
        {
            // Signing in during setup puts the account prefix on prefs keys, so the first-entry
            // flag goes under the prefixed key and the plain key is never written.
            Game.Start("scene_boat", () => { IKPHandler.Instance = new IKPHandler(); IKP.Instance.SignIn("anna", "7"); });
            Assert.True(Game.Active("Gui/Game/Training"));
            Assert.Equal(0, PlayerPrefs.GetInt("anna_7_boat_first_entry", 1));
            Assert.False(PlayerPrefs.HasKey("boat_first_entry"));
            // Finishing level 0 twice posts the completion for level 1 only once, and stores "1"
            // under the prefixed key.
            Finish(0, 0);
            Finish(0, 0);
            Assert.Equal(1, Posts(1));
            Assert.Equal("1", PlayerPrefs.GetString("anna_7_ikp.boat.level_complete"));
            Assert.Equal("1,0", PlayerPrefs.GetString("anna_7_boat_opened_level_ru"));
        }

        [Fact]
        public void AnotherKidSignedInDuringTheSessionPostsItsOwnFirstCompletion()
        {
            // A second account signed in mid-session and relaunched from the start scene posts its
            // own first completion, bringing the count for level 1 to two.
            Game.Start("scene_boat", () => { IKPHandler.Instance = new IKPHandler(); IKP.Instance.SignIn("anna", "1"); });
            Finish(0, 0);
            Driver.Call("Main", "Exit");
            Assert.True(Game.Logged("Flurry: LogEvent session completed:1"));
            IKP.Instance.SignIn("anna", "2");
            Assets.CommonB.SceneLoader.LoadScene("scene_start", true);
            Driver.Wait(0.2f);
            Driver.Call("Logo", "Play");
            Driver.Wait(0.5f);
            Assert.Equal("scene_boat_2x", Application.loadedLevelName);
            Finish(0, 0);
            Assert.Equal(2, Posts(1));
            Assert.Equal("1", PlayerPrefs.GetString("anna_2_ikp.boat.level_complete"));
        }
    }
}
