/*
 * Runs the boat game's menus and level progress. It picks a preferences store for the current
 * user, builds the level grid from LevelLoader's groups, and switches between level select, grid,
 * game and end-game menu. Progress is one number per group, the highest unlocked level index,
 * saved separately for each language. Many methods convert between a (group, level) pair and a
 * flat index across all groups using the sizes in groups, so OnLocalize must run before them.
 * Training is the pair (-1, -1).
 */
using System;
using System.Collections;
using System.Linq;
using Assets.CommonB;
using Assets.CommonB.UI;
using UnityEngine;
using Assets.Common.IKP.Scripts;
using Assets.Boat.Scripts.UI;

namespace Assets.Boat.Scripts
{
    public class Main : MonoBehaviour
    {
        private const string UNLOCKED_LEVELS = "boat_opened_level";
        private const string FIRST_ENTRY = "boat_first_entry";
        private const string LAST_OPENED_LEVEL = "boat_last_opened_level";

        public LevelGrid levelGrid;
        public MainGame mainGame;
        public EndGameMenu endGameMenu;
        public LevelLoader levelLoader;
        public Lang lang;

        public bool playLastOpenedLevel;

        private int lastOpenedGroup;
        private int lastOpenedLevel;
        private int currentGroup;
        private int currentLevel;
        private int allLevelsCount;

        /// <summary>
        /// Level count of each group, set in OnLocalize; every flat-index conversion reads it.
        /// </summary>
        private int[] groups;
        /// <summary>
        /// Level j of group g is open when unlockedLevels[g] &gt;= j, so a value of 0 opens only
        /// that group's first level.
        /// </summary>
        private int[] unlockedLevels;

        private bool payLocked;

        public PayPanel payPanel;
        public int[] showPayPanelAfterLevels;

        /// <summary>
        /// Counted in LevelFinished and reported once in OnDestroy.
        /// </summary>
        private int finishedLevelsPerSession;

        public string marketAppId;
        public AppMarket.MarketType marketType;

        private Pref prefs;

        public LevelSelect levelSelect;

        public LangSwitcher langSwitcher;


		/// <summary>
		/// When the user is valid, the store is keyed as "&lt;login&gt;_&lt;kid id&gt;"; otherwise
		/// the default store is used. Prefs.Current is set to the same store.
		/// </summary>
		private void Awake()
		{
			if (IKP.Instance.UserIsValid())
			{
				var ikp = IKP.Instance;
                string _shortTag = ikp.Login + "_" + ikp.GetActiveKidId();
                prefs = Prefs.GetPref(_shortTag);
			}
			else
			{
				prefs = Prefs.Default;
			}
			
            Prefs.Current = prefs;

            BEvents.AddHandler(this, UpdateHandler, true);
        }

        /// <summary>
        /// When a switcher with localization exists, it is applied instead of calling OnLocalize
        /// here.
        /// </summary>
        private void Start()
        {

            if (langSwitcher && langSwitcher.localization)
            {
                ApplyLocalization();
            }
            else
            {
                OnLocalize();
            }

            IKPHandler.Instance.Init(prefs);


            endGameMenu.Hide();

            // The first run with a store opens training and records the entry at once, so later
            // runs go to the last opened level or to level select.
            var isFirst = prefs.GetInt(FIRST_ENTRY, 1) == 1;
            if (isFirst)
            {
                prefs.SetInt(FIRST_ENTRY, 0);
                prefs.Save();
                BeginTraining();
            }
            else if (playLastOpenedLevel)
            {
                // The values come from LoadPrefs; when they are -1, StartLevel opens training.
                StartLevel(lastOpenedGroup, lastOpenedLevel);
            }
            else
            {
                ShowLevelSelect();
            }
        }

		public void OnDestroy()
		{
            Analytics.LogEvent("session",
                    "completed:" + finishedLevelsPerSession
                );
		}

        /// <summary>
        /// Rebuilds all level state from the current LevelLoader data, and it runs again after a
        /// language switch. unlockedLevels is created with zeros before LoadPrefs because LoadPrefs
        /// only accepts a saved list whose length matches the group count, so with nothing saved
        /// only each group's first level is open.
        /// </summary>
        public void OnLocalize()
        {
            var levels = levelLoader.levels;
            groups = levels.Select(lvl => lvl.Length).ToArray();
            allLevelsCount = groups.Sum(value => value);
            unlockedLevels = new int[levels.Length];

            LoadPrefs();
            levelGrid.ClearPages();
            // Pages are named "page0", "page1" and so on, one per group.
            for (var i = 0; i < groups.Length; i++)
            {
                var groupCount = groups[i];
                levelGrid.AddGroup(groupCount, "page" + i);
            }
            for (var i = 0; i < groups.Length; i++)
            {
                for (var j = 0; j < groups[i]; j++)
                {
                    if (LevelIsUnlocked(i, j))
                    {
                        levelGrid.UnlockLevel(i, j);
                    }
                }
            }
            levelGrid.ShowPage(0);
            UpdatePayLock();
        }

        public void ApplyLocalization()
        {
            langSwitcher.Apply();
        }

        /// <summary>
        /// payLocked changes at once, but the grid update waits until the end of the frame.
        /// </summary>
        public void SetPayLock(bool value)
        {
            payLocked = value;
            StartCoroutine(UpdatePayLockCoroutine());
        }

        private IEnumerator UpdatePayLockCoroutine()
        {
            yield return new WaitForEndOfFrame();
            UpdatePayLock();
        }

        private void UpdatePayLock()
        {
            for (var i = 0; i < groups.Length; i++)
            {
                // Levels 0 to 2 of every group are left alone; each level from index 3 on gets the
                // current payLocked value.
                var max = groups[i];

                // Не все уровни подлежат блокировке
                for (var j = 3; j < max; j++)
                {
                    levelGrid.SetPayLock(i, j, payLocked);
                }
            }
        }

		
        private bool LevelIsUnlocked(int levelGroup, int levelIndex)
        {
            return unlockedLevels[levelGroup] >= levelIndex;
        }

        /// <summary>
        /// With lang "en" the key is "boat_opened_level_en"; a missing lang falls back to "ru".
        /// </summary>
        private string GetLevelsKey()
        {
            var lang = prefs.GetString("lang", "ru");
            return string.Format("{0}_{1}", UNLOCKED_LEVELS, lang);
        }

        private void LoadPrefs()
        {
            var key = GetLevelsKey();
            var lockMask = prefs.GetString(key, string.Empty);
            // Two saved forms are read: a comma list of per-group values, as SaveUnlockedLevels
            // writes, or a string with one '0' or '1' per flat level. An empty value counts as the
            // list form and leaves the zeros.
            var readArray = string.IsNullOrEmpty(lockMask) || lockMask.Contains(",");
            if (readArray)
            {
                var newValues = lockMask.Split(new[] { ',' })
                    .Where(value => !string.IsNullOrEmpty(value))
                    .Select(str => int.Parse(str))
                    .ToArray();
                // A saved list whose length differs from the current group count is ignored, so
                // the defaults stay.
                if (unlockedLevels.Length == newValues.Length)
                {
                    unlockedLevels = newValues;
                }
            }
            else
            {
                int i;
                int g;
                int level;
                var maxi = lockMask.Length;
                // Mask form: with groups [6, 6], "1111111" marks flat levels 0 to 6. The last '1'
                // in each group wins, so group 0 gets 5 and group 1 gets 0.
                for (i = 0; i < maxi; i++)
                {
                    ExtractFromFlatLevelIndex(i, out g, out level);
                    if (lockMask[i] == '1')
                    {
                        unlockedLevels[g] = level;
                    }
                }
            }

            // An integer stored under the key is read as a flat index. When GetInt gives -1, the
            // "group:level" text written by SaveLastOpenedLevel is parsed instead.
            var lastOpenedLevelFlat = prefs.GetInt(LAST_OPENED_LEVEL, -1);
            if (lastOpenedLevelFlat != -1)
            {
                int _group;
                int _level;
                ExtractFromFlatLevelIndex(lastOpenedLevelFlat, out _group, out _level);
                lastOpenedGroup = _group;
                lastOpenedLevel = _level;
            }
            else
            {
                var lastOpenedLevelText = prefs.GetString(LAST_OPENED_LEVEL, string.Empty);
                var strs = lastOpenedLevelText.Split(new[] { ':' });
                if (strs.Length == 2)
                {
                    int _level;
                    int _group;
                    var groupStr = strs[0];
                    var levelStr = strs[1];
                    _group = int.Parse(groupStr);
                    _level = int.Parse(levelStr);

                    // A saved training entry, "-1:-1", stays as -1 and -1, which Start's
                    // StartLevel call treats as training.
                    if (_level == -1)
                    {
                        lastOpenedGroup = -1;
                        lastOpenedLevel = -1;
                    }
                    else
                    {
                        // Passing through the flat index clamps stale values to existing levels:
                        // with groups [6, 6], "0:9" gives flat 5 and then (0, 5).
                        var flatIndex = GetFlatLevelIndex(_group, _level);
                        ExtractFromFlatLevelIndex(flatIndex, out lastOpenedGroup, out lastOpenedLevel);
                    }
                }
                else
                {
                    // Text without exactly one ':' also falls back to training.
                    lastOpenedGroup = lastOpenedLevel = -1;
                }
            }
        }

        /// <summary>
        /// For three groups this writes something like "5,0,2", then saves the store.
        /// </summary>
        private void SaveUnlockedLevels()
        {
            var str =
                string.Join(",",
                    unlockedLevels.Select(value => value.ToString()).ToArray());
            var key = GetLevelsKey();
            prefs.SetString(key, str);
            prefs.Save();
        }

        /// <summary>
        /// Only raises a group's value, never lowers it, and updates the saved string and the grid
        /// together.
        /// </summary>
        private void UnlockLevel(int levelGroup, int levelIndex)
        {
            if (!LevelIsUnlocked(levelGroup, levelIndex))
            {
                unlockedLevels[levelGroup] = levelIndex;
                SaveUnlockedLevels();
                levelGrid.UnlockLevel(levelGroup, levelIndex);
            }
        }

        /// <summary>
        /// From training the flat index is -1, so the level unlocked is flat 0, the first level of
        /// group 0. After the very last level nothing is unlocked.
        /// </summary>
        private void UnlockNextLevel()
        {
            var currentLevelIndex = GetFlatLevelIndex(currentGroup, currentLevel);
            if (currentLevelIndex < allLevelsCount - 1)
            {
                var nextLevel = currentLevelIndex + 1;
                int currentGroup;
                int currentLevel;
                ExtractFromFlatLevelIndex(nextLevel, out currentGroup, out currentLevel);
                if (!LevelIsUnlocked(currentGroup, currentLevel))
                {
                    UnlockLevel(currentGroup, currentLevel);
                }
            }
        }

        /// <summary>
        /// The next level is unlocked before IsNextLevelAvailable is checked, so the end menu can
        /// offer it.
        /// </summary>
        public void LevelFinished()
        {
            Analytics.LogEvent(string.Format("Level {0} ", currentLevel),
                "level:finished");
            Analytics.EndTimedEvent(string.Format("Level {0} ", currentLevel));
            Analytics.LogEvent("Level completed");
            UnlockNextLevel();
            string message;
            if (currentLevel < 0)
            {
                message = lang.Get("training");
            }
            else
            {
                // Level numbers shown to the player and sent to IKPHandler are 1-based.
                message = lang.Get("level") + " " + (currentLevel + 1);
            }

			endGameMenu.Show(message, IsNextLevelAvailable());

            // For training this passes -1.
            TryShowPayPanel(GetFlatLevelIndex(currentGroup, currentLevel));

            finishedLevelsPerSession++;

            if (currentLevel >= 0)
            {
                IKPHandler.Instance.LevelComplete(currentLevel + 1);
            }
        }

        private void TryShowPayPanel(int finishedLevelIndex)
        {
            if (showPayPanelAfterLevels != null && showPayPanelAfterLevels.Contains(finishedLevelIndex))
            {
                ShowPayPanel();
            }
        }

        /// <summary>
        /// Level index -1 selects the training level; any other pair indexes LevelLoader's groups
        /// directly. MainGame gets 0 instead of a negative index, plus the isFaq flag for training.
        /// </summary>
        public void StartLevel(int groupIndex, int levelIndex)
        {
            endGameMenu.Hide();
            levelGrid.Hide();
            levelSelect.Hide();
            mainGame.Show();
            currentGroup = groupIndex;
            currentLevel = levelIndex;
            var level = levelIndex == -1
                ? levelLoader.trainingLevel
                : levelLoader.levels[groupIndex][levelIndex];
            var isFaq = levelIndex < 0;
            mainGame.OpenLevel(level, Mathf.Max(levelIndex, 0), isFaq);
            SaveLastOpenedLevel(groupIndex, levelIndex);

            Analytics.LogEvent(
                    string.Format("Level {0} ", currentLevel),
                    "level:start"
                );
            Analytics.LogTimedEvent(string.Format("Level {0} ", currentLevel));
            if (isFaq)
            {
                Analytics.LogEvent("tofaq");
            }

            // Extra analytics events fire only for listed level indices; for example, group 0
            // level 7 logs "alfalevel_7".
            string[] cats = {
            "alfalevel_",
            "gemlevel_",
            "numlevel_",
            "pluslevel_",
            "minuslevel_",
            "equallevel_"
            };

            int[] indexes =
            {
                1,
                7,
                13,
                19,
                25,
                30,
            };

            int[] gemIndexes =
            {
                1,
                3,
                5,
            };

            // Group 2 uses its own index list instead of cats[2]. For training, -1 is in neither
            // list, so cats is never indexed with -1.
            if (groupIndex == 2)
            {
                if (gemIndexes.Contains(levelIndex))
                {
                    Analytics.LogEvent(
                        string.Format(
                            "{0}{1}",
                            "gemlevel_",
                            levelIndex
                        )
                    );
                }
            }
            else if (indexes.Contains(levelIndex))
            {
                Analytics.LogEvent(
                        string.Format(
                            "{0}{1}",
                            cats[groupIndex],
                            levelIndex
                        )
                    );
            }
        }

        /// <summary>
        /// Stored as text such as "1:3", which LoadPrefs reads back.
        /// </summary>
        private void SaveLastOpenedLevel(int groupIndex, int levelIndex)
        {
            lastOpenedGroup = groupIndex;
            lastOpenedLevel = levelIndex;
            var str = groupIndex + ":" + levelIndex;
            prefs.SetString(LAST_OPENED_LEVEL, str);
        }

        public void ShowLevelSelect()
        {
            endGameMenu.Hide();
            mainGame.Hide();
            levelGrid.Hide();
            levelSelect.Show();
        }

        public void ShowLevelGrid()
        {
            endGameMenu.Hide();
            mainGame.Hide();
            levelSelect.Hide();
            levelGrid.Show();
        }

        public void BeginTraining()
        {
            StartLevel(-1, -1);
        }

        /// <summary>
        /// After training the next flat index is 0, the first level of group 0. A pay-locked next
        /// level opens the grid and the pay panel instead.
        /// </summary>
        public void NextLevel()
        {
            var flatIndex = GetFlatLevelIndex(currentGroup, currentLevel);
            var nextFlatIndex = flatIndex + 1;

            int groupIndex;
            int levelIndex;
            ExtractFromFlatLevelIndex(nextFlatIndex, out groupIndex, out levelIndex);

            var isLocked = levelGrid.IsLevelPayLocked(groupIndex, levelIndex);
            if (isLocked)
            {
                ShowLevelGrid();
                ShowPayPanel();
            }
            else
            {
                StartLevel(groupIndex, levelIndex);
            }
        }

        /// <summary>
        /// False after the last level of all groups, or when the next level is still locked.
        /// </summary>
        private bool IsNextLevelAvailable()
        {
            var flatIndex = GetFlatLevelIndex(currentGroup, currentLevel);
            var nextFlatIndex = flatIndex + 1;
            if (nextFlatIndex < allLevelsCount)
            {
                int groupIndex;
                int levelIndex;
                ExtractFromFlatLevelIndex(nextFlatIndex, out groupIndex, out levelIndex);
                return LevelIsUnlocked(groupIndex, levelIndex);
            }
            return false;
        }



        /// <summary>
        /// With groups [6, 6, 6], (1, 2) gives 6 + 2 = 8. Any negative index gives -1, and a group
        /// past the end gives the last flat index.
        /// </summary>
        private int GetFlatLevelIndex(int groupIndex, int levelIndex)
        {
            if (groupIndex < 0 || levelIndex < 0)
            {
                return -1;
            }
            if (groupIndex >= groups.Length)
            {
                return allLevelsCount - 1;
            }
            var groupStart = groups.Where((value, index) => index < groupIndex).Sum(value => value);
            if (levelIndex >= groups[groupIndex])
            {
                // An out-of-range level gives the group's last level.
                return groupStart + groups[groupIndex] - 1;
            }
            return groupStart + levelIndex;
        }

        private void ExtractFromFlatLevelIndex(int flatLevelIndex, out int groupIndex, out int levelIndex)
        {
            var start = 0;
            int group;
            // Skips whole groups while the flat index lies beyond them, but never past the last
            // group: with groups [6, 6, 6], flat 8 stops at group 1 with start 6, which gives
            // level 2.
            for (group = 0; group < groups.Length - 1 && start + groups[group] <= flatLevelIndex; start += groups[group], group++)
            {
            }
            groupIndex = group;
            var temp = flatLevelIndex - start;
            // A negative flat index, such as -1 from training, gives level 0 of group 0.
            if (temp < 0)
            {
                temp = 0;
            }
            // A flat index past the end stops at the last group's last level.
            if (temp >= groups[group])
            {
                temp = groups[group] - 1;
            }
            levelIndex = temp;
        }

        public void RestartLevel()
        {
            endGameMenu.Hide();
            mainGame.RestartLevel();
        }

        public void QuitFromGame()
        {
            FinishGame();
            if (currentLevel == -1)
            {
                Analytics.LogEvent("backfaq");
            }
        }

        /// <summary>
        /// Training returns to level select; other levels return to the grid.
        /// </summary>
        public void FinishGame()
        {
            if (currentLevel == -1)
            {
                ShowLevelSelect();
            }
            else
            {
                ShowLevelGrid();
            }
        }

        public void Exit()
        {
            Analytics.LogEvent("backmenu");
            SceneLoader.Back("catalog");
        }

        /// <summary>
        /// Escape goes from the grid back to level select, and from level select out of the scene;
        /// in any other state it does nothing.
        /// </summary>
        public void Back()
        {
            if (levelGrid.gameObject.activeSelf)
            {
                ShowLevelSelect();
            }
            else if (levelSelect.gameObject.activeSelf)
            {
                Exit();
            }

        }

        private bool UpdateHandler()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Back();
            }
            return true;
        }

        /// <summary>
        /// Debug keys, only in the editor: A unlocks every level in the grid without saving, and U
        /// and L clear and set the pay lock.
        /// </summary>
        private void Update()
        {
            if (!Application.isEditor)
            {
                return;
            }
            if (Input.GetKeyDown(KeyCode.A))
            {
                OpenAllLevels();
            }
            if (Input.GetKeyDown(KeyCode.Z))
            {
                int group;
                int level;
                var flatIndex = GetFlatLevelIndex(5, 24);
                ExtractFromFlatLevelIndex(flatIndex, out group, out level);
            }
            if (Input.GetKeyDown(KeyCode.U))
            {
                SetPayLock(false);
            }
            if (Input.GetKeyDown(KeyCode.L))
            {
                SetPayLock(true);
            }
        }

        private void OpenAllLevels()
        {
            for (var i = 0; i < groups.Length; i++)
            {
                for (var j = 0; j < groups[i]; j++)
                {
                    levelGrid.UnlockLevel(i, j);
                }
            }
        }

        /// <summary>
        /// Does nothing when no pay panel is assigned.
        /// </summary>
        public void ShowPayPanel()
        {
            if (payPanel)
            {
                payPanel.Show();
            }
        }

        public void OpenInMarket()
        {
            Analytics.LogEvent("market");
            AppMarket.Open(marketAppId, marketType);
        }
    }
}
