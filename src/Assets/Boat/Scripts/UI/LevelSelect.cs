using UnityEngine;

namespace Assets.Boat.Scripts.UI
{
    /// <summary>
    /// The level select screen; its buttons call Main directly.
    /// </summary>
    public class LevelSelect : MonoBehaviour
    {
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
