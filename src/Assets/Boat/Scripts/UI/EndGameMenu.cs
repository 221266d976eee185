using Assets.CommonB;
using UnityEngine;

namespace Assets.Boat.Scripts.UI
{
    /// <summary>
    /// The menu shown when a level is finished.
    /// </summary>
    public class EndGameMenu : MonoBehaviour
    {
        public TextMeshSet label;
        public GameObject nextButton;
        public GameObject marketButton;

        /// <summary>
        /// Set by the demo build to offer the full game in the store.
        /// </summary>
        public bool isDemo;

        /// <summary>
        /// The children of the messages holder; one of them is shown at random.
        /// </summary>
        public GameObject[] winMessages;

        public void Show(string message, bool nextAvailable)
        {
            gameObject.SetActive(true);
            label.text = message;
            nextButton.SetActive(nextAvailable);
            if (marketButton)
            {
                marketButton.SetActive(isDemo);
            }
            ShowRandomWinMessage();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void ShowRandomWinMessage()
        {
            if (winMessages == null || winMessages.Length == 0)
            {
                return;
            }
            var index = Random.Range(0, winMessages.Length);
            for (var i = 0; i < winMessages.Length; i++)
            {
                // Entries can be empty while the language is being switched.
                if (winMessages[i])
                {
                    winMessages[i].SetActive(i == index);
                }
            }
        }
    }
}
