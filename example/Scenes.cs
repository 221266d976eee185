/*
 * Builds each scene in code when Host loads it. Register maps scene names to builder actions, and
 * Saved wraps every builder so that --set values are written into the matching components straight
 * after the build. BuildBoat does most of the work: it first makes one localization unit per
 * language from the text files under DataDir, then builds the cameras, game world, boat, GUI,
 * menus and localization wiring, and finally the DemoSettings that MakeDemo uses. Two static
 * fields carry state between these steps: symbolPrefabs, which BuildBoat clears and BoatUnit
 * fills, and Art.anchorCamera, which BuildBoat sets before anchoring any GUI element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.AlertView;
using Assets.Boat.Scripts;
using Assets.Boat.Scripts.Demo;
using Assets.Boat.Scripts.Localization;
using Assets.Boat.Scripts.UI;
using Assets.Common.OurApps.Planet.Scripts;
using Assets.CommonB;
using Assets.CommonB.UI;
using UnityEngine;
using static Example.Art;
using EdgeHor = Assets.CommonB.UI.Anchor.EdgeHor;
using EdgeVert = Assets.CommonB.UI.Anchor.EdgeVert;

namespace Example
{
    /// <summary>
    /// The scenes that the Unity editor would have saved, built from the src/ scripts with blank
    /// placeholder art, and the level and text files shipped in src/Assets/Boat/Data.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Every per-language array below (units, flags, switcher languages) is built by walking
        /// this list, so index i means the same language in all of them. "ru" also supplies the
        /// default texts.
        /// </summary>
        public static readonly string[] Languages = { "ru", "en" };

        /// <summary>
        /// The GUI lives far above the game world, so the two cameras' raycasts never meet.
        /// </summary>
        public const float GuiY = 10000;

        /// <summary>
        /// Inspector values given with --set TYPE.FIELD=VALUE.
        /// </summary>
        public static readonly List<string> Settings = new List<string>();

        /// <summary>
        /// With --demo, scene_boat is the demo build (see MakeDemo).
        /// </summary>
        public static bool Demo;

        /// <summary>
        /// Each registered action runs when Host loads that scene name, so a reload builds a fresh
        /// copy of the scene.
        /// </summary>
        public static void Register()
        {
            Host.RegisterScene("scene_start", Saved(BuildStart));
            // SceneSelector asks for the _2x variant on screens at most 768 high; it is built as the plain scene.
            foreach (var variant in new[] { "", "_2x" })
            {
                // Both variants use the same builder, so the _2x scene is identical to the plain
                // one.
                Host.RegisterScene("scene_logo" + variant, Saved(BuildLogo));
                // The demo trimming runs after Saved has applied the --set values, so it sees
                // them.
                Host.RegisterScene("scene_boat" + variant, () => { Saved(BuildBoat)(); if (Demo) MakeDemo(); });
            }
            // An empty scene that Program loads first, so the game is entered from it.
            Host.RegisterScene("catalog", () => { });
        }

        /// <summary>
        /// The scene as it was saved: built, then the Settings set on every TYPE component in it, before it wakes.
        /// </summary>
        static Action Saved(Action build)
        {
            // Settings are applied in the order they were given, so a later setting for the same
            // field overwrites an earlier one.
            return () =>
            {
                build();
                foreach (var setting in Settings)
                {
                    // Parses TYPE.FIELD=VALUE. The dot search runs backwards from the '=', so dots
                    // inside the value are ignored. For example, LevelController.antSpecies=3
                    // gives type LevelController, field antSpecies and value 3.
                    var eq = setting.IndexOf('=');
                    var dot = setting.LastIndexOf('.', eq);
                    var type = setting.Substring(0, dot);
                    var name = setting.Substring(dot + 1, eq - dot - 1);
                    // TYPE is compared only with the short class name, without its namespace, and
                    // components on inactive objects are included. If TYPE matches no component,
                    // the setting has no effect.
                    var components = Host.Roots().SelectMany(r => r.GetComponentsInChildren<Component>(true)).Where(c => c.GetType().Name == type);
                    foreach (var component in components)
                    {
                        // Only public fields are found. A misspelt field name throws as soon as at
                        // least one component of the type exists.
                        var field = component.GetType().GetField(name) ?? throw new ArgumentException("no public field " + setting.Substring(0, eq));
                        var value = setting.Substring(eq + 1);
                        // Enums are parsed by member name. Any other type goes through
                        // Convert.ChangeType with the invariant culture, so 1.5 works for a float
                        // field.
                        field.SetValue(component, field.FieldType.IsEnum
                            ? Enum.Parse(field.FieldType, value)
                            : Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
                    }
                }
            };
        }

        /// <summary>
        /// The demo build as the editor makes it: only the [ExecuteInEditMode] scripts have woken when
        /// DemoSettings.Execute trims the scene. Each language's unit, which LocalizationLanguage swaps in
        /// when the game starts, is the demo's too: trimmed by the same tool.
        /// </summary>
        static void MakeDemo()
        {
            // Each language unit is trimmed first, by a temporary copy of DemoSettings pointed at
            // that unit's four prefabs. The original then trims the scene's own objects. The child
            // names looked up here must match the ones given in BoatUnit.
            Host.EditMode(() =>
            {
                var demo = Driver.Find("DemoSettings").GetComponent<DemoSettings>();
                foreach (var unit in Driver.Find("Gui/Localization/Language").GetComponent<Assets.Boat.Scripts.LocalizationLanguage>().units)
                {
                    var t = ((Component)unit).transform;
                    // A copy is used so that the scene's own DemoSettings keeps its references for
                    // the final Execute.
                    var copy = (DemoSettings)UnityEngine.Object.Instantiate(demo);
                    copy.levelLoader = t.FindChild("LevelLoaderPrefab").GetComponent<LevelLoader>();
                    copy.mnemonics = t.FindChild("MnemonicsPrefab").GetComponent<Mnemonics>();
                    copy.soundLibrary = t.FindChild("SoundLibraryPrefab").GetComponent<SoundLibrary>();
                    copy.voicePhrases = t.FindChild("PhrasesPrefab").GetComponent<VoicePhrases>();
                    copy.Execute();
                    // Destroyed at once, so the copy is gone before the next unit is handled and
                    // cannot be found later.
                    UnityEngine.Object.DestroyImmediate(copy.gameObject);
                }
                demo.Execute();
            });
        }

        /// <summary>
        /// Once found, the data folder is kept and reused.
        /// </summary>
        static string dataDir;

        public static string DataDir
        {
            get
            {
                if (dataDir == null)
                {
                    // Walks up from the program's base directory until it reaches a folder that
                    // contains src/Assets/Boat/Data, so the program can run from an output folder
                    // anywhere beneath that folder.
                    var dir = new DirectoryInfo(AppContext.BaseDirectory);
                    while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "src/Assets/Boat/Data")))
                    {
                        dir = dir.Parent;
                    }
                    dataDir = Path.Combine(dir.FullName, "src/Assets/Boat/Data");
                }
                return dataDir;
            }
        }

        static TextAsset Asset(string relative)
        {
            var path = Path.Combine(DataDir, relative);
            // The asset is named after the file without its extension; for example,
            // ru/training.txt becomes "training".
            return new TextAsset(File.ReadAllText(path)) { name = Path.GetFileNameWithoutExtension(relative) };
        }

        static TextAsset[] Levels(string folder)
        {
            // Every .txt file in the folder is a level except training.txt and lang.txt, which are
            // loaded separately. The ordinal sort sets the level order by file name, so
            // level10.txt comes before level2.txt.
            return Directory.GetFiles(Path.Combine(DataDir, folder), "*.txt")
                .Select(Path.GetFileName)
                .Where(f => f != "training.txt" && f != "lang.txt")
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Asset(folder + "/" + f))
                .ToArray();
        }

        static TextAsset LangText(string lang)
        {
            var asset = Asset(lang + "/lang.txt");
            // Renamed per language, because otherwise every language's file would be called
            // "lang".
            asset.name = "lang_" + lang;
            return asset;
        }

        static Camera MakeCamera(string name, float y, float depth, bool main)
        {
            // A z of -10 places the camera in front of everything built at z 0 or beyond, since
            // the camera looks along +z.
            var go = Go(name, (Transform)null, 0, y, -10);
            var cam = go.AddComponent<Camera>();
            cam.orthographic = true;
            cam.depth = depth;
            if (main)
            {
                // MainCamera is the tag that Unity's Camera.main looks for. In the boat scene only
                // the game camera gets it.
                go.tag = "MainCamera";
            }
            go.AddComponent<FlexibleCamera>();
            go.AddComponent<GuiHandle>();
            return cam;
        }

        static T Unit<T>(string name) where T : Component
        {
            // Each per-language or reusable piece is a Host prefab object carrying one component
            // of type T.
            return Host.CreatePrefab(name).AddComponent<T>();
        }

        static void BuildStart()
        {
            // The start scene holds nothing but the selector, which moves on to scene_logo or its
            // _2x variant.
            Go("SceneSelector").AddComponent<Assets.Main.Scripts.SceneSelector>().firstSceneName = "scene_logo";
        }

        static void BuildLogo()
        {
            // The logo scene's only camera; Logo also uses it through its FlexibleCamera.
            var cam = MakeCamera("Camera", 0, 0, true);
            Go("Analytics").AddComponent<AnalyticImpl>();

            var loaderGo = Go("SceneLoader");
            var sceneLoader = loaderGo.AddComponent<SceneLoader>();
            sceneLoader.lang = loaderGo.AddComponent<Lang>();
            // Starts with the Russian texts. The loader's localization supplies each language's
            // lang file.
            sceneLoader.lang.textAsset = LangText("ru");
            var loading = Pic(Go("Loading", loaderGo, 0, -300), "loading", 200, 40);
            var downloading = Pic(Go("Downloading", loaderGo, 0, -340), "downloading", 200, 40);
            var cancel = Pic(Go("Cancel", loaderGo, 0, -380), "cancel", 200, 40);

            var logoGo = Go("Logo");
            var logo = logoGo.AddComponent<Logo>();
            var caption = Pic(Go("Caption", logoGo, 0, 200), "caption", 600, 150);
            logo.btnPlay = Button("Play", logoGo, 0, -100);
            logo.progressView = Go("Progress", logoGo, -512, -250);
            logo.progressSpriteRenderer = Pic(Go("Bar", logo.progressView), "progress", 1, 1);
            logo.flexibleCamera = cam.GetComponent<FlexibleCamera>();
            // A collider covering the full 1024 by 768 view at z -5, nearer the camera than the
            // other logo objects at z 0.
            logo.touchWall = Go("TouchWall", logoGo, 0, 0, -5);
            Box(logo.touchWall, 1024, 768);

            var proxyGo = Go("Localization");
            var proxy = proxyGo.AddComponent<LocalizationProxy>();
            // Each localization object is given the scene's renderers plus a list of per-language
            // units, and the units hold the sprites and texts meant for those renderers.
            var captionLoc = Go("Caption", proxyGo).AddComponent<Assets.Main.Scripts.LocalizationLanguage>();
            captionLoc.caption = caption;
            var loaderLoc = Go("Loader", proxyGo).AddComponent<LocalizationSceneLoader>();
            loaderLoc.sceneLoader = sceneLoader;
            loaderLoc.srLoading = loading;
            loaderLoc.srDownloading = downloading;
            loaderLoc.srCancel = cancel;
            var captions = new List<UnityEngine.Object>();
            var loaders = new List<UnityEngine.Object>();
            // Units are added in Languages order, so unit i belongs to langs[i].
            foreach (var lang in Languages)
            {
                var c = Unit<Assets.Main.Scripts.LocalizationLogoUnit>("logo_" + lang);
                c.captionDragonfly = Blank("caption_" + lang, 600, 150);
                captions.Add(c);
                var l = Unit<LocalizationSceneLoaderUnit>("loader_" + lang);
                l.spriteLoading = Blank("loading_" + lang, 200, 40);
                l.spriteDownloading = Blank("downloading_" + lang, 200, 40);
                l.spriteCancel = Blank("cancel_" + lang, 200, 40);
                l.lang = LangText(lang);
                loaders.Add(l);
            }
            captionLoc.units = captions.ToArray();
            loaderLoc.units = loaders.ToArray();

            // A root object near the top right of the 1024 by 768 layout, with an 80 by 80
            // collider to tap.
            var switcherGo = Go("LangSwitcher", (Transform)null, 450, 320);
            var switcher = switcherGo.AddComponent<LangSwitcher>();
            Box(switcherGo, 80, 80);
            switcher.langs = Languages;
            // The flags line up by index with langs.
            switcher.sprites = Languages.Select(l => Blank("flag_" + l, 80, 80)).ToArray();
            switcher.localization = proxy;
            switcher.applyOnAwake = true;
        }

        /// <summary>
        /// The symbols and caption parts of the levels that a loader decodes.
        /// </summary>
        static void Scan(LevelLoader loader, ISet<string> symbols, ISet<string> parts)
        {
            // Covers every level in every group plus the training level, read from the loader just
            // after BoatUnit gave it its text assets.
            var levels = loader.levels.SelectMany(group => group).Concat(new[] { loader.trainingLevel });
            foreach (var task in levels.SelectMany(level => level.tasks))
            {
                // A null caption counts as empty. A part that starts with f and is longer than one
                // character, such as f0, is kept whole as one symbol. Any other part is broken up
                // by LevelUtils.Split.
                foreach (var part in LevelUtils.SplitCaption(task.caption ?? ""))
                {
                    parts.Add(part);
                    if (part.Length > 1 && part.StartsWith("f"))
                    {
                        symbols.Add(part);
                    }
                    else
                    {
                        symbols.UnionWith(LevelUtils.Split(part));
                    }
                }
                // Excess symbols are collected too, so they also get mnemonic prefabs.
                symbols.UnionWith(LevelUtils.Split(task.excess));
            }
        }

        /// <summary>
        /// Shared by both language units of one build, so a symbol that appears in several
        /// languages, or in the shared digit levels, gets a single prefab. BuildBoat clears it at
        /// the start of each build.
        /// </summary>
        static readonly Dictionary<string, GameObject> symbolPrefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// A mnemonic: the HUD symbol with view and contour, the floating game symbol with its
        /// collider, and its voice.
        /// </summary>
        static GameObject SymbolPrefab(string symbol)
        {
            GameObject prefab;
            // The truth test rebuilds any entry whose prefab has been destroyed.
            if (symbolPrefabs.TryGetValue(symbol, out prefab) && prefab)
            {
                return prefab;
            }
            prefab = Host.CreatePrefab("sym_" + symbol);
            var collected = prefab.AddComponent<CollectedSymbol>();
            // The HUD symbol is a separate prefab, reachable only through guiCollectSymbol.
            var gui = Host.CreatePrefab("gui_" + symbol);
            var guiSymbol = gui.AddComponent<GuiCollectSymbol>();
            guiSymbol.width = 80;
            guiSymbol.view = Go("view", gui);
            Pic(guiSymbol.view, "hud_" + symbol, 80, 80);
            guiSymbol.contour = Go("contour", gui);
            Pic(guiSymbol.contour, "hud_contour_" + symbol, 80, 80);
            collected.guiCollectSymbol = guiSymbol;
            collected.gamePrefab = Host.CreatePrefab("game_" + symbol);
            // A 100 by 100 picture with a trigger box of the same size.
            Pic(collected.gamePrefab, "game_" + symbol, 100, 100);
            Box(collected.gamePrefab, 100, 100);
            collected.voices = new[] { Clip("voice_" + symbol) };
            symbolPrefabs[symbol] = prefab;
            return prefab;
        }

        static GameObject AntPrefab(int species)
        {
            var prefab = Host.CreatePrefab("ant" + species);
            var ant = prefab.AddComponent<Ant>();
            Pic(prefab, "ant" + species, 100, 100);
            Box(prefab, 100, 100);
            ant.voices = new[] { Clip("thanks" + species) };
            ant.sinking = Go("sinking", prefab);
            ant.rescued = Go("rescued", prefab);
            // Sinking starts visible and rescued starts hidden.
            ant.rescued.SetActive(false);
            return prefab;
        }

        /// <summary>
        /// One language's unit: the seven prefabs that LocalizationLanguage swaps in.
        /// </summary>
        static BoatLocalizationUnit BoatUnit(string lang, TextAsset[] digits)
        {
            // MakeDemo looks up the child names given here (LevelLoaderPrefab, MnemonicsPrefab,
            // SoundLibraryPrefab, PhrasesPrefab), so renaming any of them breaks the demo build.
            var unit = Unit<BoatLocalizationUnit>("boat_" + lang);
            unit.c1 = Blank("c1_" + lang, 300, 200);
            var root = unit.gameObject;

            var letters = Levels(lang);
            var training = Asset(lang + "/training.txt");
            // Shaped like the scene's loader; LocalizationLanguage takes group 0 and training from it.
            var loader = Go("LevelLoaderPrefab", root).AddComponent<LevelLoader>();
            // Group 0 holds this language's letter levels. Group 1 holds the digit levels, whose
            // array is shared by all languages.
            loader.levelGroups = new[] { new LevelGroupList { textAssets = letters }, new LevelGroupList { textAssets = digits } };
            loader.trainingTextAsset = training;

            // Ordinal sorted sets drop duplicates and fix the order, so the sounds, mnemonics and
            // the phrase below come out the same on every run.
            var symbols = new SortedSet<string>(StringComparer.Ordinal);
            var parts = new SortedSet<string>(StringComparer.Ordinal);
            Scan(loader, symbols, parts);

            var sounds = Go("SoundLibraryPrefab", root).AddComponent<SoundLibrary>();
            foreach (var part in parts)
            {
                var value = new SoundLibrary.Value();
                // One clip per caption part, named word_ followed by the part.
                value.audioClips.Add(Clip("word_" + part));
                sounds[part] = value;
            }
            var mnemonics = Go("MnemonicsPrefab", root).AddComponent<Mnemonics>();
            foreach (var symbol in symbols)
            {
                mnemonics[symbol] = SymbolPrefab(symbol);
            }
            // Two ant species, keyed ant0 and ant1. BuildBoat sets LevelController.antSpecies to
            // the same count.
            for (var i = 0; i < 2; i++)
            {
                mnemonics["ant" + i] = AntPrefab(i);
            }

            var messages = Go("MessagesPrefab", root);
            // Three localized win pictures per language.
            for (var i = 0; i < 3; i++)
            {
                Pic(Go("win" + i, messages), "win" + i + "_" + lang, 400, 100);
            }

            var mainGameGo = Go("MainGamePrefab", root);
            var controller = mainGameGo.AddComponent<LevelController>();
            var wrong = mainGameGo.AddComponent<SoundSet>();
            wrong.clips = new[] { Clip("wrong0_" + lang), Clip("wrong1_" + lang) };
            controller.wrongSounds = wrong;
            controller.soundOnPlayVoice = Clip("task_" + lang);
            // The main game's own voice source at 0.8, separate from the child Music source at 0.5
            // that MainGame receives as its music source.
            mainGameGo.AddComponent<AudioSource>().volume = 0.8f;
            var music = Go("Music", mainGameGo).AddComponent<AudioSource>();
            music.volume = 0.5f;
            mainGameGo.AddComponent<MainGame>().musicAudioSource = music;

            var phrases = Go("PhrasesPrefab", root).AddComponent<VoicePhrases>();
            // A single phrase made of the first two caption parts in ordinal order, joined by a
            // space. If there are fewer parts, the phrase has fewer words.
            phrases.phrases = new[] { new VoicePhrases.Phrase { values = new[] { string.Join(" ", parts.Take(2)) } } };

            Go("LangPrefab", root).AddComponent<Lang>().textAsset = LangText(lang);
            return unit;
        }

        static BoatPart Part(string name, BoatPart.BoatPartType type, float speed, float mobility)
        {
            var part = Unit<BoatPart>(name);
            part.boatPartType = type;
            part.speed = speed;
            part.mobility = mobility;
            part.menuTexture = Blank("menu_" + name, 150, 100);
            part.menuGlowTexture = Blank("glow_" + name, 150, 100);
            part.prefab = Host.CreatePrefab("model_" + name);
            Pic(part.prefab, "model_" + name, 200, 100);
            // One install clip per part type, for example install_Base, shared by all parts of
            // that type.
            part.onInstallSound = Clip("install_" + type);
            return part;
        }

        static GameObject Background(string name)
        {
            var tile = Host.CreatePrefab(name);
            // A 2048 by 768 tile, twice as wide as the 1024-wide layout.
            Pic(tile, name, 2048, 768);
            return tile;
        }

        static void BuildBoat()
        {
            // Drops prefabs cached by an earlier load, so this build makes its own.
            symbolPrefabs.Clear();
            // Loaded once and passed to every unit, so all languages share the same digit assets.
            var digits = Levels("digits");
            // The units are built before the scene objects; the Localization object further down
            // receives them.
            var units = Languages.Select(l => BoatUnit(l, digits)).ToArray();

            var gameCamera = MakeCamera("GameCamera", 0, 0, true);
            // Placed at GuiY with a higher depth than the game camera. That depth is also why
            // Driver.ScreenPoint tries this camera first.
            var guiCamera = MakeCamera("GuiCamera", GuiY, 1, false);
            var gameFlexible = gameCamera.GetComponent<FlexibleCamera>();
            var guiFlexible = guiCamera.GetComponent<FlexibleCamera>();
            // Set before any Anchored call in this method, so every anchor built below follows the
            // GUI camera.
            anchorCamera = guiFlexible;

            Go("Analytics").AddComponent<AnalyticImpl>();
            var sound = Go("Sound");
            sound.AddComponent<AudioSource>();
            sound.AddComponent<Sound>();
            var mnemonics = Go("Mnemonics").AddComponent<Mnemonics>();
            var soundLibrary = Go("SoundLibrary").AddComponent<SoundLibrary>();
            var phrasesGo = Go("Phrases");
            // Empty in the scene itself; the language object is handed this object as _phrases.
            phrasesGo.AddComponent<VoicePhrases>().phrases = new VoicePhrases.Phrase[0];

            // Game world.
            var mainGameGo = Go("MainGame");
            var mainGame = mainGameGo.AddComponent<MainGame>();
            var controller = mainGameGo.AddComponent<LevelController>();
            var cameraController = mainGameGo.AddComponent<CameraController>();
            mainGameGo.AddComponent<AudioSource>();
            mainGame.musicAudioSource = Go("Music", mainGameGo).AddComponent<AudioSource>();
            // The music does not start by itself; MainGame's music clips are played through this
            // source.
            mainGame.musicAudioSource.playOnAwake = false;
            mainGame.soundOnPlaySound = Clip("play");
            mainGame.soundOnFinish = Clip("finish");
            mainGame.musicConstructBackground = Clip("music_construct");
            mainGame.musicPlayBackground = Clip("music_play");
            var field = Go("Field", mainGameGo);
            mainGame.fieldRoot = field.transform;
            mainGame.levelRoot = Go("Level", mainGameGo).transform;
            // A z of 10 keeps the background behind the boat at z 0 and the decorations at z 5.
            cameraController.bgRoot = Go("Background", field, 0, 0, 10).transform;
            var bg2 = Background("bg2");
            // bg2 exists only as a resource under the third path. Its slot in bgPrefabs is null,
            // while bg0 and bg1 have both a prefab and a path.
            Host.RegisterResource("Backgrounds/bg2", bg2);
            cameraController.bgPrefabs = new[] { Background("bg0"), Background("bg1"), null };
            cameraController.paths = new[] { "Backgrounds/bg0", "Backgrounds/bg1", "Backgrounds/bg2" };
            BuildDecorations(field);

            var boatGo = Go("Boat", field);
            boatGo.tag = "Player";
            var body = boatGo.AddComponent<Rigidbody>();
            body.drag = 0.5f;
            // Unlike the other Box colliders, this one is solid, so the boat collides with the
            // water edges.
            Box(boatGo, 200, 120).isTrigger = false;
            var boat = boatGo.AddComponent<Assets.Boat.Scripts.Boat>();
            boat.tBase = Go("Base", boatGo).transform;
            boat.tMast = Go("Mast", boatGo, 0, 60).transform;
            boat.tSail = Go("Sail", boatGo, 0, 90).transform;
            boat.seatsTransform = Go("Seats", boatGo, 0, 40).transform;
            boat.gameCamera = gameFlexible;
            var pointOfView = Go("PointOfView", boatGo);
            var hull = Go("Body", boatGo);
            Pic(hull, "boat_body", 200, 100);
            // SinOnSpeed is given the boat's rigidbody, a splash particle system behind and below
            // the hull, and a shadow under it.
            var sin = hull.AddComponent<SinOnSpeed>();
            sin.refObject = body;
            sin.pSystem = Go("Splash", boatGo, -100, -40).AddComponent<ParticleSystem>();
            sin.pSystem.emissionRate = 10;
            sin.shadow = Go("Shadow", boatGo, 0, -60);
            Pic(sin.shadow, "boat_shadow", 200, 30);
            cameraController.target = pointOfView.transform;
            // Boat slides its point of view (gameCamera.width - 300) ahead in its own space; at half
            // size the boat stays in the left part of the view, and what passes it leaves the view behind it.
            // Set once its children are built, so that they and the parts fitted later are at half size too.
            boatGo.transform.localScale = new Vector3(0.5f, 0.5f, 1);

            // The water's top and bottom edges: solid, at the edges of the fixed view, following the camera in x.
            foreach (var side in new[] { 1, -1 })
            {
                // With side 1, WaterTop sits at y 434, which is 384 + 50: half the 768-high view
                // plus half the 100-high box, so its inner face lies on the view's top edge. Local
                // z 10 under the camera at z -10 puts both edges at world z 0, the boat's plane.
                Box(Go(side > 0 ? "WaterTop" : "WaterBottom", gameCamera.gameObject, 0, side * (384 + 50), 10), 8192, 100).isTrigger = false;
            }

            var ship = Go("Ship").AddComponent<ShipController>();
            ship.boat = boat;
            ship.soundOnStop = Clip("stop");

            // GUI.
            var gui = Go("Gui", (Transform)null, 0, GuiY);
            var game = Go("Game", gui);
            mainGame.guiRoot = game;
            var hud = Go("Hud", game);
            mainGame.gameHud = hud;
            // Pause and Resume share the top-right slot, 60 in from both edges. Restart sits 100
            // further to the left, and Back mirrors Pause at the top left.
            mainGame.btnPause = Anchored(Button("Pause", hud, 0, 0, 80, 80).transform, EdgeHor.Right, EdgeVert.Top, -60, -60).gameObject;
            mainGame.btnResume = Anchored(Button("Resume", hud, 0, 0, 80, 80).transform, EdgeHor.Right, EdgeVert.Top, -60, -60).gameObject;
            Anchored(Button("Restart", hud, 0, 0, 80, 80).transform, EdgeHor.Right, EdgeVert.Top, -160, -60);
            Anchored(Button("Back", hud, 0, 0, 80, 80).transform, EdgeHor.Left, EdgeVert.Top, 60, -60);
            controller.hudRow = Go("Symbols", hud, 0, 300).transform;
            var swipes = Go("Swipes", hud, -400, 300);
            var swipeLabel = swipes.AddComponent<LabelWithShadow>();
            swipeLabel.labelTop = Text("Top", swipes, "");
            // The shadow copy is offset 2 right and 2 down from the top text.
            swipeLabel.labelShadow = Text("Shadow", swipes, "", 2, -2);
            ship.labelSwipeCount = swipeLabel;
            controller.barrierPrefabs = new[] { BarrierPrefab() };
            // Matches the two ant prefabs that each language unit defines.
            controller.antSpecies = 2;

            // The constructor is built first because Training needs a reference to it.
            var constructor = BuildConstructor(game, guiCamera, guiFlexible);
            BuildTraining(game, constructor, mainGame, ship, controller, guiCamera, gameCamera, gameFlexible);

            // Menus.
            var menu = Go("Menu", gui);
            menu.AddComponent<DefinedCameraSize>().flexibleCamera = guiFlexible;
            var levelSelectGo = Go("LevelSelect", menu);
            var levelSelect = levelSelectGo.AddComponent<LevelSelect>();
            var c1 = Pic(Go("Picture", levelSelectGo, 0, 150), "c1", 300, 200);
            Button("Play", levelSelectGo, 0, -50);
            var trainingButton = Button("Training", levelSelectGo, 0, -150);
            var trainingLabel = Label("Label", trainingButton);
            // The Training label's text comes from the key "training" in main.lang, which is
            // assigned further down once Main exists.
            var localize = trainingLabel.gameObject.AddComponent<LocalizeB>();
            localize.key = "training";
            var exitButton = Button("Exit", levelSelectGo, 0, -250);
            var catalogLabel = Label("Label", exitButton);

            var gridGo = Go("LevelGrid", menu);
            var grid = gridGo.AddComponent<LevelGrid>();
            // The grid's 1024 by 600 box is centred one unit further from the camera than the
            // grid's other objects.
            Box(gridGo, 1024, 600).center = new Vector3(0, 0, 1);
            grid.pagesRoot = Go("Pages", gridGo).transform;
            grid.buttonPrefab = LevelButtonPrefab();
            Button("Back", gridGo, -420, -320, 100, 80);

            // The end menu at z -2 and the pay panel at z -3 sit nearer the GUI camera than the
            // level select at z 0.
            var endGo = Go("EndGame", menu, 0, 0, -2);
            var endGame = endGo.AddComponent<EndGameMenu>();
            endGame.label = Label("Label", endGo, 0, 200);
            endGame.nextButton = Button("Next", endGo, 200, -200);
            endGame.marketButton = Button("Market", endGo, 0, -300);
            var marketLabel = Label("Label", endGame.marketButton);
            Button("Restart", endGo, 0, -200);
            Button("Menu", endGo, -200, -200);
            var messages = Go("Messages", endGo);
            // Starts empty. The Messages object under the end menu is handed to the language
            // object as _messages.
            endGame.winMessages = new GameObject[0];

            var payGo = Go("PayPanel", menu, 0, 0, -3);
            var payPanel = payGo.AddComponent<PayPanel>();
            Pic(payGo, "pay_panel", 600, 400);
            Button("Buy", payGo, 0, -100);
            Button("Close", payGo, 250, 150, 60, 60);
            // Hidden until something shows it.
            payGo.SetActive(false);

            var ourApps = BuildPlanet(levelSelectGo);
            var planet = ourApps.ourAppPlanet.gameObject;
            // The scaler is added with its camera, then read back so its iPhone anchor options can
            // be set.
            guiCamera.gameObject.AddComponent<RatioFlexibleCameraScaler>().flexibleCamera = guiFlexible;
            var scaler = guiCamera.GetComponent<RatioFlexibleCameraScaler>();
            scaler.customAnchorOnIPhone = true;
            // The Anchor that Anchored put on the planet button in BuildPlanet.
            scaler.buttonAnchor = planet.GetComponent<Anchor>();

            // Main and localization.
            var mainGo = Go("Main");
            var main = mainGo.AddComponent<Main>();
            main.lang = mainGo.AddComponent<Lang>();
            // Main starts with the Russian texts and levels, matching the first entry of
            // Languages.
            main.lang.textAsset = LangText("ru");
            main.levelLoader = mainGo.AddComponent<LevelLoader>();
            main.levelLoader.levelGroups = new[]
            {
                new LevelGroupList { textAssets = Levels("ru") },
                new LevelGroupList { textAssets = digits }
            };
            main.levelLoader.trainingTextAsset = Asset("ru/training.txt");
            main.levelGrid = grid;
            main.mainGame = mainGame;
            main.endGameMenu = endGame;
            main.levelSelect = levelSelect;
            main.payPanel = payPanel;
            // The pay panel comes up after level 5; DemoSettings carries 1 instead.
            main.showPayPanelAfterLevels = new[] { 5 };
            main.marketAppId = "com.example.boat";
            main.marketType = AppMarket.MarketType.GooglePlay;
            // Wired here because Main's Lang only exists from this point.
            localize.lang = main.lang;

            var proxyGo = Go("Localization", gui);
            var proxy = proxyGo.AddComponent<LocalizationProxy>();
            var language = Go("Language", proxyGo).AddComponent<Assets.Boat.Scripts.LocalizationLanguage>();
            // The language object receives each scene object whose contents a language unit
            // replaces: main, mnemonics, sounds, level loader, messages, main game and phrases.
            language._main = main;
            language._mnemonics = mnemonics;
            language._soundLibrary = soundLibrary;
            language._levelLoader = main.levelLoader;
            language._messages = messages;
            language._mainGame = mainGameGo;
            language._phrases = phrasesGo;
            language.c1 = c1;
            language.labelRoot = menu;
            language.units = units;
            // OurApps is created as a root in BuildPlanet and moved under the Localization object
            // here.
            ourApps.transform.parent = proxyGo.transform;
            ourApps.units = Languages.Select(l => (UnityEngine.Object)OurAppsUnit(l)).ToArray();
            var demoLoc = Go("Demo", proxyGo).AddComponent<LocalizationDemo>();
            demoLoc.toCatalog = catalogLabel;
            demoLoc.toMarket = marketLabel;
            // The demo localization's units are the per-language lang files.
            demoLoc.units = Languages.Select(l => (UnityEngine.Object)LangText(l)).ToArray();

            var switcherGo = Go("LangSwitcher", levelSelectGo);
            var switcher = switcherGo.AddComponent<LangSwitcher>();
            Box(switcherGo, 80, 80);
            Anchored(switcher, EdgeHor.Right, EdgeVert.Top, -60, -60);
            switcher.langs = Languages;
            switcher.sprites = Languages.Select(l => Blank("flag_" + l, 80, 80)).ToArray();
            switcher.localization = proxy;
            main.langSwitcher = switcher;

            // MakeDemo finds this root by its name, DemoSettings.
            var demo = Go("DemoSettings").AddComponent<DemoSettings>();
            demo.bgPrefabs = new[] { Background("bg_demo") };
            // These names must match keys that BoatUnit creates: ant0 from AntPrefab, and f0 and
            // f1 from the level captions.
            demo.includeMnemonics = new[] { "ant0", "f0", "f1" };
            demo.includeSounds = new[] { "f0", "f1" };
            demo.showPayPanelAfterLevels = new[] { 1 };
            demo.voicePhrases = phrasesGo.GetComponent<VoicePhrases>();
        }

        static GameObject BarrierPrefab()
        {
            var prefab = Host.CreatePrefab("barrier");
            prefab.AddComponent<Barrier>().scaleVelocity = 0.5f;
            Pic(prefab, "barrier", 60, 300);
            // A 60 by 300 picture with a trigger box of the same size.
            Box(prefab, 60, 300);
            return prefab;
        }

        static LevelButton LevelButtonPrefab()
        {
            var prefab = Host.CreatePrefab("LevelButton");
            var button = prefab.AddComponent<LevelButton>();
            Box(prefab, 120, 120);
            button.circle = Go("circle", prefab);
            var circle = Pic(button.circle, "level_circle", 120, 120);
            button.contour = Go("contour", prefab);
            var contour = Pic(button.contour, "level_contour", 120, 120);
            // The label and its two shadow versions, each shadow offset 2 right and 2 down.
            button.label = Text("label", prefab, "");
            button.labelOpenShadow = Text("open_shadow", prefab, "", 2, -2);
            button.labelCloseShadow = Text("close_shadow", prefab, "", 2, -2);
            // Both pictures are listed so that LevelButton holds their renderers together.
            button.renderers = new Renderer[] { circle, contour };
            return button;
        }

        static OurAppsLocalizationUnit OurAppsUnit(string lang)
        {
            var unit = Unit<OurAppsLocalizationUnit>("ourapps_" + lang);
            unit.langText = LangText(lang);
            unit.mainText = Blank("ourapps_text_" + lang, 500, 300);
            unit.labelFree = Blank("ourapps_free_" + lang, 100, 50);
            unit.btnInstallPressed = Blank("ourapps_install_pressed_" + lang, 200, 80);
            unit.btnInstallUnpressed = Blank("ourapps_install_" + lang, 200, 80);
            unit.androidBundleId = "com.example.planet";
            unit.iosBundleId = "id000000000";
            unit.samsungBundleId = "com.example.planet.samsung";
            return unit;
        }

        /// <summary>
        /// The promo panel "for parents", and its localization wired to it as in the inspector: the panel
        /// turns itself off where the platform has no store link, and then nothing finds it.
        /// </summary>
        static OurAppsLocalization BuildPlanet(GameObject levelSelect)
        {
            var go = Go("OurAppPlanet", levelSelect);
            Pic(go, "to_parents", 160, 80);
            Box(go, 160, 80);
            // Anchored to the bottom-left corner with an indent of (100, 60), through the GUI
            // anchor camera.
            Anchored(go.transform, EdgeHor.Left, EdgeVert.Bottom, 100, 60);
            var planet = go.AddComponent<OurAppPlanet>();
            planet.androidBundleID = "com.example.planet";
            planet.iosBundleID = "id000000000";
            planet.samsungBundleID = "com.example.planet.samsung";
            planet.tmToParents = Text("ToParents", go, "");
            planet.tmPressMe = Text("PressMe", go, "", 0, -50);
            planet.tmCounter = Label("Counter", go, 0, 60);
            // Content sits at z -4, nearer the camera than the level select. It holds a Panel with
            // an inner object also named Content, so paths to the panel end in
            // Content/Panel/Content.
            var content = Go("Content", go, 0, 0, -4);
            planet.content = content;
            var panel = Go("Content", Go("Panel", content));
            // Created as a root; BuildBoat later moves it under Localization.
            var ourApps = Go("OurApps").AddComponent<OurAppsLocalization>();
            ourApps.ourAppPlanet = planet;
            ourApps.mainText = Pic(Go("text", panel), "ourapps_text", 500, 300);
            ourApps.labelFree = Pic(Go("btn_free", Go("Label Free", panel, 200, 150)), "ourapps_free", 100, 50);
            var install = Go("Button Install", panel, 0, -200);
            Box(install, 200, 80);
            ourApps.btnInstallPress = Pic(Go("btn_install_pressed", install), "ourapps_install_pressed", 200, 80);
            ourApps.btnInstallUnpress = Pic(Go("btn_install", install), "ourapps_install", 200, 80);
            Button("Close", content, 300, 200, 60, 60);
            go.AddComponent<OurAppListener>().ourAppPlanet = planet;
            // The alert listener is another root. It targets the planet button and uses the button
            // titles Install and Hide.
            var alert = Go("AlertListener").AddComponent<ListenerBehaviour>();
            alert.target = go;
            alert.ok = "Install";
            alert.cancel = "Hide";
            return ourApps;
        }

        static ConstructorMenu BuildConstructor(GameObject game, Camera guiCamera, FlexibleCamera guiFlexible)
        {
            var go = Go("Constructor", game);
            var menu = go.AddComponent<ConstructorMenu>();
            var root = go;
            menu.constructorRoot = go.transform;
            // A 1024 by 200 box along the bottom at y -284, one unit further from the camera than
            // the menu's other objects.
            var scrollZone = Go("ScrollZone", root, 0, -284, 1);
            Box(scrollZone, 1024, 200);
            // Items hang under ItemRoot, which sits under an anchor at the left edge, x -512.
            menu.itemAnchor = Go("ItemAnchor", root, -512, -284).transform;
            menu.itemRoot = Go("ItemRoot", menu.itemAnchor).transform;
            var dock = Go("Dock", root, 0, 50, 1);
            Box(dock, 400, 300);
            menu.btnPlay = Button("Play", root, 0, -120);
            menu.guiCamera = guiCamera;
            menu.flexibleCamera = guiFlexible;
            menu.lockPrefab = Host.CreatePrefab("Lock");
            Pic(menu.lockPrefab, "lock", 40, 40);
            var parts = new List<BoatPart>();
            var types = new[] { BoatPart.BoatPartType.Base, BoatPart.BoatPartType.Mast, BoatPart.BoatPartType.Sail };
            foreach (var type in types)
            {
                for (var i = 0; i < 5; i++)
                {
                    // Five parts per type, for example base0 to base4. Speed rises 1, 1.5, 2, 2.5,
                    // 3 while mobility falls 2, 1.75, 1.5, 1.25, 1.
                    parts.Add(Part(type.ToString().ToLowerInvariant() + i, type, 1 + i * 0.5f, 1 + (4 - i) * 0.25f));
                }
            }
            menu.parts = parts.ToArray();
            // The empty parts have zero speed and zero mobility.
            menu.emptyBase = Part("empty_base", BoatPart.BoatPartType.Base, 0, 0);
            menu.emptyMast = Part("empty_mast", BoatPart.BoatPartType.Mast, 0, 0);
            menu.emptySail = Part("empty_sail", BoatPart.BoatPartType.Sail, 0, 0);
            return menu;
        }

        static void BuildTraining(GameObject game, ConstructorMenu constructor, MainGame mainGame, ShipController ship,
            LevelController controller, Camera guiCamera, Camera gameCamera, FlexibleCamera gameFlexible)
        {
            var go = Go("Training", game);
            var training = go.AddComponent<Training>();
            training.constructorMenu = constructor;
            training._mainGame = mainGame;
            training.shipController = ship;
            training.levelController = controller;
            training.guiCamera = guiCamera;
            training.gameCamera = gameCamera;
            training.gameFlexibleCamera = gameFlexible;
            var handRoot = Go("HandRoot", go, 0, 50);
            var hand = Go("Hand", handRoot).AddComponent<TrainingHand>();
            hand.tap = Go("Tap", hand.gameObject);
            Pic(hand.tap, "hand_tap", 60, 60);
            hand.trail = Go("Trail", hand.gameObject);
            // The trail keeps 5 seconds of the hand's path.
            hand.trail.AddComponent<TrailRenderer>().time = 5;
            Pic(hand.gameObject, "hand", 80, 100);
            training.hand = hand;
            var swipe = Go("Swipe", go, 0, 0, -5);
            // A 4096 by 2048 box at z -5, reaching well past the view and sitting in front of the
            // other training objects.
            Box(swipe, 4096, 2048);
            training.trainingSwipe = swipe.AddComponent<TrainingSwipe>();
            training.arrow = Go("Arrow", go);
            Pic(training.arrow, "arrow", 60, 60);
        }

        /// <summary>
        /// One of each decoration, under fieldRoot so that pause freezes them.
        /// </summary>
        static void BuildDecorations(GameObject field)
        {
            var water = Go("Water", field, 0, -300, 5);
            // The water surface mesh is made from a 2048 by 200 texture.
            water.AddComponent<MeshFilter>().mesh = Helper.CreateMesh(new Texture2D(2048, 200));
            water.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
            water.AddComponent<Float>();
            var frames = water.AddComponent<Texture2DAnimation>();
            // Two texture frames shown at 4 frames per second.
            frames.frames = new Texture[] { new Texture2D(64, 64) { name = "water0" }, new Texture2D(64, 64) { name = "water1" } };
            frames.fps = 4;

            for (var i = 0; i < 2; i++)
            {
                // The textures are registered as Waves/wave0 and Waves/wave1 before the
                // TextureAnimation that reads the Waves path is added.
                Host.RegisterResource("Waves/wave" + i, new Texture2D(64, 64) { name = "wave" + i });
            }
            var waves = Go("Waves", field, 0, -350, 5);
            waves.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
            waves.AddComponent<TextureAnimation>().path = "Waves";

            var atlas = Unit<AtlasTexture>("bird_atlas");
            atlas.texture = new Texture2D(256, 256) { name = "bird_atlas" };
            // The rects are fractions of the texture: the left half and the right half of the 256
            // by 256 atlas.
            atlas.rects = new[] { new Rect(0, 0, 0.5f, 1), new Rect(0.5f, 0, 0.5f, 1) };
            var bird = Go("Bird", field, 300, 250, 5);
            bird.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
            bird.AddComponent<AtlasAnimation>().atlases = new[] { atlas };

            // Three sprites shown at 6 frames per second.
            var fish = Go("Fish", field, -300, -200, 5).AddComponent<SpriteAnimation>();
            fish.sprites = new[] { Blank("fish0", 80, 40), Blank("fish1", 80, 40), Blank("fish2", 80, 40) };
            fish.fps = 6;

            // Placed at x 1500, outside the 1024-wide view at the start.
            var gull = Go("Gull", field, 1500, 200, 5);
            Pic(gull, "gull", 80, 60);
            gull.AddComponent<SoundOnView>();
            gull.GetComponent<AudioSource>().clip = Clip("gull");
            gull.GetComponent<AudioSource>().playOnAwake = true;

            // The picture's renderer leads back to its object, so ResetPositionOnEnable goes on
            // Bubble.
            Pic(Go("Bubble", field, 100, -250, 5), "bubble", 30, 30).gameObject.AddComponent<ResetPositionOnEnable>();
            var star = Pic(Go("Star", field, -200, 250, 5), "star", 40, 40).gameObject;
            star.AddComponent<FlyOutAnimation>();
            // The clip carries an event that calls Finish at time 2.
            var flyOut = new AnimationClip("star_fly_out", 2);
            flyOut.AddEvent(new AnimationEvent { functionName = "Finish", time = 2 });
            star.AddComponent<Animation>().clip = flyOut;
            // Flag gets an Animation with no clip.
            Go("Flag", field, 200, 200, 5).AddComponent<Animation>();
        }
    }
}
