/*
 * Finish removes this component's own GameObject when it is invoked.
 */
using UnityEngine;

namespace Assets.Boat.Scripts
{
    public class FlyOutAnimation : MonoBehaviour
    {
        void Finish()
        {
            Destroy(gameObject);
        }
    }
}
