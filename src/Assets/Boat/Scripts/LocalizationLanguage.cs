/*
 * Applies one language to the scene by copying data from named child objects of a
 * BoatLocalizationUnit onto scene components. Execute first fills any unset Main, Mnemonics,
 * SoundLibrary and LevelLoader references by searching the scene. It then replaces, in order, the
 * language text, the first level group and training level, the mnemonic and sound entries, the win
 * messages, the main game's sounds and volumes, and the voice phrases. Most steps return early
 * when their source is missing, so the steps before them stay applied. At the end it tells the
 * labels and Main to refresh, so Main rebuilds its level grid from the new levels.
 */
using Assets.Boat.Scripts.Localization;
using Assets.Boat.Scripts.UI;
using Assets.CommonB;
using Assets.CommonB.UI;

using UnityEngine;

namespace Assets.Boat.Scripts
{
    [ExecuteInEditMode]
    public class LocalizationLanguage : LocalizationBase<BoatLocalizationUnit>
    {
        public Main _main;
        public Mnemonics _mnemonics;
        public SoundLibrary _soundLibrary;
        public LevelLoader _levelLoader;
        public GameObject _messages;
        public GameObject _mainGame;
        public GameObject _phrases;
        public SpriteRenderer c1;
        public GameObject labelRoot;
		
		private GameObject _soundLibraryPrefab;
		private GameObject _levelLoaderPrefab;
		private GameObject _mnemonicsPrefab;
		private GameObject _messagesPrefab;
		private GameObject _mainGamePrefab;
		private GameObject _phrasesPrefab;
		private GameObject _langPrefab;
		
		/// <summary>
		/// Searches only when the field is unset, so a reference assigned in the inspector is kept.
		/// </summary>
		private void FindAndSet<T>(ref T link) where T : MonoBehaviour
         {
             if (!link)
             {
                 link = FindObjectOfType(typeof(T)) as T;
             }
         }

        public override void Execute(BoatLocalizationUnit unit)
        {
            FindAndSet(ref _main);
            FindAndSet(ref _mnemonics);
            FindAndSet(ref _soundLibrary);
            FindAndSet(ref _levelLoader);

            c1.sprite = unit.c1;

            if (_messages == null)
            {
                Debug.Log("---_messages file not found---");
                return;
            }

            if (_phrases == null)
            {
                Debug.Log("---_phrases file not found---");
                return;
            }

			// Get language-depended game plugins from Prefab

			if (unit != null)
			{
				// Each source is found by its exact child name under the unit.
				_levelLoaderPrefab = unit.transform.FindChild("LevelLoaderPrefab").gameObject;
				_soundLibraryPrefab = unit.transform.FindChild("SoundLibraryPrefab").gameObject;
				_mnemonicsPrefab = unit.transform.FindChild("MnemonicsPrefab").gameObject;
				_messagesPrefab = unit.transform.FindChild("MessagesPrefab").gameObject;
				_mainGamePrefab = unit.transform.FindChild("MainGamePrefab").gameObject;
				_phrasesPrefab = unit.transform.FindChild("PhrasesPrefab").gameObject;
				_langPrefab = unit.transform.FindChild("LangPrefab").gameObject;
			}
			else 
			{
				Debug.Log("---_localizationPrefab file not found---");
				return;
			}

			// Change language source file

			if (_langPrefab != null)
			{
				_main.lang.textAsset = _langPrefab.GetComponent<Lang>().textAsset;
			}
			else
			{
				Debug.Log("---language file not found---");
				return;
			}

			// Levels data

			if(_levelLoaderPrefab!= null)
			{
				var _fromPrefab = _levelLoaderPrefab.GetComponent<LevelLoader>();
				var _updatedLevelLoader = _levelLoader.GetComponent<LevelLoader>();
				// Only group 0 is replaced; any other groups keep their assets.
				_updatedLevelLoader.levelGroups[0].textAssets = _fromPrefab.levelGroups[0].textAssets;
				_updatedLevelLoader.trainingTextAsset = _fromPrefab.trainingTextAsset;
				// Needed because LevelLoader caches parsed levels. Main.OnLocalize at the end of
				// Execute reads levels again, and that read now parses the new assets.
				_levelLoader.Invalidate();
			}
			else
			{
				Debug.Log("---_levelLoaderPrefab file not found---");
				return;
			}

			// Mnemonics data

			if(_mnemonicsPrefab!= null)
			{
				var _mnemonicsScript = _mnemonics.GetComponent<Mnemonics>();
				
				// Every existing key is removed before copying, so entries that exist only in the
				// old language do not survive.
				var mnemonicsKeys = _mnemonicsScript.Keys;
				foreach (var key in mnemonicsKeys)
				{
					_mnemonicsScript.Remove(key);
				}

				FillMnemonics(_mnemonicsPrefab, _mnemonicsScript);
			}
			else
			{
				Debug.Log("---_localizationPrefab file not found---");
				return;
			}

			// Sound Library
			
			if(_soundLibraryPrefab!= null)
			{
				var _soundLibraryScript = _soundLibrary.GetComponent<SoundLibrary>();

				var soundKeys = _soundLibraryScript.Keys;
				foreach (var key in soundKeys)
				{
					_soundLibraryScript.Remove(key);
				}
				
				FillSoundLibrary(_soundLibraryPrefab, _soundLibraryScript);
			}
			else
			{
				Debug.Log("---_soundLibraryPrefab file not found---");
				return;
			}

			// Messages
			
			bool isWinMessagesExist = _messagesPrefab != null;
			// Unlike the other steps, a missing messages prefab skips this block without
			// returning, so the later steps still run.
			if (isWinMessagesExist)
			{
				Transform parentTransform = _messages.transform.parent;
				var endGameMenu = parentTransform.GetComponent<EndGameMenu>();

				var prefabChildrens = _messagesPrefab.transform.childCount;
				
				// The resized array is assigned back to EndGameMenu before it is filled. The loop
				// below writes each new child into that same array, so winMessages[i] becomes the
				// i-th new message.
				var clearArray = endGameMenu.winMessages;				
				System.Array.Clear(clearArray, 0, clearArray.Length);
				System.Array.Resize(ref clearArray, prefabChildrens);
				endGameMenu.winMessages = clearArray;

				// Remove old children
				while (_messages.transform.childCount > 0)
				{
					var child = _messages.transform.GetChild(0).gameObject;
					// DestroyImmediate removes the child at once, which lets the childCount loop
					// end and also works in edit mode.
					DestroyImmediate(child);
				}

				Resources.UnloadUnusedAssets();

				// Create new children
				if (_messages.transform.childCount == 0)
				{
					for (int i = 0; i < prefabChildrens; i++) 
					{				
						// Each prefab child is cloned in prefab order and placed under _messages
						// with a reset local position, rotation and scale.
						var child = Instantiate(_messagesPrefab.transform.GetChild(i).gameObject) as GameObject;
						
						child.transform.parent = _messages.transform;
						child.transform.localPosition = Vector3.zero;
						child.transform.localRotation = Quaternion.identity;
						child.transform.localScale = new Vector3(1,1,1);

						clearArray[i] = child;
					}
				}
				else
				{
					Debug.Log("---Some errors occurred on destroying children---");
				}
			}

            // Main Game

            if (_mainGamePrefab != null)
            {
                var lcMainGame = _mainGame.GetComponent<LevelController>();
                var lcPrefab = _mainGamePrefab.GetComponent<LevelController>();
                lcMainGame.wrongSounds = lcPrefab.wrongSounds;
                lcMainGame.soundOnPlayVoice = lcPrefab.soundOnPlayVoice;

                var vUIToMainGame = _mainGame.GetComponent<AudioSource>();
                var vUIPrefab = _mainGamePrefab.GetComponent<AudioSource>();
                vUIToMainGame.volume = vUIPrefab.volume;

                var musicToMainGame = _mainGame.GetComponent<MainGame>();
                var musicPrefab = _mainGamePrefab.GetComponent<MainGame>();

                // The same variables are reused for the music sources, so the music volume is
                // copied as well as the UI volume.
                vUIToMainGame = musicToMainGame.musicAudioSource;
                vUIPrefab = musicPrefab.musicAudioSource;

                vUIToMainGame.volume = vUIPrefab.volume; 
            }
            else
            {
                Debug.Log("---_mainGamePrefab file not found---");
                return;
            }

            // Phrases
            
            if (_phrasesPrefab != null)
            {
                var phrasesMainGame = _phrases.GetComponent<VoicePhrases>();
                var phrasesPrefab = _phrasesPrefab.GetComponent<VoicePhrases>();
                phrasesMainGame.phrases = phrasesPrefab.phrases;
            }
            else
            {
                Debug.Log("---_phrasesPrefab file not found---");
                return;
            }

			// The label broadcast happens only in play mode. Main.OnLocalize runs in both modes
			// and rebuilds the grid and unlocked levels from the new data.
			if (Application.isPlaying)
            {
                labelRoot.BroadcastMessage("OnLocalize");
            }

            _main.OnLocalize();
        }
		
		private void FillMnemonics(GameObject source, Mnemonics script)
		{
			var mnemonicsPrefab = source.transform.GetComponent<Mnemonics>();
			var mnemonicsKeys = mnemonicsPrefab.Keys;
			foreach (var key in mnemonicsKeys)
			{
				var clip = mnemonicsPrefab[key];
				script[key] = clip;
			}
		}

		private void FillSoundLibrary(GameObject source, SoundLibrary script)
		{
			var soundLibraryPrefab = source.transform.GetComponent<SoundLibrary>();
			var keys = soundLibraryPrefab.Keys;
			foreach (var key in keys)
			{				
				script[key] = soundLibraryPrefab[key];
			}
		}

        /// <summary>
        /// Empties the mnemonics and sounds, destroys the message objects and removes the sprite.
        /// The language text, levels and phrases stay as they are.
        /// </summary>
        public override void Clear()
        {
            _mnemonics.Clear();
            _soundLibrary.Clear();            
            _messages.transform.DestroyChildrenImmediate();
            c1.sprite = null;
        }
    }
}
