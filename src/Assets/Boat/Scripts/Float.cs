/*
 * Scrolls the material texture to the left without end, one full texture width every 30 seconds.
 */
using UnityEngine;

namespace Assets.Boat.Scripts
{
    public class Float : MonoBehaviour
    {

        void Start()
        {

        }

        void Update()
        {
            Vector2 textureOffset = new Vector2(-(Time.time / 30) % 1, 0);
            transform.renderer.material.mainTextureOffset = textureOffset;
        }
    }
}
