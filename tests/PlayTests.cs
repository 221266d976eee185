/*
 * Drives the constructor, sailing, pause and training flows through simulated input. Play enters
 * the scene, starts a level, fits a boat and presses Play. Sail then steers frame by frame toward
 * pickups until a given log entry appears, and Slide drags the parts strip by a pixel distance.
 * The tests read the boat's Rigidbody, the ship controller and scene objects after each step. They
 * check speeds, page positions, camera and background tiles, pause state and the training hints.
 */
using System.Linq;
using Assets.Boat.Scripts;
using Assets.CommonB;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlayTests
    {
        /// <summary>
        /// C is the constructor menu path; Hand is the training pointer that the training tests
        /// wait for.
        /// </summary>
        const string C = "Gui/Game/Constructor", Hand = "Gui/Game/Training/HandRoot/Hand";

        static Rigidbody Body => Game.Get<Rigidbody>("MainGame/Field/Boat");
        /// <summary>
        /// Parts are looked up by name under Game.Parts.
        /// </summary>
        static ConstructorItem Item(string name) => Game.Get<ConstructorItem>(Game.Parts + name);

        internal static void Play(int group, int level)
        {
            Game.ToBoat();
            Game.Get<Main>("Main").StartLevel(group, level);
            Game.FitBoat(1);
            Driver.Call(C, "Play");
        }

        /// <summary>
        /// Sails as a player would until the log shows `until`: a push whenever the boat stops, and
        /// a sideways swipe whenever it drifts off the line of the nearest `into` ahead of it.
        /// </summary>
        internal static void Sail(string until, string into = null)
        {
            var boat = Game.Get<Boat>("MainGame/Field/Boat");
            // Gives up after 900 frames even if until never appears, so a stuck boat fails at the
            // caller's next assertion instead of looping forever.
            for (int i = 0; i < 900 && !Game.Logged(until); i++)
            {
                var body = Body;
                var at = body.transform.position;
                // Only targets ahead of the boat (larger x) count, and the nearest one wins. With
                // into null no name matches, so steer stays 0.
                var target = Driver.Find("MainGame/Level").transform.Cast<Transform>()
                    .Where(t => t.name == into && t.position.x > at.x).OrderBy(t => t.position.x).FirstOrDefault();
                // Asks for a sideways speed that closes the gap in about half a second.
                var steer = target ? ((target.position.y - at.y) * 2 - body.velocity.y) / boat.mobility : 0;
                // A stopped boat is pushed forward first; steering only happens while it moves.
                if (body.velocity.x == 0)
                {
                    Driver.Swipe(300, 0);
                }
                else if (System.Math.Abs(steer) > 15)
                {
                    // Corrections of 15 or less are skipped so that small drifts do not cause a
                    // swipe every frame. For example, a gap of 50 with no vertical speed and
                    // mobility 2.75 gives 100 / 2.75 ≈ 36, so a sideways swipe of about 36 is
                    // sent.
                    Driver.Swipe(0, steer);
                }
                Host.Step(Driver.Frame);
            }
        }

        static void Slide(float dx)
        {
            // Presses at the scroll zone's screen point, moves dx over one frame and releases,
            // then waits 1.2 s for the strip to settle on a page.
            Host.mousePosition = Driver.ScreenPoint(Driver.Find(C + "/ScrollZone"));
            Host.MouseButton(true);
            Host.Step(Driver.Frame);
            Host.mousePosition += new Vector3(dx, 0, 0);
            Host.Step(Driver.Frame);
            Host.MouseButton(false);
            Driver.Wait(1.2f);
        }

        [Fact]
        public void ConstructorFitsDroppedPartsTurnsPagesAndPlaysWhenIdle()
        {
            Game.ToBoat();
            Game.Get<Main>("Main").StartLevel(0, 0);
            var boat = Game.Get<Boat>("MainGame/Field/Boat");
            // A hull dropped on the Back button instead of the dock stays in the list, and speed
            // keeps its unfitted value of 1.
            Driver.Drag(Game.Parts + "base2", "Gui/Game/Hud/Back");
            Assert.True(Item("base2").IsActive());
            Assert.Equal(1f, boat.speed);
            // Docking base1 gives speed 2.5 and mobility 2.75 and puts its model on the boat.
            Driver.Drag(Game.Parts + "base1", Game.Dock);
            Assert.Equal(new[] { 2.5f, 2.75f }, new[] { boat.speed, boat.mobility });
            Assert.True(Game.Active("MainGame/Field/Boat/Base/model_base1(Clone)"));
            // After docking and a 3.2 s wait, the parts strip sits one page over at x -1024.
            Driver.Wait(3.2f);
            Assert.Equal(-1024f, Game.Get<Transform>(Game.Parts.TrimEnd('/')).localPosition.x);
            Driver.Drag(Game.Parts + "mast1", Game.Dock);
            Driver.Wait(3.2f);
            Driver.Drag(Game.Parts + "sail1", Game.Dock);
            Assert.True(Game.Active(C + "/Play"));
            var fitted = new[] { "Base/model_base1", "Mast/model_mast1", "Sail/model_sail1" }
                .Select(p => Driver.Find("MainGame/Field/Boat/" + p + "(Clone)").transform).ToList();
            // Every fitted model ends at half scale in x and y, and the three stack at heights 0,
            // 30 and 45.
            Assert.All(fitted, t => Assert.Equal(new Vector3(0.5f, 0.5f, 1), t.lossyScale));
            Assert.Equal(new[] { 0f, 30f, 45f }, fitted.Select(t => t.position.y));
            // With all three parts fitted, 3.2 s without input starts play.
            Driver.Wait(3.2f);
            Assert.True(Game.Get<MainGame>("MainGame").IsPlay());

            // On a high-dpi screen the pages are narrower; the last one is still the end.
            Game.ToBoat(() => Host.dpi = 300);
            Game.Get<Main>("Main").StartLevel(0, 0);
            var root = Game.Get<Transform>(Game.Parts.TrimEnd('/'));
            // Three slides of -300 pixels: the first reaches -876, the second -1752, and the third
            // stays at -1752 because that is the last page. Pages are 876 apart at 300 dpi.
            foreach (var page in new[] { -876f, -1752f, -1752f })
            {
                Slide(-300);
                Assert.Equal(page, root.localPosition.x, 2);
            }
        }

        [Fact]
        public void MastOnlyAfterAHullSailOnlyAfterAMastAndLockedPartsStay()
        {
            Game.ToBoat();
            Game.Get<Main>("Main").StartLevel(0, 0);
            var menu = Game.Get<ConstructorMenu>(C);
            // A mast dropped before any hull is refused.
            Slide(-300);
            Driver.Drag(Game.Parts + "mast1", Game.Dock);
            Assert.False(menu.IsPartInstalled(BoatPart.BoatPartType.Mast));
            Slide(300);
            // Once a hull is in, mast1 becomes available while sail1 is still not.
            Driver.Drag(Game.Parts + "base1", Game.Dock);
            Driver.Drag(Game.Parts + "base2", Game.Dock);
            Assert.True(Item("mast1").available);
            Assert.False(Item("sail1").available);
            // After UnlockItems(2), mast2 still carries its Lock child and is refused.
            menu.UnlockItems(2);
            Slide(-300);
            Driver.Drag(Game.Parts + "mast2", Game.Dock);
            Assert.False(menu.IsPartInstalled(BoatPart.BoatPartType.Mast));
            Assert.True(Game.Active(Game.Parts + "mast2/Lock(Clone)"));
            Driver.Drag(Game.Parts + "mast1", Game.Dock);
            // Fitting mast1 makes sail1 available.
            Assert.True(Item("sail1").available);
        }

        [Fact]
        public void SwipesSailThroughABarrierToAStopWhileCameraAndTilesFollow()
        {
            Play(0, 3);
            var body = Body;
            Driver.Swipe(300, 0);
            // A 300-pixel forward swipe on a stopped boat sets the x velocity to 1000.
            Assert.Equal(1000f, body.velocity.x);
            bool barrier = false;
            for (int i = 0; i < 900 && !Game.Logged("audio: play stop"); i++)
            {
                // Extra forward pushes at frames 30 and 60.
                if (i == 30 || i == 60)
                {
                    Driver.Swipe(300, 0);
                }
                var v = body.velocity.x;
                Host.Step(Driver.Frame);
                // A barrier shows up as one frame in which a fast boat (over 100) keeps between
                // 40% and 60% of its speed, for example 1000 dropping to about 500.
                barrier |= v > 100 && body.velocity.x > 0.4f * v && body.velocity.x < 0.6f * v;
            }
            Assert.True(barrier && Game.Logged("audio: play stop"));
            Assert.Equal(Vector3.zero, body.velocity);
            var cam = Game.Get<Camera>("GameCamera").transform.position.x;
            // The camera's x matches the boat's PointOfView exactly.
            Assert.Equal(Driver.Find("MainGame/Field/Boat/PointOfView").transform.position.x, cam);
            var tiles = Driver.Find("MainGame/Field/Background").transform.Cast<Transform>().Select(t => t.position.x).ToList();
            // The background tiles are 2048 apart. At least one lies within 1024 of the point 512
            // left of the camera and one within 1024 of the point 512 right of it, so the view
            // stays covered after the boat passes the first tile.
            Assert.True(cam > 2048 && tiles.Max() > 2048, string.Join(",", tiles));
            tiles.Sort();
            Assert.True(tiles[1] - tiles[0] == 2048 && tiles[2] - tiles[1] == 2048, string.Join(",", tiles));
            Assert.Contains(tiles, x => System.Math.Abs(x - (cam - 512)) <= 1024);
            Assert.Contains(tiles, x => System.Math.Abs(x - (cam + 512)) <= 1024);
            // An upward swipe of 100 on the stopped boat gives a y velocity of 625 and no forward
            // speed.
            Driver.Swipe(0, 100);
            Assert.Equal(new Vector3(0, 625, 0), body.velocity);
            // The water's top edge stops the boat inside the game camera's view; it steers back down.
            Driver.Wait(2);
            var y = body.transform.position.y;
            Assert.True(y > 300 && y + 30 <= 384 && body.velocity.y == 0, "y " + y);
            Driver.Swipe(0, -100);
            Driver.Wait(0.5f);
            Assert.True(body.transform.position.y < y - 100);
        }

        [Fact]
        public void KickPushesWithSpeedWhileSwipesLastElseSteersWithMobility()
        {
            Play(0, 0);
            var ship = Game.Get<ShipController>("Ship");
            var body = Body;
            // restrictSwipes with one swipe left: the first forward kick uses it up, and later
            // forward kicks do nothing.
            ship.restrictSwipes = true;
            ship.swipeLeft = 1;
            System.Func<float, float, Vector3> kick = (x, y) =>
            {
                body.velocity = Vector3.zero;
                ship.Kick(new Vector3(x, y, 0));
                return body.velocity;
            };
            // A forward kick while a swipe is left turns x 100 into 550 and passes y 20 through
            // unchanged.
            Assert.Equal(new Vector3(550, 20, 0), kick(100, 20));
            Assert.Equal(0, ship.swipeLeft);
            // With no swipes left, the same kick leaves the boat still.
            Assert.Equal(Vector3.zero, kick(100, 20));
            // These kicks only steer: y 30 becomes 187.5 and y 20 becomes 125, a factor of 6.25,
            // and x is dropped. A backward x also counts as steering.
            Assert.Equal(new Vector3(0, 187.5f, 0), kick(50, 30));
            Assert.Equal(new Vector3(0, 125, 0), kick(-100, 20));
            // A kick with no y, or a small one such as (6, 6), does nothing.
            Assert.Equal(Vector3.zero, kick(-100, 0));
            Assert.Equal(Vector3.zero, kick(6, 6));
        }

        [Fact]
        public void PauseFreezesTheFieldResumeThawsItRestartRebuildsAndBackLeaves()
        {
            Play(0, 0);
            Driver.Swipe(300, 0);
            Driver.Wait(1);
            var body = Body;
            var music = Game.Get<AudioSource>("MainGame/Music");
            var water = Game.Get<Float>("MainGame/Field/Water");
            var gull = Game.Get<AudioSource>("MainGame/Field/Gull");
            // Pause makes the body kinematic and stops the music, the water and the gull. Half a
            // second later the x position has not changed.
            Driver.Call("MainGame", "Pause");
            var v = body.velocity;
            var x = body.transform.position.x;
            var t = music.time;
            Driver.Wait(0.5f);
            Assert.True(body.isKinematic && !music.isPlaying && !water.enabled && !gull.isPlaying);
            Assert.True(Game.Active("Gui/Game/Hud/Resume") && !Game.Active("Gui/Game/Hud/Pause"));
            Assert.Equal(x, body.transform.position.x);
            Driver.Call("MainGame", "Resume");
            Assert.True(!body.isKinematic && music.isPlaying && water.enabled && gull.isPlaying);
            // Resume continues the music from where it stopped, within 0.1 s, instead of
            // restarting it.
            Assert.True(music.time > t && music.time < t + 0.1f);
            // Pausing a second time stops the gull again.
            Driver.Call("MainGame", "Pause");
            Assert.False(gull.isPlaying);
            Driver.Call("MainGame", "Resume");
            // After resuming, the x velocity is at least 90% of its value before the pause, so it
            // was kept while the body was frozen.
            Assert.True(body.velocity.x > 0.9f * v.x);
            // RestartLevel puts the boat back at the origin, reopens the constructor and removes
            // every object from the level.
            Driver.Call("MainGame", "RestartLevel");
            Assert.Equal(Vector3.zero, body.transform.position);
            Assert.True(Game.Active(C) && !Game.Active("Gui/Game/Hud"));
            Assert.Equal(0, Driver.Find("MainGame/Level").transform.childCount);
            Game.FitBoat(1);
            Driver.Call(C, "Play");
            Sail("voice_А", "game_А(Clone)");
            Sail("audio: play finish", "game_О(Clone)");
            Driver.Wait(1.2f);
            // The full run after the restart logs the finish sound and level:finished exactly once
            // each.
            Assert.Equal(1, Host.Log.Count(l => l.Contains("audio: play finish")));
            Assert.Equal(1, Host.Log.Count(l => l.Contains("level:finished")));
            Driver.Call("MainGame", "Back");
            // Back from the finished level leaves MainGame inactive with the grid showing.
            Assert.True(Game.Active("Gui/Menu/LevelGrid") && !Game.Active("MainGame"));
        }

        [Fact]
        public void TrainingLeadsFromFittingThroughASwipeAndAnAntToTheEnd()
        {
            Game.ToBoat();
            // The first launch opens training with the hand pointer showing.
            Assert.True(Game.Active(Hand));
            Game.FitBoat();
            Driver.Call(C, "Play");
            Driver.Wait(1);
            // After Play, the arrow hint is up and the body is held kinematic until the player
            // swipes.
            Assert.True(Game.Active("Gui/Game/Training/Arrow") && Body.isKinematic);
            Driver.Wait(1.5f);
            // A wrong swipe, then a tap: the tap is no swipe.
            Driver.Swipe(0, -100);
            Driver.Tap("Gui/Game/Training/Swipe");
            // The swipe prompt is still up after the downward swipe and the tap; only the forward
            // swipe gets the boat moving.
            Assert.True(Game.Active("Gui/Game/Training/Swipe"));
            Driver.Swipe(300, 0);
            Assert.True(Body.velocity.x > 0);
            Sail("voice_f0", "game_f0(Clone)");
            // Waits up to 600 frames for the hand to come back, this time for the ant.
            for (int i = 0; i < 600 && !Game.Active(Hand); i++)
            {
                Host.Step(Driver.Frame);
            }
            Assert.True(Game.Active(Hand), "no hand on the ant");
            // Either ant0 or ant1 may be the active one; the first active one is tapped.
            var ant = new[] { "0", "1" }.Select(s => "MainGame/Level/ant" + s + "(Clone)").First(Game.Active);
            Driver.Tap(ant);
            // Tapping the ant seats it on the boat and plays thanks.
            Assert.Equal(1, Driver.Find("MainGame/Field/Boat/Seats").transform.childCount);
            Assert.True(Game.Logged("audio: play thanks"));
            Sail("audio: play finish", "game_f1(Clone)");
            Driver.Wait(1.2f);
            // Training ends with its own label on the end menu, the hints off and the level
            // emptied.
            Assert.Equal("Обучение", Game.Get<TextMeshSet>("Gui/Menu/EndGame/Label").textmeshes[0].text);
            Assert.False(Game.Active(Hand) || Game.Active("Gui/Game/Training/Swipe"), "the hand and its helpers are off");
            Assert.Equal(0, Driver.Find("MainGame/Level").transform.childCount);
        }

        [Fact]
        public void TrainingHintsTheNextPickupWhenTheHintedOneIsMissed()
        {
            // Closer spacing puts two f0 on the water at once; the boat sails past the first.
            Game.ToBoat(() => Scenes.Settings.Add("LevelController.spacing=0.2"));
            Game.FitBoat();
            Driver.Call(C, "Play");
            Driver.Wait(2.5f);
            Driver.Swipe(300, 0);
            var f0 = new System.Collections.Generic.List<GameObject>();
            bool hinted = false;
            // Stops at 300 frames, or once two f0 have been seen and the second is gone. A
            // destroyed Unity object compares as false, which is how f0[0] turning false shows
            // that the first is gone.
            for (int i = 0; i < 300 && (f0.Count < 2 || f0[1]); i++)
            {
                f0.AddRange(Driver.Find("MainGame/Level").transform.Cast<Transform>()
                    .Where(t => t.name == "game_f0(Clone)" && !f0.Contains(t.gameObject)).Select(t => t.gameObject));
                // Set on any frame where the first f0 is gone, the second still exists and the
                // arrow is showing.
                hinted |= f0.Count > 1 && !f0[0] && f0[1] && Game.Active("Gui/Game/Training/Arrow");
                Host.Step(Driver.Frame);
            }
            Assert.True(hinted, "the second f0 is hinted once the first is gone");
        }
    }
}
