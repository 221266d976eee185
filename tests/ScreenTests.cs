/*
 * Xunit tests that boot the game under a simulated host and check screen fitting and field
 * decorations. The first test sets a 2048×768, 300-dpi screen before the boat scene starts, then
 * checks camera sizes, menu scale and where anchored menu items land. The second starts a level
 * and steps frames one at a time to watch texture and sprite animation, speed-driven bobbing and
 * particles, gull audio tied to visibility, a bubble that resets on re-enable, a star that
 * destroys itself, and voice playback.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Boat.Scripts;
using Assets.CommonB.UI;
using Example;
using UnityEngine;
using Xunit;
using EdgeHor = Assets.CommonB.UI.Anchor.EdgeHor;
using EdgeVert = Assets.CommonB.UI.Anchor.EdgeVert;

namespace Tests;
public class ScreenTests
{
    [Fact]
    public void WideHighDpiScreenFitsCamerasMenuAndMovesThePromoButtonBottomRight()
    {
        // The lambda sets the host screen before the scene loads, so the cameras fit themselves to
        // 2048×768 at 300 dpi.
        MenuTests.Boat(null, () => { Host.screenWidth = 2048; Host.screenHeight = 768; Host.dpi = 300; });
        var game = Game.Get<FlexibleCamera>("GameCamera");
        // Orthographic size is half the height: 768 / 2 = 384.
        Assert.Equal((2048f, 768f, 384f), (game.width, game.height, Game.Get<Camera>("GameCamera").orthographicSize));
        var gui = Game.Get<FlexibleCamera>("GuiCamera");
        Assert.Equal((876, 657), (gui.fixedWidth, gui.fixedHeight));
        // The GUI width is twice the fixed width: 2 × 876 = 1752.
        Assert.Equal(1752f, gui.width, 2);
        // Half the fixed height: 657 / 2 = 328.5.
        Assert.Equal(328.5f, Game.Get<Camera>("GuiCamera").orthographicSize);
        // The menu is scaled by fixed GUI height over screen height, 657 / 768 ≈ 0.8555.
        Assert.Equal(657f / 768, Game.Get<Transform>("Gui/Menu").localScale.x, 4);
        var planet = Game.Get<Anchor>("Gui/Menu/LevelSelect/OurAppPlanet");
        Assert.Equal((EdgeHor.Right, EdgeVert.Bottom), (planet.hor, planet.vert));
        // The right edge is at x = 876 and the bottom at GuiY − 328.5, so the bottom-right anchor
        // puts the planet 100 units in from the side and 60 up from the bottom.
        Assert.Equal(new Vector2(876 - 100, Scenes.GuiY - 328.5f + 60), (Vector2)planet.transform.position);
        // The language switcher sits 60 units in from the top-right corner.
        Assert.Equal(new Vector2(876 - 60, Scenes.GuiY + 328.5f - 60), (Vector2)Driver.Find("Gui/Menu/LevelSelect/LangSwitcher").transform.position);
    }

    [Fact]
    public void DecorationsAnimateFollowTheBoatPlayWhenSeenAndFinish()
    {
        const string F = "MainGame/Field/";
        Game.ToBoat();
        var star = Driver.Find(F + "Star");
        // The Unity object tests true while it exists; the same reference is checked again at the
        // end, once its clip has run.
        Assert.True(star);
        Game.FitBoat();
        Driver.Call("Gui/Game/Constructor", "Play");
        Driver.Wait(2.5f);
        Driver.Swipe(300, 0);
        var water = Game.Get<Renderer>(F + "Water").material;
        var waves = Game.Get<Renderer>(F + "Waves").sharedMaterial;
        var bird = Game.Get<Renderer>(F + "Bird").material;
        var fish = Game.Get<SpriteRenderer>(F + "Fish");
        // Ordinal ordering makes the joined string below deterministic.
        var seen = new SortedSet<string>(System.StringComparer.Ordinal);
        for (var i = 0; i < 30; i++)
        {
            Host.Step(Driver.Frame);
            // The bird's texture name is joined with its horizontal offset, so both atlas frames
            // (offset 0 and 0.5) count as separate entries.
            seen.UnionWith(new[] { water.mainTexture.name, waves.mainTexture.name, bird.mainTexture.name + bird.mainTextureOffset.x, fish.sprite.name });
        }
        Assert.Equal("bird_atlas0 bird_atlas0.5 fish0 fish1 fish2 water0 water1 wave0 wave1", string.Join(" ", seen));
        // Water scrolls left one full texture every 30 seconds, wrapped by % 1; at Time.time 45
        // the offset is −1.5 % 1 = −0.5.
        Assert.Equal(-(Time.time / 30) % 1, water.mainTextureOffset.x, 5);
        Game.Get<AtlasAnimation>(F + "Bird").UpdateFrames(true);
        Driver.Wait(0.5f);
        Assert.False(Game.Logged("Error"));

        var sin = Game.Get<SinOnSpeed>(F + "Boat/Body");
        // Rebuilds SinOnSpeed's wave from its private time field: sin(time / 0.3).
        var wave = Mathf.Sin(Game.Field<float>(sin, "time") / 0.3f);
        var vx = sin.refObject.velocity.x / 3000;
        // A zero wave would let the two formula checks below pass trivially.
        Assert.NotEqual(0, wave);
        // Bob amplitude shrinks with speed: at velocity 1500, vx = 0.5, so the body sits at ref y
        // + wave × 4.
        Assert.Equal(sin.refObject.transform.position.y + wave * (1 - vx) * 8, sin.transform.position.y, 3);
        // With vx = 0.5 and wave = 0, the emission rate is (10 + 150) × 1 = 160.
        Assert.Equal((10 + vx * 300) * (1 - wave), sin.pSystem.emissionRate, 3);

        var gull = Driver.Find(F + "Gull");
        // Point on the camera axis, 15 units forward in z.
        var cam = Driver.Find("GameCamera").transform.position + new Vector3(0, 0, 15);
        // Far, then in view, then far again: the source is enabled only in view, and the play line
        // appears only on the visible step.
        foreach (var dx in new[] { 5000, 0, 5000 })
        {
            // Records the log length so only lines from this step are searched.
            var heard = Host.Log.Count;
            gull.transform.position = cam + new Vector3(dx, 0, 0);
            Host.Step(Driver.Frame);
            Assert.Equal(dx == 0, gull.GetComponent<AudioSource>().enabled);
            Assert.Equal(dx == 0, Host.Log.Skip(heard).Contains("audio: play gull on Gull"));
        }

        var bubble = Driver.Find(F + "Bubble");
        bubble.transform.localPosition = new Vector3(5, 5, 5);
        bubble.SetActive(false);
        // Re-enabling the bubble puts its local position back at zero.
        bubble.SetActive(true);
        Assert.Equal(Vector3.zero, bubble.transform.localPosition);

        Assert.False(star, "the star's clip ends with Finish");

        Sound.PlayVoice(new AudioClip("hello"));
        Assert.True(Game.Logged("audio: play hello on Sound"));
    }
}
