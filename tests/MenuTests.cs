/*
 * Tests navigation between the start, logo, catalog and boat scenes and within the boat menus. It
 * covers scene choice by screen height, Escape and Back at each step of the menu stack, and the
 * pay lock that sends locked levels to the pay panel and the store. Boat seeds prefs in the setup
 * callback given to Game.Start, so the scene opens past training in Russian, optionally with a
 * saved unlock list. It returns Main for direct calls such as StartLevel and SetPayLock.
 */
using System.IO;
using Assets.Boat.Scripts;
using Assets.CommonB;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Sprite names are compared so that the language suffix can be checked.
        /// </summary>
        static string Sprite(string path) => Game.Get<SpriteRenderer>(path).sprite.name;

        internal static Main Boat(string opened = null, System.Action more = null)
        {
            Game.Start("scene_boat", () =>
            {
                // Zero for first entry makes the scene skip training and open on level select.
                PlayerPrefs.SetInt("boat_first_entry", 0);
                PlayerPrefs.SetString("lang", "ru");
                // opened is the raw saved unlock string, one highest-open index per group. For
                // example, "3,3" opens each group through index 3.
                if (opened != null) PlayerPrefs.SetString("boat_opened_level_ru", opened);
                more?.Invoke();
            });
            return Game.Get<Main>("Main");
        }

        [Fact]
        public void StartPicksThe2xLogoOnlyOnSmallScreensAndTheLogoFollowsTheSavedLanguage()
        {
            // With no height set, the start scene loads the 2x logo. The logo, loader and cancel
            // sprites and the loader's text asset all follow the saved en.
            Game.Start(setup: () => PlayerPrefs.SetString("lang", "en"));
            Assert.Equal("scene_logo_2x", Application.loadedLevelName);
            Assert.Equal("caption_en", Sprite("Logo/Caption"));
            Assert.Equal("loading_en", Sprite("SceneLoader/Loading"));
            Assert.Equal("cancel_en", Sprite("SceneLoader/Cancel"));
            Assert.Equal("lang_en", Game.Get<SceneLoader>("SceneLoader").lang.textAsset.name);

            // A height of 769 already selects the plain logo scene.
            Game.Start(setup: () => Host.screenHeight = 769);
            Assert.Equal("scene_logo", Application.loadedLevelName);
            Host.screenHeight = 600;
            // At height 600, the name catalog comes back unchanged.
            Assert.Equal("catalog", Assets.Main.Scripts.SceneSelector.GetSceneName("catalog"));
        }

        [Fact]
        public void LogoEscapeGoesBackToTheCatalogButNotOncePlayIsLoading()
        {
            Game.Start("catalog");
            SceneLoader.LoadScene("scene_start", true);
            Driver.Wait(0.2f);
            Assert.Equal("scene_logo_2x", Application.loadedLevelName);
            // Before Play is pressed, Escape returns to the catalog.
            Driver.Key("Escape");
            Driver.Wait(0.1f);
            Assert.Equal("catalog", Application.loadedLevelName);

            SceneLoader.LoadScene("scene_start", true);
            Driver.Wait(0.2f);
            // Once Play has been pressed, the progress indicator replaces the button and Escape no
            // longer backs out: the 2x boat scene still loads.
            Driver.Call("Logo", "Play");
            Assert.True(Game.Active("Logo/Progress"));
            Assert.False(Game.Active("Logo/Play"));
            Assert.True(Game.Logged("Flurry: LogEvent tomenu"));
            Driver.Key("Escape");
            Driver.Wait(0.5f);
            Assert.Equal("scene_boat_2x", Application.loadedLevelName);
        }

        [Fact]
        public void SecondEntryOpensLevelSelectThenGridAndLevelAndEscapeBacksOutToTheLogo()
        {
            // A temp path with no file behind it, so the first launch has no saved prefs.
            var file = Path.GetTempFileName();
            File.Delete(file);
            // The first launch shows training. The second launch with the same prefs opens level
            // select with the game view off.
            Game.ToBoat(() => Host.prefsFile = file);
            Assert.True(Game.Active("Gui/Game/Training"));
            Game.ToBoat(() => Host.prefsFile = file);
            Assert.True(Game.Active("Gui/Menu/LevelSelect"));
            Assert.False(Game.Active("Gui/Game"));

            Driver.Call("Main", "ShowLevelGrid");
            Assert.False(Game.Active("Gui/Menu/LevelSelect"));
            // Tapping level1 on the first page starts that level and hides the grid.
            Driver.Tap("Gui/Menu/LevelGrid/Pages/page0/level1");
            Assert.True(Game.Active("Gui/Game"));
            Assert.False(Game.Active("Gui/Menu/LevelGrid"));
            // Back from a level returns to the grid, not to level select.
            Driver.Call("MainGame", "Back");
            Assert.True(Game.Active("Gui/Menu/LevelGrid"));
            Assert.False(Game.Active("Gui/Menu/LevelSelect"));
            // Each Escape pops one menu: first the grid goes back to level select, then level
            // select leaves the scene for the logo and logs backmenu.
            Driver.Key("Escape");
            Assert.True(Game.Active("Gui/Menu/LevelSelect"));
            Driver.Key("Escape");
            Driver.Wait(0.1f);
            Assert.True(Game.Logged("Flurry: LogEvent backmenu"));
            Assert.Equal("scene_logo_2x", Application.loadedLevelName);
            File.Delete(file);
        }

        [Fact]
        public void EscapeInALevelReturnsToTheGridNotFurther()
        {
            var main = Boat();
            main.StartLevel(0, 0);
            Driver.Key("Escape");
            Assert.True(Game.Active("Gui/Menu/LevelGrid"), "one Escape in a level must stop at the grid");
            Assert.False(Game.Active("Gui/Menu/LevelSelect"));
        }

        [Fact]
        public void TrainingBackGoesToLevelSelectAndExitGoesToTheCatalogWhenNothingIsStacked()
        {
            // With no prefs seeded in setup, the scene opens on training.
            Game.Start("scene_boat");
            Assert.True(Game.Active("Gui/Game/Training"));
            Driver.Call("MainGame", "Back");
            Assert.True(Game.Active("Gui/Menu/LevelSelect"));
            Assert.True(Game.Logged("Flurry: LogEvent backfaq"));
            // Exit with nothing stacked loads the catalog.
            Driver.Call("Main", "Exit");
            Assert.Equal("catalog", Application.loadedLevelName);
        }

        [Fact]
        public void PayLockFromTheFourthLevelOpensThePayPanelWhoseBuyOpensTheStore()
        {
            // "3,3" opens group 0 through index 3 (button level4), so progress alone would let
            // level4 start and only the pay lock stops it.
            var main = Boat("3,3");
            main.SetPayLock(true);
            Host.Step(Driver.Frame);
            // Two taps end on ru again, the language whose progress was seeded.
            Driver.Tap("Gui/Menu/LevelSelect/LangSwitcher");
            Driver.Tap("Gui/Menu/LevelSelect/LangSwitcher");
            Driver.Call("Main", "ShowLevelGrid");
            Driver.Tap("Gui/Menu/LevelGrid/Pages/page0/level3");
            Assert.True(Game.Active("Gui/Game"), "level 3 is free");
            // FinishGame leaves the free level and returns to the grid, where level4 can be
            // tapped.
            Driver.Call("Main", "FinishGame");
            Driver.Tap("Gui/Menu/LevelGrid/Pages/page0/level4");
            // A pay-locked level opens the pay panel and does not start.
            Assert.True(Game.Active("Gui/Menu/PayPanel"));
            Assert.False(Game.Active("Gui/Game"));
            Driver.Call("Main", "OpenInMarket");
            Assert.True(Game.Logged("OpenURL: market://details?id=com.example.boat"));
        }

        [Fact]
        public void NextLevelIntoAPayLockedLevelAndTheListedLevelsOpenThePayPanel()
        {
            var main = Boat("3,3");
            main.SetPayLock(true);
            Host.Step(Driver.Frame);
            // Level 3 of group 1 is pay-locked and level 2 is not.
            Assert.True(main.levelGrid.IsLevelPayLocked(1, 3));
            Assert.False(main.levelGrid.IsLevelPayLocked(1, 2));
            // Winning group 0, level 2 shows no panel by itself. NextLevel into the pay-locked
            // level that follows shows the panel over the grid instead of starting that level.
            main.StartLevel(0, 2);
            Driver.Call("MainGame", "Win");
            Assert.False(Game.Active("Gui/Menu/PayPanel"));
            Driver.Call("Main", "NextLevel");
            Assert.True(Game.Active("Gui/Menu/PayPanel"));
            Assert.True(Game.Active("Gui/Menu/LevelGrid"));
            Assert.False(Game.Active("Gui/Game"));

            // With the lock off, group 1, level 1 is flat index 4 + 1 = 5. Winning it still opens
            // the panel because that index is listed for it.
            main.SetPayLock(false);
            main.payPanel.Hide();
            main.StartLevel(1, 1);
            Driver.Call("MainGame", "Win");
            Assert.True(Game.Active("Gui/Menu/PayPanel"), "flat level 5 is in showPayPanelAfterLevels");
        }
    }
}
