/*
 * Keeps a set of completed level numbers, stored as a comma-separated string in a Pref. The first
 * time a level is completed, it also posts an achievement. Init must run before LevelComplete,
 * because Init stores the Pref and reloads the set from it.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Common.IKP.Scripts;
using Assets.CommonB;

namespace Assets.Boat.Scripts
{
    public class IKPHandler
    {
        public static IKPHandler Instance = new IKPHandler();

        private const string PREF_LEVEL_COMPLETE = "ikp.boat.level_complete";
        private const string LEVEL_COMPLETE = "level_complete";

        private HashSet<int> completeLevels = new HashSet<int>();
        private Pref pref;

        public void Init(Pref pref)
        {
            this.pref = pref;
            completeLevels.Clear();
            LoadProgress();
        }

        public void LevelComplete(int levelNumber)
        {
            // Nothing is recorded or posted unless IKP reports a valid user.
            if (!IKP.Instance.UserIsValid())
                return;

            // Levels already in the set are skipped, so each one is saved and posted once.
            if (!completeLevels.Contains(levelNumber))
            {
                completeLevels.Add(levelNumber);
                SaveProgress();
                IKP.PostAchievements(LEVEL_COMPLETE, levelNumber);
            }
        }

        private void LoadProgress()
        {
            var value = pref.GetString(PREF_LEVEL_COMPLETE, string.Empty);
            var items = value.Split(',');
            foreach (var item in items)
            {
                int id;
                // Entries that fail to parse as integers are skipped.
                if (int.TryParse(item, out id))
                    completeLevels.Add(id);
            }
        }

        private void SaveProgress()
        {
            var value = string.Join(",", completeLevels.Select(number => number.ToString()).ToArray());
            pref.SetString(PREF_LEVEL_COMPLETE, value);
            pref.Save();
        }
    }
}
