/*
 * Runs a scripted tutorial that walks the player through installing the base, mast and sail,
 * pressing play, swiping to push the ship, tapping an object and picking up hinted items. Play
 * activates the object and starts Begin, which chains step coroutines in a fixed order. Each step
 * polls the constructor menu, the main game or the level controller once per frame until its
 * condition holds. The hand, arrow and swipe detector are shown and hidden as steps need them.
 * Stop cancels every coroutine on this component, restores the full menu and hands input back to
 * the ship controller.
 */
using Assets.CommonB;
using Assets.CommonB.UI;
using UnityEngine;

namespace Assets.Boat.Scripts
{
    public class Training : MonoBehaviour
    {
        public ConstructorMenu constructorMenu;
        public MainGame _mainGame;
        public TrainingSwipe trainingSwipe;
        public ShipController shipController;
        public Transform boat;
        public LevelController levelController;
        public TrainingHand hand;
        public Camera guiCamera;
        public Camera gameCamera;
        public FlexibleCamera gameFlexibleCamera;
        /// <summary>
        /// Each AddForce increments this and keeps its own copy, so a running AddForce sees a newer
        /// one has started, exits, and leaves cleanup to the newer one; Play resets it to 0.
        /// </summary>
        private int currentForceTaskIndex;
        public GameObject arrow;
        private bool paused;
        /// <summary>
        /// Given in degrees and compared in radians. For force (600,0,0) the angle is 0, and a
        /// swipe of (100,50) has atan2 ≈ 0.464 rad ≈ 26.6°, so it is accepted.
        /// </summary>
        public float thresholtAngle = 30f;

        private void Awake()
        {
            this.FindAndSetInNotNull(ref trainingSwipe);
            this.FindAndSetInNotNull(ref hand);
            this.FindAndSetInNotNull(ref constructorMenu);
            this.FindAndSetInNotNull(ref shipController);
            this.FindAndSetInNotNull(ref _mainGame);
            this.FindAndSetInNotNull(ref levelController);

            // Looks up the FlexibleCamera on the game camera only when none is assigned and a game
            // camera exists.
            if (!gameFlexibleCamera && gameCamera)
            {
                gameFlexibleCamera = gameCamera.GetComponent<FlexibleCamera>();
            }

            // The boat's transform is the x reference for the distance checks in WaitObject and
            // SoftAddForce.
            boat = (FindObjectOfType(typeof(Boat)) as Boat).transform;

            // Starts with every helper hidden, so nothing shows until Play.
            enabled = false;
            trainingSwipe.SwitchOff();
            hand.Stop();
            HideArrow();
        }

        public void Play()
        {
            Resume();
            currentForceTaskIndex = 0;
            constructorMenu.ShowOnlyForTraining();
            // The object must be active before StartCoroutine, because Unity cannot start
            // coroutines on an inactive GameObject.
            gameObject.SetActive(true);
            StartCoroutine(Begin());
            // Drops any swipe recorded earlier, so it cannot satisfy the first swipe step.
            trainingSwipe.Reset();
        }

        public void Stop()
        {
            Pause();
            constructorMenu.ShowAllItems();
            // This also stops the nested step coroutines and SpyArrow, which were all started on
            // this component.
            StopAllCoroutines();
            gameObject.SetActive(false);
            HelpersOff();
            HideArrow();
        }

        private void HelpersOff()
        {
            trainingSwipe.SwitchOff();
            hand.Stop();
            shipController.grubInput = true;
        }
        
        /// <summary>
        /// Waits for an object with this mnemonic to come within distanceByX of the camera's left
        /// edge, then shows the arrow on it. When pause is set, it freezes the game for 2 seconds,
        /// hides the arrow and resumes. It then waits until the level reports this mnemonic as last
        /// taken or the object is destroyed.
        /// </summary>
        private System.Collections.IEnumerator Hint(string mnemonic, float distanceByX, bool pause)
        {
            bool complete = false;
            while (!complete)
            {
                //wait appear object
                GameObject target = levelController.GetObjectWithMnemonic(mnemonic);
                while (target)
                {
                    // The left edge is camera x minus half the width. With camera x 10 and width
                    // 20 the edge is 0, so with distanceByX 16 the arrow appears once the target's
                    // x is 16 or less.
                    if (target.transform.position.x - 
                        (gameFlexibleCamera.transform.position.x - gameFlexibleCamera.width / 2f) <= distanceByX) {
                        if (pause) {
                            _mainGame.Pause(false);
                        }
                        ShowArrow(target.transform);
                        if (pause)
                        {
                            yield return new WaitForSeconds(2f);
                            HideArrow();
                            _mainGame.Resume();
                        }
                        break;
                    }
                    yield return null;
                }

                // Reached when no object exists yet or it was destroyed before coming close. The
                // lookup is retried on the next frame.
                if (!target)
                {
                    yield return null;
                    continue;
                }

                //wait take object
                while (target && mnemonic != levelController.GetLastTakenMnemonic())
                {
                    yield return null;
                }

                // The arrow stays up after this loop ends. LoopHintUntilTake hides it.
                break;
            }
        }

        /// <summary>
        /// Locks menu scrolling so the item under the hand stays in place. The hand drags from the
        /// first menu item of this part type to the local origin, and repeats until the part is
        /// installed.
        /// </summary>
        private System.Collections.IEnumerator SwipePartToBoat(BoatPart.BoatPartType partType)
        {
            constructorMenu.SetScrollLock(true);
            Transform target = constructorMenu.GetFirstTransformFor(partType);
            Vector3 pos = TransformToHandPosition(target);
            hand.Play(pos, Vector3.zero);
            while (!constructorMenu.IsPartInstalled(partType))
            {
                yield return null;
            }
            hand.Stop();
            constructorMenu.SetScrollLock(false);
        }

        private System.Collections.IEnumerator ScrollToRight(BoatPart.BoatPartType partType)
        {
            // The hand drags leftward at a fixed height in its parent's local space until the
            // part's item is visible in the scroll view.
            hand.Play(new Vector3(300f, -300f, 0f), new Vector3(-300f, -300f, 0f));
            while (!constructorMenu.IsViewOnScroll(partType))
            {
                yield return null;
            }
            hand.Stop();
        }
        
        private System.Collections.IEnumerator PressPlay()
        {
            Vector3 pos = TransformToHandPosition(constructorMenu.btnPlay.transform);
            // The same start and end point make the hand tap in place on the play button.
            hand.Play(pos, pos);
            while (!_mainGame.IsPlay())
            {
                yield return null;
            }
            hand.Stop();
        }

        /// <summary>
        /// Loops until a swipe comes within thresholtAngle of the force direction. Begin starts it
        /// without waiting, so it runs alongside the hint steps.
        /// </summary>
        private System.Collections.IEnumerator AddForce(Vector3 force)
        {
            currentForceTaskIndex++;
            int forceTaskIndex = currentForceTaskIndex;
            // Centres the gesture on the origin along the force. For (600,0,0) the hand moves from
            // (-300,0) to (300,0).
            hand.Play(-force / 2, force / 2);
            // Ship input stays off while the training swipe collects gestures, and is restored
            // below.
            shipController.grubInput = false;
            trainingSwipe.SwitchOn();
            bool swipeIsRight = false;
            while (!swipeIsRight)
            {
                if (forceTaskIndex != currentForceTaskIndex)
                {
                    break;
                }
                Vector3 direction;
                if (trainingSwipe.Swiped(out direction))
                {
                    //check angle
                    float forceAngle = Mathf.Atan2(force.y, force.x);
                    float directionAngle = Mathf.Atan2(direction.y, direction.x);
                    float angleDiff = Mathf.Abs(forceAngle - directionAngle);
                    if (angleDiff <= thresholtAngle * Mathf.Deg2Rad)
                    {
                        swipeIsRight = true;
                    }
                    // Every detected swipe kicks the ship, whether or not it matched the
                    // direction.
                    shipController.Kick(direction);
                }
                yield return null;
            }
            // Only the newest task cleans up, so a superseded one does not switch off helpers that
            // a newer task is using.
            if (forceTaskIndex == currentForceTaskIndex)
            {
                trainingSwipe.SwitchOff();
                shipController.grubInput = true;
                hand.Stop();
            }
        }

        /// <summary>
        /// Waits for the level's last symbol to have a mnemonic starting with this prefix. It then
        /// waits until that symbol is within distanceByX ahead of the boat's x, or until the symbol
        /// is destroyed.
        /// </summary>
        private System.Collections.IEnumerator WaitObject(string mnemonic, float distanceByX)
        {
            MnSymbol lastMnSymbol;
            while (true)
            {
                lastMnSymbol = levelController.GetLastMnSymbol();
                if (lastMnSymbol && lastMnSymbol.mnemonic.StartsWith(mnemonic))
                {
                    break;
                }
                yield return null;
            }
            while (true)
            {
                if (!lastMnSymbol)
                {
                    break;
                }
                Transform target = lastMnSymbol.transform;
                if (target.position.x - boat.position.x <= distanceByX)
                {
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Waits for a symbol whose mnemonic matches exactly. It then waits until that symbol is
        /// destroyed or the level reports a different last symbol. The yield at the top of the
        /// second loop lets at least one frame pass.
        /// </summary>
        private System.Collections.IEnumerator WaitFinish(string mnemonic)
        {
            MnSymbol lastMnSymbol;
            while (true)
            {
                lastMnSymbol = levelController.GetLastMnSymbol();
                if (lastMnSymbol && lastMnSymbol.mnemonic.Equals(mnemonic))
                {
                    break;
                }
                yield return null;
            }
            while (true)
            {
                yield return null;
                if (!lastMnSymbol)
                {
                    break;
                }
                if (lastMnSymbol != levelController.GetLastMnSymbol())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Shows the swipe hint and pauses the game once when the target gets within distanceByX of
        /// the boat. After a swipe within the angle threshold, it resumes the game and applies the
        /// force as velocity.
        /// </summary>
        private System.Collections.IEnumerator SoftAddForce(Vector3 force, string mnemonic, float distanceByX)
        {
            Transform target = levelController.GetNearestSubjectByMnemonic(mnemonic).transform;
            hand.Play(-force / 2, force / 2);
            trainingSwipe.SwitchOn();
            // This local flag records whether this coroutine paused the game, so Resume is called
            // only in that case.
            bool paused = false;
            bool swipeIsRight = false;
            while (!swipeIsRight)
            {
                if (!paused)
                {
                    if (target.position.x - boat.position.x <= distanceByX)
                    {
                        paused = true;
                        _mainGame.Pause();
                    }
                }
                Vector3 direction;
                if (trainingSwipe.Swiped(out direction))
                {
                    //check angle
                    float forceAngle = Mathf.Atan2(force.y, force.x);
                    float directionAngle = Mathf.Atan2(direction.y, direction.x);
                    float angleDiff = Mathf.Abs(forceAngle - directionAngle);
                    if (angleDiff <= thresholtAngle * Mathf.Deg2Rad)
                    {
                        swipeIsRight = true;
                    }
                }
                yield return null;
            }
            if (paused)
            {
                _mainGame.Resume();
            }
            trainingSwipe.SwitchOff();
            hand.Stop();
            // The force is applied only once, after an accepted swipe, unlike AddForce, which
            // kicks on every swipe.
            shipController.AddVelocity(force);
        }

        /// <summary>
        /// Maps the target's world position through the game camera to screen space, then through
        /// the GUI camera into the hand's parent space. It starts a tap there and waits until this
        /// mnemonic is tapped or the symbol is destroyed.
        /// </summary>
        private System.Collections.IEnumerator TapToObject(string mnemonic)
        {
            MnSymbol lastMnSymbol;
            while (true)
            {
                lastMnSymbol = levelController.GetLastMnSymbol();
                if (lastMnSymbol && lastMnSymbol.mnemonic.StartsWith(mnemonic))
                {
                    Transform target = lastMnSymbol.transform;
                    Vector3 worldToScreenPoint = gameCamera.WorldToScreenPoint(target.position);
                    Vector3 screenToWorldPoint = guiCamera.ScreenToWorldPoint(worldToScreenPoint);
                    Vector3 pos = hand.transform.parent.InverseTransformPoint(screenToWorldPoint);
                    hand.TapOn(pos, target);
                    break;
                }
                yield return null;
            }
            while (true)
            {
                if (mnemonic.Equals(levelController.GetLastTappedMnemonic()) || !lastMnSymbol)
                {
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Converts directly, with no camera step, so it fits targets that share the hand's GUI
        /// space, such as menu items.
        /// </summary>
        private Vector3 TransformToHandPosition(Transform target)
        {
            return hand.transform.parent.InverseTransformPoint(target.position);
        }

        /// <summary>
        /// Repeats Hint until this mnemonic is taken. Only the first round pauses the game.
        /// </summary>
        private System.Collections.IEnumerator LoopHintUntilTake(string mnemonic, float distanceByX)
        {
            bool firstShow = true;
            while (levelController.GetLastTakenMnemonic() != mnemonic )
            {
                // The subject that Hint points at first: the oldest with this mnemonic.
                GameObject hintedSubject = levelController.GetObjectWithMnemonic(mnemonic);
                yield return StartCoroutine(Hint(mnemonic, distanceByX, firstShow));
                firstShow = false;
                // Waits for that subject to vanish before the next round, so one pickup is never
                // hinted twice.
                while (hintedSubject)
                {
                    yield return null;
                }
            }

            HideArrow();
        }

        private System.Collections.IEnumerator Begin()
        {
            //Install base
            yield return StartCoroutine(SwipePartToBoat(BoatPart.BoatPartType.Base));
            //Install mast
            yield return StartCoroutine(SwipePartToBoat(BoatPart.BoatPartType.Mast));
            //Install sail
            yield return StartCoroutine(SwipePartToBoat(BoatPart.BoatPartType.Sail));
            //Start game
            yield return StartCoroutine(PressPlay());
            //Set force to right
            StartCoroutine(AddForce(new Vector3(600f, 0, 0)));
            //Hint to f0 until take
            float distanceByX = gameFlexibleCamera.width * 0.8f;
            // The hint distance is 80% of the camera width, computed once here. For width 20 the
            // hint triggers at 16 units from the left edge.
            yield return StartCoroutine(LoopHintUntilTake("f0", distanceByX));
            //wait until appear ant
            yield return StartCoroutine(WaitObject("ant", distanceByX));
            //tap to ant
            yield return StartCoroutine(TapToObject("ant"));
            //hint to f1 until take
            yield return StartCoroutine(LoopHintUntilTake("f1", distanceByX));
            //From now the training should be completed
            hand.Stop();
            // Restores ship input and hides the swipe helper once the last hint step is done.
            HelpersOff();
        }

        private void HideArrow()
        {
            arrow.SetActive(false);
            // StopCoroutine with a name stops only coroutines started by that name, which is why
            // ShowArrow uses the string overload.
            StopCoroutine("SpyArrow");
        }

        private void ShowArrow(Transform target)
        {
            arrow.SetActive(true);
            StartCoroutine("SpyArrow", target);
        }

        /// <summary>
        /// Each frame it places the arrow over the target by mapping the game camera view into GUI
        /// space. z is zeroed to keep the arrow on the GUI plane. It ends when the target is
        /// destroyed.
        /// </summary>
        private System.Collections.IEnumerator SpyArrow(Transform target)
        {
            while (target)
            {
                Vector3 worldToScreenPoint = gameCamera.WorldToScreenPoint(target.position);
                Vector3 screenToWorldPoint = guiCamera.ScreenToWorldPoint(worldToScreenPoint);

                Vector3 pos = arrow.transform.parent.InverseTransformPoint(screenToWorldPoint);
                pos.z = 0f;
                arrow.transform.localPosition = pos;
                yield return null;
            }
        }

		/// <summary>
		/// Pauses only the hand animation. Step coroutines keep polling.
		/// </summary>
		public void Pause ()
		{
            hand.Pause();
            paused = true;
		}

		public void Resume ()
		{
            hand.Resume();
            paused = false;
		}
    }
}
