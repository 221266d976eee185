/*
 * On Awake loads the first scene, preferring a "_2x" variant of a scene name when the screen is at
 * most 768 pixels tall and that variant can be loaded.
 */
using UnityEngine;

namespace Assets.Main.Scripts
{
	public class SceneSelector : MonoBehaviour {

		public string firstSceneName;

		void Awake()
		{
			CommonB.SceneLoader.LoadScene(GetSceneName(firstSceneName), false);
		}

		public static string GetSceneName(string sceneName)
		{
			string newSceneName = GenerateName(sceneName);
			if(Application.CanStreamedLevelBeLoaded(newSceneName))
			{
				return newSceneName;
			}
			return sceneName;
		}

		static string GenerateName(string sceneName)
		{
			// E.g. a 768-pixel-high screen maps "scene_boat" to "scene_boat_2x", while a
			// 1080-pixel one keeps "scene_boat".
			if(Screen.height <= 768)
			{
				return sceneName + "_2x";
			}
			else return sceneName;
		}
	}

}
