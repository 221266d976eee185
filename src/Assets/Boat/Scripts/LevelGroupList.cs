using System;
using UnityEngine;

namespace Assets.Boat.Scripts
{
    /// <summary>
    /// The level files of one group, in level order.
    /// </summary>
    [Serializable]
    public class LevelGroupList
    {
        public TextAsset[] textAssets;
    }
}
