/*
 * Covers the language switch and the key=value text lookup. Reenter launches the boat scene twice
 * against a temp prefs file, so the second launch lands on level select. The switcher test then
 * taps the language button. It checks that levels, mnemonics, sounds, end-game sprites, phrases,
 * volumes and labels come from the new language unit, and that the choice survives a relaunch. The
 * Lang test parses text assets directly and checks the placeholder that LocalizeB shows for an
 * absent key.
 */
using System.Linq;
using Assets.Boat.Scripts;
using Assets.Boat.Scripts.Localization;
using Assets.CommonB;
using Example;
using UnityEngine;
using Xunit;

namespace Tests;
static class Reenter
{
    // A second launch with the saved prefs skips training: the level select.
    public static string Menu(System.Action setup = null)
    {
        // The file is deleted first so that the first of the two launches starts with no saved
        // prefs.
        var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "boat_reenter.prefs");
        System.IO.File.Delete(file);
        for (var i = 0; i < 2; i++)
            Game.ToBoat(() => { setup?.Invoke(); Host.prefsFile = file; });
        Assert.True(Game.Active("Gui/Menu/LevelSelect"));
        // Returned so that a later launch can reuse the same saved prefs.
        return file;
    }
}

public class LocalizationTests
{
    [Fact]
    public void TappingLangSwitcherSwapsEveryLanguagePartIsSavedAndCycles()
    {
        var file = Reenter.Menu();
        var main = Game.Get<Main>("Main");
        var lc = Game.Get<LevelController>("MainGame");
        // Kept so that after the switch the test can check that this old grid page was destroyed.
        var page = main.levelGrid.pagesRoot.GetChild(0).gameObject;
        // Both volumes are zeroed so the assertion below shows that the switch sets them to 0.8
        // and 0.5.
        Game.Get<AudioSource>("MainGame").volume = Game.Get<AudioSource>("MainGame/Music").volume = 0;
        // units[1] is the unit that becomes active after one tap. Its prefabs are compared by
        // reference with what the scene then uses.
        var unit = (BoatLocalizationUnit)Game.Get<Assets.Boat.Scripts.LocalizationLanguage>("Gui/Localization/Language").units[1];

        Driver.Tap("Gui/Menu/LevelSelect/LangSwitcher");
        Assert.Equal("Training", main.lang.Get("training"));
        // Level captions in both groups change with the language, not only the UI text.
        Assert.Equal("A,O", main.levelLoader.levels[0][0].tasks[0].caption);
        Assert.Equal("1,2,3", main.levelLoader.levels[1][0].tasks[0].caption);
        Assert.Same(unit.transform.FindChild("LevelLoaderPrefab").GetComponent<LevelLoader>().trainingTextAsset, main.levelLoader.trainingTextAsset);
        var mn = Game.Get<Mnemonics>("Mnemonics");
        // The new alphabet's mnemonics are present and the Cyrillic У is gone; the sound library
        // is checked the same way.
        Assert.True(mn["E"] && !mn["У"]);
        var sounds = Game.Get<SoundLibrary>("SoundLibrary");
        Assert.True(sounds["A"] != null && sounds["КОТ"] == null);
        Assert.Equal("win0_en win1_en win2_en", string.Join(" ", main.endGameMenu.winMessages.Select(m => m.GetComponent<SpriteRenderer>().sprite.name)));
        // Exactly three messages, so the old language's messages were replaced rather than added
        // to.
        Assert.Equal(3, Driver.Find("Gui/Menu/EndGame/Messages").transform.childCount);
        Assert.Equal("wrong0_en task_en", lc.wrongSounds.clips[0].name + " " + lc.soundOnPlayVoice.name);
        Assert.Equal((0.8f, 0.5f), (Game.Get<AudioSource>("MainGame").volume, Game.Get<AudioSource>("MainGame/Music").volume));
        Assert.Same(unit.transform.FindChild("PhrasesPrefab").GetComponent<VoicePhrases>().phrases, Game.Get<VoicePhrases>("Phrases").phrases);
        Assert.Equal("Training", Game.Get<TextMesh>("Gui/Menu/LevelSelect/Training/Label").text);
        Assert.Equal("c1_en flag_en", Game.Get<SpriteRenderer>("Gui/Menu/LevelSelect/Picture").sprite.name + " " + Game.Get<SpriteRenderer>("Gui/Menu/LevelSelect/LangSwitcher").sprite.name);
        Assert.False(page);
        // The grid is rebuilt with two pages for the new levels.
        Assert.Equal(2, main.levelGrid.pagesRoot.childCount);

        // A relaunch with the same prefs still shows English, so the choice was saved. One more
        // tap cycles back to Russian.
        Game.ToBoat(() => Host.prefsFile = file);
        Assert.Equal("Training", Game.Get<TextMesh>("Gui/Menu/LevelSelect/Training/Label").text);
        Driver.Tap("Gui/Menu/LevelSelect/LangSwitcher");
        Assert.Equal("Обучение", Game.Get<TextMesh>("Gui/Menu/LevelSelect/Training/Label").text);
        Assert.True(Game.Get<Mnemonics>("Mnemonics")["У"]);
    }

    [Fact]
    public void LangParsesLinesReparsesASwappedAssetAndLocalizeBShowsMissingKeys()
    {
        Game.Start("catalog");
        var go = new GameObject("L");
        var lang = go.AddComponent<Lang>();
        // Each line splits at its first '=' with key and value trimmed. A line without '=' maps to
        // itself, the first of two equal keys wins, and a literal \n in a value becomes a newline.
        // Unknown keys come back as %key%.
        lang.textAsset = new TextAsset("Play\n k = a=b \nk=second\nm=x\\ny");
        Assert.Equal(new[] { "Play", "a=b", "x\ny", "%none%" }, new[] { "Play", "k", "m", "none" }.Select(lang.Get));
        // The next Get reparses the newly assigned asset, so m from the old asset reads as %m%.
        lang.textAsset = new TextAsset("k=new");
        Assert.Equal("new %m%", lang.Get("k") + " " + lang.Get("m"));

        // The object stays inactive while the components are added, so the text is applied on
        // activation, after lang and key are set.
        go.SetActive(false);
        var set = go.AddComponent<TextMeshSet>();
        set.textmeshes = new[] { go.AddComponent<TextMesh>() };
        var loc = go.AddComponent<LocalizeB>();
        loc.lang = lang;
        loc.key = "gone";
        go.SetActive(true);
        Assert.Equal("%gone%", set.textmeshes[0].text);
    }
}
