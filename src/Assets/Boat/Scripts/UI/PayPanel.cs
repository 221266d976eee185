/*
 * Shows and hides the object it is attached to by setting it active or inactive.
 */
using UnityEngine;

namespace Assets.Boat.Scripts.UI
{
    public class PayPanel : MonoBehaviour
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
