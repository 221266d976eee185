using System.Collections.Generic;
using Assets.Boat.Scripts.UI;
using Assets.CommonB.UI;
using UnityEngine;

namespace Assets.Boat.Scripts
{
    /// <summary>
    /// Plays one level: spawns the symbols, ants and barriers of the current task ahead of the
    /// game camera, checks what the boat takes and what the player taps, and fills the HUD row.
    /// </summary>
    public class LevelController : MonoBehaviour
    {
        /// <summary>
        /// How many ant prefabs exist: "ant0", "ant1" and so on in the mnemonics.
        /// </summary>
        public int antSpecies = 1;
        public SoundSet wrongSounds;
        public AudioClip soundOnPlayVoice;

        /// <summary>
        /// Distance along x between two spawned objects, as a part of the game camera's width. At
        /// 0.8 the training's ant is still the newest object when the boat has taken f0.
        /// </summary>
        public float spacing = 0.8f;

        /// <summary>
        /// How far beyond the camera's right edge objects appear, and beyond its left edge they
        /// are destroyed.
        /// </summary>
        public float margin = 100f;

        /// <summary>
        /// Part of the camera's height, centred on the camera, in which objects get their y.
        /// </summary>
        public float spawnBand = 0.5f;

        /// <summary>
        /// The HUD row that holds the task's symbols, centred on its origin.
        /// </summary>
        public Transform hudRow;

        /// <summary>
        /// Width of a HUD symbol whose own width is not set.
        /// </summary>
        public float hudSymbolWidth = 100f;

        public GameObject[] barrierPrefabs = new GameObject[0];

        public Boat boat;
        public Mnemonics mnemonics;
        public SoundLibrary soundLibrary;

        private MainGame mainGame;
        private Level level;
        private int taskIndex;
        private bool finished;
        private bool paused;

        private List<Item> items = new List<Item>();
        private string[] parts = new string[0];
        private List<Spawn> order = new List<Spawn>();
        private int orderIndex;
        private float nextSpawnX;

        /// <summary>
        /// Every spawned object in spawn order. Entries can be destroyed objects, so each read
        /// skips the ones that test false.
        /// </summary>
        private List<GameObject> spawned = new List<GameObject>();

        private List<GameObject> hudSymbols = new List<GameObject>();

        private string lastTakenMnemonic;
        private string lastTappedMnemonic;

        private void Awake()
        {
            mainGame = GetComponent<MainGame>();
            if (!boat)
            {
                boat = FindObjectOfType(typeof(Boat)) as Boat;
            }
            if (!mnemonics)
            {
                mnemonics = FindObjectOfType(typeof(Mnemonics)) as Mnemonics;
            }
            if (!soundLibrary)
            {
                soundLibrary = FindObjectOfType(typeof(SoundLibrary)) as SoundLibrary;
            }
        }

        public void SetLevel(Level level)
        {
            ResetLevel();
            if (level == null)
            {
                return;
            }
            this.level = level;
            taskIndex = 0;
            nextSpawnX = RightEdge() + margin;
            StartTask();
        }

        public bool LevelFinished()
        {
            return finished;
        }

        /// <summary>
        /// Removes everything spawned and the HUD row. The level stays unset until SetLevel.
        /// </summary>
        public void ResetLevel()
        {
            RemoveSpawned();
            ClearHud();
            items.Clear();
            order.Clear();
            orderIndex = 0;
            level = null;
            finished = false;
            lastTakenMnemonic = null;
            lastTappedMnemonic = null;
        }

        private void RemoveSpawned()
        {
            foreach (var obj in spawned)
            {
                if (obj)
                {
                    Destroy(obj);
                }
            }
            spawned.Clear();
        }

        public void Pause()
        {
            paused = true;
        }

        public void Resume()
        {
            paused = false;
        }

        private void Update()
        {
            if (paused || level == null || finished)
            {
                return;
            }
            if (!boat.gameCamera)
            {
                return;
            }

            // Objects do not move on their own; the camera moves past them with the boat.
            float left = LeftEdge() - margin;
            for (int i = spawned.Count - 1; i >= 0; i--)
            {
                var obj = spawned[i];
                if (!obj)
                {
                    spawned.RemoveAt(i);
                    continue;
                }
                if (obj.transform.position.x < left)
                {
                    spawned.RemoveAt(i);
                    Destroy(obj);
                }
            }

            float right = RightEdge() + margin;
            float step = Mathf.Max(spacing * boat.gameCamera.width, 1f);
            while (nextSpawnX <= right && !finished)
            {
                SpawnNext(nextSpawnX);
                nextSpawnX += step;
            }
        }

        /// <summary>
        /// Called by a symbol that the boat touched.
        /// </summary>
        public void Taken(MnSymbol symbol)
        {
            // A symbol counts once, even when several colliders of the boat touch it.
            symbol.isTaken = false;
            spawned.Remove(symbol.gameObject);
            Destroy(symbol.gameObject);

            if (level == null || finished)
            {
                return;
            }

            var item = ExpectedItem(symbol.mnemonic);
            if (item == null)
            {
                if (wrongSounds)
                {
                    PlaySound(wrongSounds.rnd);
                }
                return;
            }

            item.taken = true;
            item.hudSymbol.ShowView();
            PlayVoice(item.source.rndVoice);
            lastTakenMnemonic = symbol.mnemonic;

            if (IsPartComplete(item.part))
            {
                var sound = soundLibrary ? soundLibrary[parts[item.part]] : null;
                if (sound != null)
                {
                    PlayVoice(sound.rndSound);
                }
            }

            if (RemainingCount() == 0)
            {
                taskIndex++;
                StartTask();
            }
        }

        /// <summary>
        /// Called by a tappable symbol that the player pressed. A tapped ant is rescued onto the
        /// boat and is no longer a level object.
        /// </summary>
        public void Tapped(MnSymbol symbol)
        {
            lastTappedMnemonic = symbol.mnemonic;

            var ant = symbol.GetComponent<Ant>();
            if (!ant)
            {
                return;
            }

            if (ant.sinking)
            {
                ant.sinking.SetActive(false);
            }
            if (ant.rescued)
            {
                ant.rescued.SetActive(true);
            }
            PlayVoice(ant.thxVoice);
            symbol.isTapped = false;
            symbol.isTaken = false;
            spawned.Remove(symbol.gameObject);
            boat.AddPassanger(symbol.gameObject);
        }

        /// <summary>
        /// The oldest spawned object alive with exactly this mnemonic, or null.
        /// </summary>
        public GameObject GetObjectWithMnemonic(string mnemonic)
        {
            foreach (var obj in spawned)
            {
                if (HasMnemonic(obj, mnemonic))
                {
                    return obj;
                }
            }
            return null;
        }

        /// <summary>
        /// The spawned object alive with exactly this mnemonic that is nearest to the boat, or
        /// null.
        /// </summary>
        public GameObject GetNearestSubjectByMnemonic(string mnemonic)
        {
            GameObject nearest = null;
            float nearestDistance = float.MaxValue;
            Vector3 boatPosition = boat.transform.position;
            foreach (var obj in spawned)
            {
                if (!HasMnemonic(obj, mnemonic))
                {
                    continue;
                }
                float distance = Vector3.Distance(obj.transform.position, boatPosition);
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearest = obj;
                }
            }
            return nearest;
        }

        /// <summary>
        /// The newest spawned symbol or ant still alive; barriers are skipped.
        /// </summary>
        public MnSymbol GetLastMnSymbol()
        {
            for (int i = spawned.Count - 1; i >= 0; i--)
            {
                var obj = spawned[i];
                if (!obj)
                {
                    continue;
                }
                var symbol = obj.GetComponent<MnSymbol>();
                if (symbol)
                {
                    return symbol;
                }
            }
            return null;
        }

        public string GetLastTakenMnemonic()
        {
            return lastTakenMnemonic;
        }

        public string GetLastTappedMnemonic()
        {
            return lastTappedMnemonic;
        }

        private bool HasMnemonic(GameObject obj, string mnemonic)
        {
            if (!obj)
            {
                return false;
            }
            var symbol = obj.GetComponent<MnSymbol>();
            return symbol && symbol.mnemonic == mnemonic;
        }

        /// <summary>
        /// Builds the items and the HUD row of the task at taskIndex. Past the last task the
        /// level is finished.
        /// </summary>
        private void StartTask()
        {
            ClearHud();
            items.Clear();
            order.Clear();
            orderIndex = 0;

            if (taskIndex >= level.tasks.Length)
            {
                // What is still on the field goes with the level, so nothing waits for it to pass.
                finished = true;
                RemoveSpawned();
                return;
            }

            var task = level.tasks[taskIndex];
            parts = LevelUtils.SplitCaption(task.caption ?? string.Empty);
            for (int part = 0; part < parts.Length; part++)
            {
                // A part with its own mnemonic is collected whole, otherwise symbol by symbol.
                if (mnemonics[parts[part]])
                {
                    AddItem(parts[part], part);
                }
                else
                {
                    foreach (var letter in LevelUtils.Split(parts[part]))
                    {
                        AddItem(letter, part);
                    }
                }
            }

            LayoutHud();
            PlayVoice(soundOnPlayVoice);

            // A task with nothing to collect is done at once.
            if (items.Count == 0)
            {
                taskIndex++;
                StartTask();
            }
        }

        private void AddItem(string mnemonic, int part)
        {
            var prefab = mnemonics[mnemonic];
            var source = prefab ? prefab.GetComponent<CollectedSymbol>() : null;
            if (!source)
            {
                Debug.LogError("No mnemonic for " + mnemonic);
                return;
            }

            var hudObject = Instantiate(source.guiCollectSymbol.gameObject) as GameObject;
            hudObject.transform.parent = hudRow;
            hudObject.transform.localScale = source.guiCollectSymbol.transform.localScale;
            var hudSymbol = hudObject.GetComponent<GuiCollectSymbol>();
            hudSymbol.ShowContour();
            hudSymbols.Add(hudObject);

            var item = new Item();
            item.mnemonic = mnemonic;
            item.index = items.Count;
            item.part = part;
            item.source = source;
            item.hudSymbol = hudSymbol;
            items.Add(item);
        }

        /// <summary>
        /// Puts the HUD symbols side by side, the whole row centred on hudRow.
        /// </summary>
        private void LayoutHud()
        {
            float total = 0f;
            foreach (var item in items)
            {
                total += HudWidth(item.hudSymbol);
            }
            float x = -total / 2f;
            foreach (var item in items)
            {
                float width = HudWidth(item.hudSymbol);
                item.hudSymbol.transform.localPosition = new Vector3(x + width / 2f, 0f, 0f);
                x += width;
            }
        }

        private float HudWidth(GuiCollectSymbol hudSymbol)
        {
            return hudSymbol.width > 0 ? hudSymbol.width : hudSymbolWidth;
        }

        private void ClearHud()
        {
            foreach (var hudObject in hudSymbols)
            {
                if (hudObject)
                {
                    Destroy(hudObject);
                }
            }
            hudSymbols.Clear();
        }

        /// <summary>
        /// The item that a taken symbol with this mnemonic completes: the first one left in
        /// caption order, or with random any one left with that mnemonic.
        /// </summary>
        private Item ExpectedItem(string mnemonic)
        {
            bool random = level.tasks[taskIndex].random;
            foreach (var item in items)
            {
                if (item.taken)
                {
                    continue;
                }
                if (item.mnemonic == mnemonic)
                {
                    return item;
                }
                if (!random)
                {
                    return null;
                }
            }
            return null;
        }

        private bool IsPartComplete(int part)
        {
            foreach (var item in items)
            {
                if (item.part == part && !item.taken)
                {
                    return false;
                }
            }
            return true;
        }

        private int RemainingCount()
        {
            int count = 0;
            foreach (var item in items)
            {
                if (!item.taken)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The spawn order of one round: each item left (shuffled when random), one excess symbol
        /// after it, then one ant and one barrier while the task still has them; the ants and
        /// barriers left over close the round. For the training task "f0,f1" with one ant this
        /// gives f0, ant, f1.
        /// </summary>
        private void BuildOrder()
        {
            order.Clear();
            orderIndex = 0;

            var task = level.tasks[taskIndex];
            var left = new List<Item>();
            foreach (var item in items)
            {
                if (!item.taken)
                {
                    left.Add(item);
                }
            }
            if (task.random)
            {
                for (int i = left.Count - 1; i > 0; i--)
                {
                    int j = Random.Range(0, i + 1);
                    var tmp = left[i];
                    left[i] = left[j];
                    left[j] = tmp;
                }
            }

            bool hasExcess = LevelUtils.Split(task.excess).Length > 0;
            int ants = task.ants;
            int barriers = task.barriers;
            foreach (var item in left)
            {
                order.Add(new Spawn(SpawnKind.Item, item));
                if (hasExcess)
                {
                    order.Add(new Spawn(SpawnKind.Excess, null));
                }
                if (ants > 0)
                {
                    order.Add(new Spawn(SpawnKind.Ant, null));
                    ants--;
                }
                if (barriers > 0)
                {
                    order.Add(new Spawn(SpawnKind.Barrier, null));
                    barriers--;
                }
            }
            for (; ants > 0; ants--)
            {
                order.Add(new Spawn(SpawnKind.Ant, null));
            }
            for (; barriers > 0; barriers--)
            {
                order.Add(new Spawn(SpawnKind.Barrier, null));
            }
        }

        /// <summary>
        /// Spawns the next entry of the order at x. Items taken since the round was built are
        /// skipped, and a new round begins when the order runs out.
        /// </summary>
        private void SpawnNext(float x)
        {
            if (items.Count == 0)
            {
                return;
            }
            while (true)
            {
                if (orderIndex >= order.Count)
                {
                    BuildOrder();
                }
                var spawn = order[orderIndex];
                orderIndex++;
                if (spawn.kind == SpawnKind.Item && spawn.item.taken)
                {
                    continue;
                }

                switch (spawn.kind)
                {
                    case SpawnKind.Item:
                        SpawnSymbol(spawn.item.mnemonic, spawn.item.index, x);
                        break;
                    case SpawnKind.Excess:
                        var excess = LevelUtils.Split(level.tasks[taskIndex].excess);
                        SpawnSymbol(excess[Random.Range(0, excess.Length)], -1, x);
                        break;
                    case SpawnKind.Ant:
                        SpawnAnt(x);
                        break;
                    case SpawnKind.Barrier:
                        SpawnBarrier(x);
                        break;
                }
                return;
            }
        }

        private void SpawnSymbol(string mnemonic, int index, float x)
        {
            var prefab = mnemonics[mnemonic];
            var source = prefab ? prefab.GetComponent<CollectedSymbol>() : null;
            if (!source)
            {
                Debug.LogError("No mnemonic for " + mnemonic);
                return;
            }
            var obj = Place(source.gamePrefab, x);
            var symbol = obj.AddComponent<MnSymbol>();
            symbol.mnemonic = mnemonic;
            symbol.index = index;
            symbol.levelController = this;
            symbol.source = source;
            symbol.isTaken = true;
        }

        private void SpawnAnt(float x)
        {
            int species = Random.Range(0, antSpecies);
            var prefab = mnemonics["ant" + species];
            if (!prefab)
            {
                Debug.LogError("No mnemonic for ant" + species);
                return;
            }
            var obj = Place(prefab, x);
            var symbol = obj.AddComponent<MnSymbol>();
            symbol.mnemonic = "ant";
            symbol.index = -1;
            symbol.levelController = this;
            symbol.isTapped = true;
        }

        private void SpawnBarrier(float x)
        {
            if (barrierPrefabs == null || barrierPrefabs.Length == 0)
            {
                return;
            }
            Place(barrierPrefabs[Random.Range(0, barrierPrefabs.Length)], x);
        }

        /// <summary>
        /// Copies the prefab under levelRoot at x and a random y in the camera's band. The copy
        /// keeps the prefab's z.
        /// </summary>
        private GameObject Place(GameObject prefab, float x)
        {
            var obj = Instantiate(prefab) as GameObject;
            obj.transform.parent = mainGame.levelRoot;
            FlexibleCamera gameCamera = boat.gameCamera;
            float halfBand = gameCamera.height * spawnBand / 2f;
            float y = gameCamera.transform.position.y + Random.Range(-halfBand, halfBand);
            obj.transform.position = new Vector3(x, y, obj.transform.position.z);
            spawned.Add(obj);
            return obj;
        }

        private float LeftEdge()
        {
            var gameCamera = boat.gameCamera;
            return gameCamera.transform.position.x - gameCamera.width / 2f;
        }

        private float RightEdge()
        {
            var gameCamera = boat.gameCamera;
            return gameCamera.transform.position.x + gameCamera.width / 2f;
        }

        private void PlaySound(AudioClip clip)
        {
            if (clip)
            {
                Sound.PlaySound(clip);
            }
        }

        private void PlayVoice(AudioClip clip)
        {
            if (clip)
            {
                Sound.PlayVoice(clip);
            }
        }

        /// <summary>
        /// One symbol to collect: index is its place in the task, part the caption part it
        /// belongs to.
        /// </summary>
        private class Item
        {
            public string mnemonic;
            public int index;
            public int part;
            public bool taken;
            public CollectedSymbol source;
            public GuiCollectSymbol hudSymbol;
        }

        private enum SpawnKind
        {
            Item,
            Excess,
            Ant,
            Barrier
        }

        private class Spawn
        {
            public SpawnKind kind;
            public Item item;

            public Spawn(SpawnKind kind, Item item)
            {
                this.kind = kind;
                this.item = item;
            }
        }
    }
}
