/*
 * Pairs one texture with the UV rects of the frames it holds.
 */
using UnityEngine;

namespace Assets.Boat.Scripts
{
    public class AtlasTexture : MonoBehaviour
    {
        public Texture2D texture;
        public Rect[] rects;
    }
}
