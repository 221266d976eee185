/*
 * Plays a frame animation by pointing a renderer's material at one UV rect after another, across a
 * sequence of AtlasTexture sheets. Frames are numbered through the atlases in order. Each Update
 * turns the accumulated time into a frame with floor(time × fps) mod framesCount, so the clip
 * loops. Splitting a frame number into an atlas and a rect assumes every atlas holds as many rects
 * as the first one.
 */
using UnityEngine;
using System.Timers;
using Assets.CommonB;

namespace Assets.Boat.Scripts
{
    public class AtlasAnimation : MonoBehaviour
    {
        public int fps = 30;

        public AtlasTexture[] atlases;

        int currentFrame = 0;

        Material material;
        float time;
        int framesCount, framesInAtlas;


        void Awake()
        {
            UpdateFrames();
        }

        public void UpdateFrames()
        {
            UpdateFrames(false);
        }

        public void UpdateFrames(bool shared)
        {
            // sharedMaterial edits the material that every renderer sharing it uses; material
            // gives this renderer its own instance.
            material = shared ? renderer.sharedMaterial : renderer.material;

            if (atlases != null && atlases.Length > 0)
            {
                framesInAtlas = atlases[0].rects.Length;

                // Counted afresh, so calling UpdateFrames again does not count the frames twice.
                framesCount = 0;
                for (int i = 0; i < atlases.Length; i++)
                {
                    framesCount += atlases[i].rects.Length;
                }
            }
        }

        public void SetFrame(int frameIndex)
        {
            int atlasIndex = GetAtlasIndex(frameIndex);
            int index = GetIndexFromAtlas(atlasIndex, frameIndex);

            AtlasTexture atlas = atlases[atlasIndex];
            if (material.mainTexture != atlas.texture)
            {
                material.mainTexture = atlas.texture;
            }
            Rect rect = atlas.rects[index];

            // Rect values go straight into offset and scale, so they are in UV units.
            material.mainTextureOffset = new Vector2(rect.x, rect.y);
            material.mainTextureScale = new Vector2(rect.width, rect.height);
        }

        int GetIndexFromAtlas(int atlasIndex, int frameIndex)
        {
            return frameIndex - atlasIndex * framesInAtlas;
        }

        int GetAtlasIndex(int frameIndex)
        {
            return frameIndex / framesInAtlas;
        }

        void Update()
        {
            //If we have frames to display
            if (framesCount > 0)
            {
                time += Time.deltaTime;

                // Example: three atlases of 16 rects, fps 30 and 1.2 s of time give 36 mod 48 =
                // 36, which is atlas 2, rect 4.
                currentFrame = (int)((time * fps) % framesCount);
                SetFrame(currentFrame);
            }
        }
    }
}
