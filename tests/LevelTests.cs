/*
 * Checks level loading and the pickup rules inside a level. The decode tests enter the boat scene
 * and read the LevelLoader held by Main. The play tests start a level through PlayTests.Play and
 * feed it symbols, either by sailing into them or by passing bare MnSymbol objects to
 * LevelController.Taken through Take. Results are read back from the loader's levels and
 * trainingLevel and from the host log, where sounds, voices and words appear as entries.
 */
using System.Linq;
using Assets.Boat.Scripts;
using Assets.CommonB;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LevelTests
    {
        /// <summary>
        /// Enters the boat scene so that the Main object exists, then returns its level loader.
        /// Both loader tests start from here.
        /// </summary>
        static LevelLoader Loader()
        {
            Game.ToBoat();
            return Game.Get<Main>("Main").levelLoader;
        }

        /// <summary>
        /// Creates a GameObject that carries only an MnSymbol with mnemonic m and passes it to the
        /// controller as if the boat had picked it up, so order and excess rules can be tested
        /// without sailing.
        /// </summary>
        static void Take(LevelController lc, string m)
        {
            var s = new GameObject(m).AddComponent<MnSymbol>();
            s.mnemonic = m;
            lc.Taken(s);
        }

        [Fact]
        public void TheBoatSceneDecodesEveryLevelFileAndTraining()
        {
            var loader = Loader();
            // Two groups of four levels each, as decoded from the scene's level files.
            Assert.Equal(new[] { 4, 4 }, loader.levels.Select(g => g.Length));
            // Each task of group 0, level 1 is flattened into caption, excess letters, ant count,
            // barrier count and random flag, so this level holds two tasks.
            Assert.Equal(new object[] { "КОТ", "Л,С", 1, 0, false, "ОСА", "К,Т", 0, 1, false },
                loader.levels[0][1].tasks.SelectMany(t => new object[] { t.caption, t.excess, t.ants, t.barriers, t.random }));
            // Group 0, level 2 has the random task that
            // ARandomTaskTakesItsSymbolsInAnyOrderButNoExcess plays.
            Assert.True(loader.levels[0][2].tasks[0].random);
            Assert.Equal("f0,f1", loader.trainingLevel.tasks[0].caption);
        }

        [Fact]
        public void AFailingFileIsSkippedAndAGroupOfFailuresStaysAnEmptyGroup()
        {
            var loader = Loader();
            // A known-good asset that the rebuilt groups mix with null entries.
            var good = loader.levelGroups[0].textAssets[1];
            loader.levelGroups = new[]
            {
                new LevelGroupList { textAssets = new[] { null, good } },
                new LevelGroupList { textAssets = new TextAsset[] { null } },
                new LevelGroupList { textAssets = new[] { good } }
            };
            loader.trainingTextAsset = null;
            // Invalidate runs after the groups and the training asset are swapped, and the
            // loader's levels and trainingLevel then reflect the new lists.
            loader.Invalidate();
            // A null asset is dropped, but its group keeps its slot: [null, good] gives 1 level,
            // [null] gives 0 and [good] gives 1. Group indexes therefore still match levelGroups.
            Assert.Equal(new[] { 1, 0, 1 }, loader.levels.Select(g => g.Length));
            Assert.Equal("КОТ", loader.levels[2][0].tasks[0].caption);
            // A null training asset leaves trainingLevel null, and the failed reads are logged
            // with "On read".
            Assert.Null(loader.trainingLevel);
            Assert.True(Game.Logged("On read"));
        }

        [Fact]
        public void SailingTakesTheCaptionInOrderThenTheEndMenuShowsTheLevelAndUnlocksTheNext()
        {
            // Group 0, level 0: А is taken first, У is a wrong symbol on the way, and О finishes
            // the level.
            PlayTests.Play(0, 0);
            Driver.Swipe(300, 0);
            Driver.Wait(0.5f);
            Driver.Tap("MainGame/Field/Boat/Body");
            PlayTests.Sail("voice_А", "game_А(Clone)");
            // Only the taken symbol's HUD view turns on; the О slot stays off until О is taken.
            Assert.True(Game.Active("Gui/Game/Hud/Symbols/gui_А(Clone)/view"));
            Assert.False(Game.Active("Gui/Game/Hud/Symbols/gui_О(Clone)/view"));
            // У is not next in the caption, so the wrong sound must play before the finishing О is
            // reached.
            PlayTests.Sail("audio: play wrong", "game_У(Clone)");
            PlayTests.Sail("audio: play finish", "game_О(Clone)");
            // FindIndex gives -1 for any sound that never played.
            var heard = new[] { "voice_А", "wrong", "voice_О", "finish" }.Select(s => Host.Log.FindIndex(l => l.Contains(s))).ToList();
            // The sorted list is compared with the list minus its -1 entries. The check passes
            // only when every sound was logged and their first entries follow the listed order;
            // one missing sound makes the lengths differ.
            Assert.Equal(heard.OrderBy(i => i), heard.Where(i => i >= 0));
            // Waits 1.2 s so the end menu opens before its label is read.
            Driver.Wait(1.2f);
            Assert.Equal("Уровень 1", Game.Get<TextMeshSet>("Gui/Menu/EndGame/Label").textmeshes[0].text);
            Assert.True(Game.Active("Gui/Menu/EndGame/Next"));
        }

        [Fact]
        public void AnOutOfOrderSymbolIsWrongAndKeepsProgressAndTheWordPlaysWhenThePartCompletes()
        {
            PlayTests.Play(0, 1);
            var lc = Game.Get<LevelController>("MainGame");
            // К starts КОТ. Т skips О, so it plays the wrong sound and its voice is not heard.
            Take(lc, "К");
            Take(lc, "Т");
            Assert.True(Game.Logged("audio: play wrong") && !Game.Logged("voice_Т"));
            // After О the word is still incomplete. The final Т completes it, which shows that the
            // earlier wrong Т did not reset progress.
            Take(lc, "О");
            Assert.False(Game.Logged("word_КОТ"));
            Take(lc, "Т");
            Assert.True(Game.Logged("word_КОТ"));
        }

        [Fact]
        public void ARandomTaskTakesItsSymbolsInAnyOrderButNoExcess()
        {
            // О is not a letter of the word, so it alone counts as wrong; С, Е and Л complete the
            // word even in this scrambled order.
            PlayTests.Play(0, 2);
            var lc = Game.Get<LevelController>("MainGame");
            foreach (var m in new[] { "О", "С", "Е", "Л" })
            {
                Take(lc, m);
            }
            // Exactly one wrong sound for four takes.
            Assert.Single(Host.Log, l => l.Contains("audio: play wrong"));
            Assert.True(Game.Logged("word_ЛЕС"));
        }
    }
}
