/*
 * Multiplies the velocity of each rigidbody entering this trigger by scaleVelocity; 0.5 halves it.
 */
using UnityEngine;

namespace Assets.Boat.Scripts
{
    public class Barrier : MonoBehaviour
    {
        public float scaleVelocity = 1;

        void OnTriggerEnter(Collider other)
        {
            other.rigidbody.velocity *= scaleVelocity;
        }
    }
}
