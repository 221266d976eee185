/*
 * Drives a start screen that shows a play button until Play runs. Play hides the button, shows a
 * progress bar, enables a touch wall to block input, and starts an asynchronous load of the next
 * scene, choosing a resolution variant through SceneSelector. A coroutine rescales the bar on each
 * fixed update. An update handler sends Escape to SceneLoader.Back, but only while no load is
 * underway.
 */
using Assets.CommonB;
using Assets.CommonB.UI;
using System.Collections;
using UnityEngine;

namespace Assets.Boat.Scripts
{
	public class Logo : MonoBehaviour {

		public GameObject btnPlay;
		public GameObject progressView;
		public SpriteRenderer progressSpriteRenderer;
		public FlexibleCamera flexibleCamera;
		public GameObject touchWall;
		public string nextScene = "scene_boat";
		public float progressSize = 5;


		// Use this for initialization
		void Start () {
			btnPlay.SetActive(true);
			progressView.SetActive(false);
			touchWall.SetActive(false);

			BEvents.AddHandler(this, HandleUpdate, false);
		}


		void Play()
		{
			isLoading = true;
			touchWall.SetActive(true);
			Analytics.LogEvent("tomenu");
			btnPlay.SetActive(false);
			progressView.SetActive(true);
			AsyncOperation loadLevelAsync = Application.LoadLevelAsync(Assets.Main.Scripts.SceneSelector.GetSceneName(nextScene));
			SceneLoader.AddCurrentSceneToStack();
			StartCoroutine(LoadSceneCoroutine(loadLevelAsync));
		}

		IEnumerator LoadSceneCoroutine(AsyncOperation loadLevelAsync)
		{
			float progress = 0;
			while (!loadLevelAsync.isDone)
			{
				// Max keeps the bar from shrinking if the reported progress ever drops.
				progress = Mathf.Max(progress, loadLevelAsync.progress);
				SetProgress(progress);
				yield return new WaitForFixedUpdate();
			}
		}

		void SetProgress(float progress)
		{
			if(progressSpriteRenderer)
			{
				// Bar width is camera width times progress, e.g. a width of 10 at 0.5 progress
				// gives 5; the height stays at progressSize.
				progressSpriteRenderer.transform.localScale = new Vector3(flexibleCamera.width * progress, progressSize);
			}
		}

		bool isLoading = false;

		bool HandleUpdate()
		{
			if(!isLoading && Input.GetKeyDown(KeyCode.Escape))
			{
				SceneLoader.Back();
			}
			return true;
		}
	}
}
