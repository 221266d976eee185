/*
 * Loops an array of textures at fps frames per second through this object's own copy of its
 * renderer's material.
 */
using UnityEngine;

namespace Assets.Boat.Scripts {
    public class Texture2DAnimation : MonoBehaviour {
        public Texture[] frames = new Texture[0];
        public int fps = 30;
        private int currentFrame;
        private Material material;
        private float time;

        private void Awake() {
            material = renderer.material;

        }

        private void OnDestroy() {
            // The copy made in Awake belongs to this object alone.
            Destroy(material);
        }

        private void Update() {
            if (frames.Length > 0) {
                time += Time.deltaTime;
                // Whole frames elapsed, modulo the count: at fps 30 after 0.5 s with 10 frames, 15
                // % 10 gives frame 5.
                currentFrame = (int) (time*fps)%frames.Length;
                material.mainTexture = frames[currentFrame];
            }
        }
    }
}
