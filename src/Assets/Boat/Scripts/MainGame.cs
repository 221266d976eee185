/*
 * Runs one level in two alternating modes. In construction the boat is built in the constructor
 * menu, physics is frozen and the level controller is disabled. In play the level controller runs
 * and a coroutine watches for completion. OpenLevel picks a background, restarts the level and
 * ends in construction; Play switches to play, and a finished level goes through Win and Pause to
 * Main. Pause and Resume freeze and restore ship physics, level, training, music and the animated
 * components under fieldRoot, keeping restore actions in stoppedAnimations between the two calls.
 * Collaborators are found once in Awake, so they must exist by then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Boat.Scripts {

    public class MainGame : MonoBehaviour {
        public GameObject btnResume;
        public GameObject btnPause;
        public Transform levelRoot;
        public GameObject gameHud;
        private ShipController shipController;
        /// <summary>
        /// Delay in seconds between the finish sound and the call to Win; WaitForSeconds counts
        /// scaled time.
        /// </summary>
        private float timeBeforeShowWin = 1f;
        private LevelController levelController;
        private CameraController cameraController;
        private ConstructorMenu constructorMenu;
        private Boat boat;
        public AudioClip soundOnPlaySound;
        public AudioClip soundOnFinish;
        public AudioClip musicConstructBackground;
        public AudioClip musicPlayBackground;
        /// <summary>
        /// Set by Play and cleared by Construct; read through IsPlay.
        /// </summary>
        private bool isPlay;
        private bool inTraining;
        private Training training;
        public GameObject guiRoot;
        private Main main;
        private Level currentLevel;

        public AudioSource musicAudioSource;
        /// <summary>
        /// Playback position saved by Pause(true) and reapplied by Resume; RestartLevel sets it
        /// back to 0.
        /// </summary>
        private float musicTime;

        /// <summary>
        /// Restore actions recorded by StopAllAnimations and run, then cleared, by
        /// PlayAllAnimations, so each Pause adds entries that the next Resume uses up.
        /// </summary>
        private List<StoppedAnimation> stoppedAnimations = new List<StoppedAnimation>();
        /// <summary>
        /// Root whose descendants are frozen on pause; only components found under it at pause time
        /// are restored later.
        /// </summary>
        public Transform fieldRoot;
        
        

        private void Awake() {
            // FindObjectOfType returns the first active instance of the type in the scene, or null
            // if there is none.
            shipController = FindObjectOfType(typeof (ShipController)) as ShipController;
            levelController = GetComponent<LevelController>();
            cameraController = GetComponent<CameraController>();
            boat = FindObjectOfType(typeof (Boat)) as Boat;
            constructorMenu = FindObjectOfType(typeof (ConstructorMenu)) as ConstructorMenu;
            training = FindObjectOfType(typeof (Training)) as Training;
            main = FindObjectOfType(typeof (Main)) as Main;
        }


        public void OpenLevel(Level level, int levelIndex, bool isTraining) {
            // A tutorial still running from the previous level is stopped before the flag is
            // overwritten, since the old value is lost afterwards.
            if (inTraining) {
                training.Stop();
            }

            inTraining = isTraining;

            HardCodeBackground(levelIndex);
            // RestartLevel already calls Construct before currentLevel is assigned; the Construct
            // below runs again once the level and items are in place.
            RestartLevel();
            currentLevel = level;
            HardCodeAvailableItems(levelIndex);
            Construct();
            PlayAllAnimations();
        }



        private void HardCodeBackground(int levelIndex) {
            int backgroundIndex;
            // Level 0 uses background 0; the others cycle through three by remainder, e.g. index 4
            // gives 1 and index 6 gives 0.
            if (levelIndex == 0) {
                backgroundIndex = 0;
            } else {
                backgroundIndex = levelIndex%3;
            }

            cameraController.SetBackground(backgroundIndex);
        }


        public void Show() {
            guiRoot.SetActive(true);
            gameObject.SetActive(true);
            // Keeps the device screen awake while the game view is shown; Hide returns to the
            // system setting.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        public void Hide() {
            guiRoot.SetActive(false);
            gameObject.SetActive(false);
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }

        public void RestartLevel() {
            // Resume comes first so the boat is unfrozen and paused components run again before
            // positions are reset.
            Resume();
            musicTime = 0;
            boat.transform.localPosition = Vector3.zero;
            levelController.ResetLevel();
            // Moves the main camera to x 0, y 0 while keeping its z distance.
            var camPos = Camera.main.transform.position;
            camPos.Set(0f, 0f, camPos.z);
            Camera.main.transform.position = camPos;

            shipController.ResetSwipes();

            cameraController.Reset();

            // Returns to construction mode; in a tutorial, training is restarted afterwards.
            Construct();
            if (inTraining) {
                training.Play();
            }
        }

        public void Play() {
            levelController.enabled = true;
            // The level controller is re-enabled here because Construct disables it.
            levelController.SetLevel(currentLevel);

            // Reset zeroes the saved velocity and unfreezes the rigidbody, so the boat starts from
            // rest.
            shipController.Reset();

            Resume();

            isPlay = true;
            gameHud.SetActive(true);
            // Started by name so that Construct can stop it with StopCoroutine using the same
            // string.
            StartCoroutine("CheckState");

            boat.Play();
            constructorMenu.Hide();
            PlaySound(soundOnPlaySound);
            PlayMusic(musicPlayBackground);
        }

        public void Construct() {
            // The full item list is shown only outside tutorials.
            if (!inTraining) {
                constructorMenu.ShowAllItems();
            }

            levelController.ResetLevel();
            levelController.enabled = false;

            isPlay = false;
            shipController.Reset();

            gameHud.SetActive(false);

            constructorMenu.Show();
            constructorMenu.DisassembleBoat();
            constructorMenu.SetScrollLock(false);

            boat.Stop();
            // Pause stores the boat's velocity and makes its rigidbody kinematic, holding it still
            // while it is built.
            shipController.Pause();

            StopCoroutine("CheckState");

            PlayMusic(musicConstructBackground);
        }

        public bool IsPlay() {
            return isPlay;
        }

        /// <summary>
        /// Polls once per frame. On the first frame the level reports finished, it plays the finish
        /// sound, waits timeBeforeShowWin, calls Win and ends.
        /// </summary>
        private IEnumerator CheckState() {
            while (true) {
                if (levelController.LevelFinished()) {
                    PlaySound(soundOnFinish);
                    yield return new WaitForSeconds(timeBeforeShowWin);
                    Win();
                    break;
                }
                yield return null;
            }
        }

        public void Win() {
            LevelFinished();
        }


        private void LevelFinished() {
            gameHud.SetActive(false);
            // Freezes everything, music included, before Main is told the level is over.
            Pause();

            main.LevelFinished();
        }

        private void PlaySound(AudioClip audioClip) {
            Sound.PlaySound(audioClip);
        }


        private void PlayVoice(AudioClip audioClip) {
            Sound.PlayVoice(audioClip);
        }

        private void PlayMusic(AudioClip audioClip) {
            musicAudioSource.clip = audioClip;
            musicAudioSource.Play();
        }

        public void Pause() {
            Pause(true);
        }

        /// <summary>
        /// With pauseMusic false the music keeps playing and musicTime keeps its earlier value.
        /// </summary>
        public void Pause(bool pauseMusic)
        {
            shipController.Pause();
            levelController.Pause();
            training.Pause();

            if (pauseMusic) {
                // The position is saved before pausing so that Resume can continue from it.
                musicTime = musicAudioSource.time;
                musicAudioSource.Pause();
            }

            StopAllAnimations();

            btnPause.SetActive(false);
            btnResume.SetActive(true);
        }

        public void Resume() {
            shipController.Resume();
            levelController.Resume();
            training.Resume();

            // Music is restarted only when it is not playing; Play starts the clip, then time
            // jumps to the saved position.
            if (!musicAudioSource.isPlaying) {
                musicAudioSource.Play();
                musicAudioSource.time = musicTime;
            }

            PlayAllAnimations();

            btnPause.SetActive(true);
            btnResume.SetActive(false);
        }

        public void Back() {
            main.QuitFromGame();
        }

        private void HardCodeAvailableItems(int levelIndex) {
            int level;
            // Index 0 maps to 1; after that every five indices share a value, e.g. 1–5 give 1 and
            // 6–10 give 2, and anything from index 26 on is capped at 5.
            if (levelIndex == 0) {
                level = 1;
            } else {
                level = (levelIndex - 1)/5 + 1;
            }

            if (level > 5) {
                level = 5;
            }

            constructorMenu.UnlockItems(5);
        }

        
        #region hard code play and pause animations + sound

        /// <summary>
        /// For each kind of animated component under fieldRoot, applies a stop action now and
        /// records a matching restore action. Animation clips freeze at speed 0 and are always
        /// restored to speed 1, not to any earlier speed.
        /// </summary>
        private void StopAllAnimations() {
            StopByType<Animation>(anim => { SetAnimSpeed(anim, 0); },
                anim => { SetAnimSpeed((Animation) anim, 1); });

            StopByType<SpriteAnimation>(atlasAnim => atlasAnim.enabled = false,
                atlasAnim => ((MonoBehaviour) atlasAnim).enabled = true);

            StopByType<AtlasAnimation>(atlasAnim => atlasAnim.enabled = false,
                atlasAnim => ((MonoBehaviour) atlasAnim).enabled = true);

            StopByType<Float>(f => f.enabled = false, f => ((Float) f).enabled = true);

            StopByType<SinOnSpeed>(sos => sos.enabled = false, sos => ((SinOnSpeed)sos).enabled = true);

            StopByType<ParticleSystem>(ps => ps.Pause(),
                ps => ((ParticleSystem) ps).Play());

            // A restored source replays only if it is enabled at that moment, so one switched off
            // meanwhile, e.g. by SoundOnView when off screen, stays silent.
            StopByType<AudioSource>(source => { source.Pause(); },
                source => PlayAudioSource((AudioSource) source));
        }

        private void SetAnimSpeed(Animation animation, float speed) {
            foreach (AnimationState state in animation) {
                state.speed = speed;
            }
        }

        private void PlayAudioSource(AudioSource audioSource) {
            if (audioSource.enabled) {
                audioSource.Play();
            }
        }

        /// <summary>
        /// The restore delegate takes Component so entries of every type fit in one list, which is
        /// why each restore lambda casts back. GetComponentsInChildren includes fieldRoot itself
        /// and by default skips inactive objects.
        /// </summary>
        private void StopByType<T>(Action<T> stop, Action<Component> play) where T : Component {
            var animations = fieldRoot.GetComponentsInChildren<T>();
            foreach (var animation in animations) {
                stop(animation);
                stoppedAnimations.Add(new StoppedAnimation(animation, play));
            }
        }

        private void PlayAllAnimations() {
            foreach (var stoppedAnimation in stoppedAnimations) {
                stoppedAnimation.Play();
            }
            stoppedAnimations.Clear();
        }

        #endregion


        /// <summary>
        /// Escape, which Unity also maps to the Android back button, leaves the game; Space starts
        /// play only when running in the editor.
        /// </summary>
        private void Update() {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                Back();
            }
            if (!Application.isEditor) {
                return;
            }
            if (Input.GetKeyDown(KeyCode.Space)) {
                Play();
            }
        }

        /// <summary>
        /// Pairs a frozen component with the action that restores it.
        /// </summary>
        private class StoppedAnimation {
            private Component _target;
            private Action<Component> _play;

            public StoppedAnimation(Component target, Action<Component> play) {
                _target = target;
                _play = play;
            }


            public void Play() {
                // Unity's bool conversion is false for destroyed components, so objects destroyed
                // while paused are skipped.
                if (_target) {
                    _play(_target);
                }
            }
        }
    }



}
