/*
 * Xunit tests for the promo planet and services around it: a hold-to-open countdown with install
 * and Escape handling, an iPhone confirmation alert, analytics forwarding, demo-build trimming,
 * BEvents handler dispatch, and small library helpers. The Press, Logged and Counter helpers wrap
 * the simulated host's mouse, log and text state. Each test boots a scene through the game
 * helpers, drives it frame by frame, and checks objects or log lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Boat.Scripts;
using Assets.Boat.Scripts.Demo;
using Assets.Boat.Scripts.Localization;
using Assets.CommonB;
using Example;
using UnityEngine;
using Xunit;

namespace Tests;
public class ServiceTests
{
    const string Planet = "Gui/Menu/LevelSelect/OurAppPlanet";

    /// <summary>
    /// The mouse is moved onto the planet only on press, so a release happens wherever the pointer
    /// is. One frame step lets the component see the change.
    /// </summary>
    static void Press(bool down)
    {
        if (down) Host.mousePosition = Driver.ScreenPoint(Driver.Find(Planet));
        Host.MouseButton(down);
        Host.Step(Driver.Frame);
    }

    /// <summary>
    /// Every line must appear in the log; the missing line is the failure message.
    /// </summary>
    static void Logged(params string[] lines) => Assert.All(lines, l => Assert.True(Game.Logged(l), l));

    /// <summary>
    /// Returns "-" while the counter object is inactive, so a hidden counter is told apart from its
    /// text.
    /// </summary>
    static string Counter => Game.Active(Planet + "/Counter") ? Game.Get<TextMesh>(Planet + "/Counter").text : "-";

    [Fact]
    public void PromoPanelCountsDownOnHoldInstallsAndEscapeHidesItOnly()
    {
        Reenter.Menu();
        // The menu shows Russian text and sprites.
        Assert.Equal("Для\nродителей", Game.Get<TextMesh>(Planet + "/ToParents").text);
        Assert.Equal("ourapps_text_ru", Game.Get<SpriteRenderer>(Planet + "/Content/Panel/Content/text").sprite.name);
        Press(true);
        // The countdown starts at 3 and drops by one after about a second.
        Assert.Equal("3", Counter);
        Driver.Wait(1.1f);
        Assert.Equal("2", Counter);
        Press(false);
        // Released early: after 3 s the counter is gone and the panel stays closed.
        Driver.Wait(3);
        Assert.Equal("-", Counter);
        Assert.False(Game.Active(Planet + "/Content"));

        Press(true);
        Driver.Wait(2.1f);
        // Held past three seconds: 1 shows at 2.1 s, and after one more second the panel opens.
        Assert.Equal("1", Counter);
        Driver.Wait(1);
        Press(false);
        Assert.True(Game.Active(Planet + "/Content"));
        Driver.Call(Planet, "TryShowInstall");
        // Install logs the banner event, opens the market URL and logs the store event.
        Logged("LogEvent tobaner", "OpenURL: market://details?id=com.example.planet", "LogEvent toappstore");

        // The first Escape closes only the panel and logs backbaner. The second one leaves the
        // menu for the logo scene.
        Driver.Key("Escape");
        Driver.Wait(0.5f);
        Assert.False(Game.Active(Planet + "/Content"));
        Logged("LogEvent backbaner");
        Assert.True(Game.Active("Gui/Menu/LevelSelect"));
        Driver.Key("Escape");
        Driver.Wait(0.5f);
        Assert.Equal("scene_logo_2x", Application.loadedLevelName);

        // The bundle IDs come with the language: a panel saved without them still shows and installs.
        MenuTests.Boat(null, () => Scenes.Settings.Add("OurAppPlanet.androidBundleID="));
        Assert.True(Game.Active(Planet));
        Driver.Call(Planet, "TryShowInstall");
        Logged("OpenURL: market://details?id=com.example.planet");
    }

    [Fact]
    public void OnIPhoneInstallAsksFirstAndTheAlertAnswerOpensTheStoreOrTheCustomLink()
    {
        // The platform is set before boot, so the planet uses the iPhone store flow.
        MenuTests.Boat(null, () => Host.platform = RuntimePlatform.IPhonePlayer);
        Driver.Call(Planet, "TryShowInstall");
        Logged("Alert: Для родителей | Открыть страницу приложения в магазине? [Да] [Нет]");
        // No URL opens until the alert is answered.
        Assert.False(Game.Logged("OpenURL"));
        Driver.Call("AlertListener", "ButtonPressed", "Ok");
        Logged("OpenURL: http://itunes.apple.com/app/id000000000");

        var planet = Game.Get<OurAppPlanet>(Planet);
        planet.customLink = "https://example.com/planet";
        // Re-running Awake makes the component pick up the new custom link, which the next Ok then
        // opens.
        Game.Invoke(planet, "Awake");
        Driver.Call("AlertListener", "ButtonPressed", "Ok");
        Logged("OpenURL: https://example.com/planet");
    }

    [Fact]
    public void AnalyticImplForwardsEveryCallToFlurryOnceStartedAndNothingBefore()
    {
        Game.Start("catalog");
        Analytics.LogEvent("early");
        Game.Start("scene_logo");
        // Clearing here drops anything the earlier catalog-scene call produced, so the check below
        // holds only calls made after scene_logo started.
        Host.Log.Clear();
        Analytics.LogEvent("a");
        Analytics.LogEvent("b", "k:v");
        Analytics.LogTimedEvent("c");
        Analytics.EndTimedEvent("c");
        // Calls the underlying instance directly; its parameter array is logged space-joined after
        // the name.
        Analytics.analytics.EndTimedEvent("d", new[] { "k:v" });
        Assert.Equal(new[] { "Flurry: LogEvent a", "Flurry: LogEvent b k:v", "Flurry: LogTimedEvent c", "Flurry: EndTimedEvent c", "Flurry: EndTimedEvent d k:v" },
            Host.Log.Where(l => l.StartsWith("Flurry")));
    }

    [Fact]
    public void DemoBuildTrimsLevelsMnemonicsSoundsAndSwitchesTheGameToDemo()
    {
        // The demo flag is set before the boat scene builds its levels.
        Game.ToBoat(() => Scenes.Demo = true);
        var main = Game.Get<Main>("Main");
        // Both level groups keep only levels 1 and 3.
        Assert.Equal(new[] { "1 3", "1 3" }, main.levelLoader.levelGroups.Select(g => string.Join(" ", g.textAssets.Select(t => t.name))));
        Assert.Equal(2, main.levelGrid.pagesRoot.GetChild(0).childCount);
        Assert.True(main.playLastOpenedLevel && main.endGameMenu.isDemo);
        Assert.Equal(new[] { 1 }, main.showPayPanelAfterLevels);
        Assert.Equal(1, Game.Get<LevelController>("MainGame").antSpecies);
        Assert.All(Game.Get<CameraController>("MainGame").bgRoot.Cast<Transform>(), t => Assert.Equal("bg_demo(Clone)", t.name));
        // Ordinal sort orders by code point: digits, then Latin, then Cyrillic, with "10" before
        // "2".
        Func<string[], string> sorted = k => string.Join(" ", k.OrderBy(x => x, StringComparer.Ordinal));
        Assert.Equal("0 1 2 3 5 6 7 8 9 ant0 f0 f1 А Е Л М О С У", sorted(Game.Get<Mnemonics>("Mnemonics").Keys));
        Assert.Equal("1 10 2 3 7 8 9 f0 f1 А ЛЕС О", sorted(Game.Get<SoundLibrary>("SoundLibrary").Keys));
    }

    /// <summary>
    /// Bare component that only owns handlers.
    /// </summary>
    class Owner : MonoBehaviour { }

    [Fact]
    public void BEventsRunNewestFirstRemoveFalseHonourExclusiveAndDropDestroyedOwners()
    {
        Game.Start("catalog");
        var calls = new List<string>();
        // Creates an owner and registers a handler that records its name and returns keep.
        Func<string, bool, bool, Owner> add = (n, keep, exclusive) =>
        {
            var o = new GameObject(n).AddComponent<Owner>();
            BEvents.AddHandler(o, () => { calls.Add(n); return keep; }, exclusive);
            return o;
        };
        // Runs one frame and returns handler names in call order.
        Func<string> frame = () => { calls.Clear(); Host.Step(Driver.Frame); return string.Join("", calls); };
        add("a", true, false);
        add("b", false, false);
        var c = add("c", true, false);
        // Newest runs first. b returns false and is removed, so the next frame gives "ca".
        Assert.Equal("cba", frame());
        Assert.Equal("ca", frame());
        add("x", false, true);
        // Exclusive x runs alone. It returns false, so the following frame is back to "ca".
        Assert.Equal("x", frame());
        Assert.Equal("ca", frame());
        UnityEngine.Object.Destroy(c.gameObject);
        // Destroy takes effect at frame end, so one frame passes before c's handler is dropped.
        frame();
        Assert.Equal("a", frame());
    }

    [Fact]
    public void LibraryCallsHelperLevelUtilsMapsUnitLookupAndDemoLabels()
    {
        Game.Start("catalog");
        var mesh = Helper.CreateMesh(new Texture2D(128, 64));
        // For a 128×64 texture, vertex 2 lies at half the width and height.
        Assert.Equal(new Vector3(64, 32, 0), mesh.vertices[2]);
        // Two triangles share the 0–2 diagonal.
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, mesh.triangles);
        var parent = new GameObject("p");
        new GameObject("c").transform.parent = parent.transform;
        Helper.RemoveChildren(parent.transform);
        // Children are destroyed at frame end, so a step is needed before counting.
        Host.Step(Driver.Frame);
        Assert.Equal(0, parent.transform.childCount);
        var arr = new int[3];
        Helper.FillArray(arr, 7);
        // A null array is accepted without an exception.
        Helper.FillArray<int>(null, 7);
        Assert.Equal(new[] { 7, 7, 7 }, arr);

        // Expected: IsEval 3+2 is T and 5 is F; IsMiss 5-? is T and 5 is F; IsLetter A is T, while
        // 7 and AB are F.
        Assert.Equal("TFTFTFF", string.Concat(new[] { LevelUtils.IsEval("3+2"), LevelUtils.IsEval("5"), LevelUtils.IsMiss("5-?"),
            LevelUtils.IsMiss("5"), LevelUtils.IsLetter("A"), LevelUtils.IsLetter("7"), LevelUtils.IsLetter("AB") }.Select(b => b ? "T" : "F")));
        Assert.Equal(new[] { "a", " b" }, LevelUtils.SplitCaption("a, b"));
        // Split yields single characters, skipping the comma and space.
        Assert.Equal(new[] { "a", "b", "c" }, LevelUtils.Split("a, bc"));
        Assert.Empty(LevelUtils.Split(null));

        var mn = parent.AddComponent<Mnemonics>();
        // Both keys start null; then a gets parent and b is removed, leaving only a.
        mn["a"] = mn["b"] = null;
        mn["a"] = parent;
        mn.Remove("b");
        Assert.Equal(new[] { "a" }, mn.Keys);
        Assert.Same(parent, mn["a"]);
        var lib = parent.AddComponent<SoundLibrary>();
        // A key with no value, pushed into the private list, reads as null and logs that the
        // library was cleared.
        Game.Field<List<string>>(lib, "keys").Add("orphan");
        Assert.Null(lib["orphan"]);
        Logged("SoundLibrary cleared");
        lib["s"] = new SoundLibrary.Value();
        lib.Remove("s");
        Assert.Empty(lib.Keys);

        var demo = new GameObject("d").AddComponent<LocalizationDemo>();
        demo.toCatalog = new GameObject("cat").AddComponent<TextMeshSet>();
        demo.toMarket = new GameObject("mk").AddComponent<TextMeshSet>();
        demo.units = new UnityEngine.Object[] { new TextAsset("catalog=C1") { name = "t_ru" }, new TextAsset("catalog=C2\nbuy=B\ndownload=D") { name = "t_EN" } };
        demo.Execute("en");
        demo.Execute("de");
        // After "en", the unknown "de" still leaves the English texts; with isFree false the
        // market label uses buy (B).
        Assert.Equal("C2 B", demo.toCatalog.text + " " + demo.toMarket.text);
        demo.isFree = true;
        Host.RegisterResource("Texts/t_en", new TextAsset("catalog=R\ndownload=RD"));
        demo.ReplaceUnitsOnPaths(new[] { "Texts/t_ru", "Texts/t_en" });
        demo.Execute("EN");
        // Units are reloaded from resources: "EN" matches t_en, and isFree switches the market
        // label to download (RD).
        Assert.Equal("R RD", demo.toCatalog.text + " " + demo.toMarket.text);
        var market = demo.toMarket;
        demo.toMarket = null;
        Host.RegisterResource("Texts/t_ru", new TextAsset("catalog=C3"));
        demo.Execute("ru");
        // With toMarket null, "ru" updates only the catalog, and the old market label keeps RD.
        Assert.Equal("C3 RD", demo.toCatalog.text + " " + market.text);
    }
}
