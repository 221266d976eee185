/*
 * Loads every texture under a Resources path at Start and loops them on the renderer's shared
 * material, so all objects using that material change too.
 */
using UnityEngine;

namespace Assets.Boat.Scripts {
	public class TextureAnimation : MonoBehaviour {
		private Object[] frames;
		private Texture holder;
		public float fps = 12;
		
		public string path;
		
		private void OnEnable() {
			Resources.UnloadUnusedAssets();
		}
		
		private void Start() {
			frames = Resources.LoadAll(path, typeof(Texture)); 
		}
		
		private void Update() {
			if (frames.Length > 0) {
				// Uses the global Time.time, so instances with the same fps stay in step.
				int index = (int)(Time.time * fps);
				index = index % frames.Length;
				
				if (index < frames.Length) {
					holder = frames[index] as Texture;
					transform.renderer.sharedMaterial.mainTexture = holder;
				}
			}
		}
	}
}
