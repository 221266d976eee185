/*
 * Runs the drag-and-drop boat construction menu. Awake makes one ConstructorItem per BoatPart.
 * Update reads the mouse and, once the pointer has moved far enough, treats the press either as a
 * horizontal page scroll or as a drag of a tile onto the object named Dock, which installs that
 * part on the Boat. The tile strip is paged in screen widths: offset 0 shows bases, minus one
 * width shows masts, minus two widths shows sails. Installing parts opens the next type, and once
 * three types are installed the Play button shows. Whenever the stage returns to None, helper
 * timers may auto-play or auto-scroll.
 */
using Assets.CommonB.UI;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Boat.Scripts
{
    public class ConstructorMenu : MonoBehaviour
    {
        #region scroll phase
        /// <summary>
        /// None waits for input, Scroll covers a page animation or a scroll that has just started,
        /// and Drag means a copy of a tile follows the pointer.
        /// </summary>
        enum Stage
        {
            None,
            Scroll,
            Drag,
        }

        public enum ScrolSide
        {
            Left, Right
        }
        #endregion

        public Shader defShader;

        void Awake()
        {
            if (!defShader)
            {
                defShader = Shader.Find("Unlit/TransparentAlpha");
            }

            boat = FindObjectOfType(typeof(Boat)) as Boat;
            mainGame = FindObjectOfType(typeof(MainGame)) as MainGame;

            // items[i] is built from parts[i]; IsViewOnScroll relies on this shared index.
            this.items = new ConstructorItem[this.parts.Length];
            for (int i = 0; i < this.parts.Length; i++)
            {
                BoatPart part = this.parts[i];
                this.items[i] = this.CreateItem(part);
            }

            this.btnPlay.SetActive(false);
        }

        void OnDisable()
        {
            StopAllCoroutines();
            // Disabling stops the scroll coroutine, so the flag is cleared here; otherwise Update
            // would keep returning early after the menu is enabled again.
            inScroll = false;
            // The stage setter may try to start a helper timer; StartHelperTask does so only while
            // the object is active in the hierarchy.
            stage = Stage.None;

            this.btnPlay.SetActive(false);
        }

        public void ShowAllItems()
        {
            foreach (ConstructorItem item in this.items)
            {
                item.gameObject.SetActive(true);
            }

            RepositionAll();

            inTraining = false;
        }

        public void ShowOnlyForTraining()
        {
            for (int i = 0; i < items.Length; i++)
            {
                ConstructorItem item = items[i];
                // Keeps indices 0, 5, 10 and so on. inTraining then blocks ScrollToSide and the
                // auto-scroll timer.
                item.gameObject.SetActive(i % 5 == 0);
            }

            RepositionAll();

            inTraining = true;
        }

        void RepositionAll()
        {
            Vector3 localPosition = itemAnchor.localPosition;
            localPosition.x = -flexibleCamera.width / 2;   //то все ибо центр в координатах сдвинут в право на половину ширины
            itemAnchor.localPosition = localPosition;

            // Each item gets a fifth of the screen, so five items fill one page.
            float step = flexibleCamera.width / 5;
            int countItems = 0;
            foreach (ConstructorItem item in items)
            {
                if (item.gameObject.activeSelf)
                {
                    countItems++;
                }
            }

            // Fewer than five items are centred: a width of 1000 with three items gives a step of
            // 200 and a startPos of 200, placing them at 300, 500 and 700.
            float startPos = countItems < 5 ? flexibleCamera.width / 2 - countItems * step / 2 : 0;   //то все ибо центр в координатах сдвинут в право на половину ширины

            //Для каждой кнопки из условия надо ее выровнять
            foreach (ConstructorItem item in this.items)
            {
                if (item.gameObject.activeSelf)
                {
                    item.transform.localPosition = new Vector3(startPos + step / 2, 0, 0);
                    startPos += step;
                }
            }
        }

        private ConstructorItem CreateItem(BoatPart part)
        {
            return ConstructorItem.Make(this.itemRoot, part, this.lockPrefab);
        }

        Stage _stage;
        Stage stage
        {
            get { return _stage; }
            set
            {
                // Setting the same stage again does nothing, so the helper timers are not
                // restarted. Any change stops them, and only a return to None starts them again.
                if (_stage == value) return;
                StopHelperTask();
                _stage = value;
                if (stage == Stage.None)
                {
                    StartHelperTask();
                }
                else
                {
                    StopHelperTask();
                }
            }
        }

        Vector2 dragStartPosition;
        GameObject draggedItem;
        Vector3 scrollStartPosition;

        private Boat boat;

        public GameObject btnPlay;

        public Camera guiCamera;

        bool inScroll;
        bool scrollLocked;

        void Update()
        {
            if (inScroll)
            {
                // No input is read while a page scroll animation runs.
                return;
            }

            Vector2 mousePosition = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = guiCamera.ScreenPointToRay(mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    GameObject gObj = hit.collider.gameObject;
                    ConstructorItem item = gObj.GetComponent<ConstructorItem>();
                    // A press counts only on a menu tile or on the object named ScrollZone. A
                    // press on ScrollZone captures no tile, so it can only scroll.
                    if (item || gObj.name == "ScrollZone")
                    {
                        StopHelperTask();
                        if (item)
                        {
                            capturedItem = item;
                        }
                        captured = true;
                        dragStartPosition = mousePosition;
                    }
                }
            }

            if (Input.GetMouseButton(0) && captured)
            {
                if (this.stage == Stage.None)
                {
                    Vector2 distV = mousePosition - dragStartPosition;
                    // The gesture is decided once the pointer has moved dragThreshold pixels.
                    // Example: a move of (40, 15) is 42.7 long and counts as horizontal because 40
                    // > 30, so it scrolls. A move of (10, 40) drags, if the tile allows it.
                    if (distV.magnitude >= dragThreshold)
                    {
                        if (Mathf.Abs(distV.x) > Mathf.Abs(2 * distV.y))
                        {
                            // If the strip is at its edge or scrolling is blocked, the stage stays
                            // None and the press stays captured, so the test repeats on later
                            // frames.
                            if (BeginScroll(mousePosition - dragStartPosition))
                            {
                                stage = Stage.Scroll;
                                capturedItem = null;
                                captured = false;
                            }
                        }
                        else if (capturedItem && capturedItem.MayBeDrag())
                        {
                            stage = Stage.Drag;
                            BeginDrag();
                        }
                        else
                        {
                            stage = Stage.None;
                        }

                    }
                }
                if (stage == Stage.Drag)
                {
                    Ray ray = guiCamera.ScreenPointToRay(mousePosition);
                    // The copy follows the pointer in x and y but keeps its own z, which BeginDrag
                    // set one unit toward negative z.
                    draggedItem.transform.position = new Vector3(ray.origin.x, ray.origin.y, draggedItem.transform.position.z);
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (stage == Stage.Drag)
                {
                    Ray ray = guiCamera.ScreenPointToRay(mousePosition);
                    RaycastHit hit;
                    // Dropping on the object named Dock installs the part; a drop anywhere else
                    // gives the tile its normal sprite back.
                    if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.name == "Dock")
                    {
                        InstallItem(capturedItem.boatPart);
                    }
                    else
                    {
                        capturedItem.SwitchActive();
                    }

                    Destroy(draggedItem);
                }

                stage = Stage.None;
                capturedItem = null;
                captured = false;
            }
        }

        bool inTraining = false;

        private void InstallItem(BoatPart boatPart)
        {
            boat.SetPart(boatPart);
            ConstructorItem itemObj;
            if (installedItems.TryGetValue(boatPart.boatPartType, out itemObj))
            {
                itemObj.SwitchActive();
            }

            // Availability opens only on the first install of a type: a base makes masts
            // available, and a mast makes sails available.
            if (!installedItems.ContainsKey(boatPart.boatPartType))
            {
                switch (boatPart.boatPartType)
                {
                    case BoatPart.BoatPartType.Base:
                        SetAvailable(BoatPart.BoatPartType.Mast, true);
                        break;
                    case BoatPart.BoatPartType.Mast:
                        SetAvailable(BoatPart.BoatPartType.Sail, true);
                        break;
                }
            }

            installedItems[boatPart.boatPartType] = this.capturedItem;

            CheckReady();

        }

        private bool BeginScroll(Vector2 direction)
        {
            // Dragging right scrolls to the left page, and dragging left scrolls to the right
            // page.
            return ScrollToSide(direction.x > 0 ? ScrolSide.Left : ScrolSide.Right);
        }

        private void BeginDrag()
        {
            BoatPart boatPart = this.capturedItem.boatPart;
            this.draggedItem = new GameObject("Dragged Item");
            this.draggedItem.transform.parent = this.itemRoot;
            this.draggedItem.transform.localPosition = this.capturedItem.transform.localPosition + new Vector3(0, 0, -1);
            SpriteRenderer spr = draggedItem.AddComponent<SpriteRenderer>();
            spr.sprite = boatPart.menuTexture;
            this.capturedItem.SwitchInActive();
        }

        Dictionary<BoatPart.BoatPartType, ConstructorItem> installedItems = new Dictionary<BoatPart.BoatPartType, ConstructorItem>();

        public Transform constructorRoot;

        public Transform itemRoot;
        public Transform itemAnchor;

        public BoatPart[] parts = new BoatPart[0];
        ConstructorItem[] items;
        ConstructorItem capturedItem;
        bool captured;

        public float dragThreshold = 30;
        public float timeBeforeAutoScroll = 2;
        public float timeBeforeAutoPlay = 3;

        public BoatPart emptyBase, emptyMast, emptySail;
        public Assets.CommonB.UI.FlexibleCamera flexibleCamera;

        public GameObject lockPrefab;

        public void DisassembleBoat()
        {
            // Returns the strip to the base page and puts the empty parts on the boat. These go
            // straight through Boat.SetPart, so installedItems stays empty and only bases are
            // offered.
            this.itemRoot.localPosition = Vector3.zero;
            boat.SetPart(this.emptyBase);
            boat.SetPart(this.emptyMast);
            boat.SetPart(this.emptySail);
            foreach (ConstructorItem item in this.items)
            {
                item.SwitchActive();
            }

            installedItems.Clear();

            this.SetAvailable(BoatPart.BoatPartType.Base, true);
            this.SetAvailable(BoatPart.BoatPartType.Mast, false);
            this.SetAvailable(BoatPart.BoatPartType.Sail, false);
        }

        void CheckReady()
        {
            if (BoatIsReady())
            {
                btnPlay.SetActive(true);
            }
        }

        public bool BoatIsReady()
        {
            // There is one entry per part type, so a count of three means base, mast and sail are
            // all installed.
            return installedItems.Count == 3;
        }

        public bool IsPartInstalled(BoatPart.BoatPartType partType)
        {
            return installedItems.ContainsKey(partType) && installedItems[partType] != null;
        }

        public bool IsViewOnScroll(BoatPart.BoatPartType partType)
        {
            for (int i = 0; i < this.parts.Length; i++)
            {
                BoatPart part = this.parts[i];
                if (part.boatPartType == partType)
                {
                    // Checks only the first part of the given type. It returns true when that
                    // tile's x plus the strip offset lies within 0 to the screen width, inclusive.
                    float globalPosition = itemRoot.transform.localPosition.x + items[i].transform.localPosition.x;
                    if (globalPosition >= 0 && globalPosition <= flexibleCamera.width)
                    {
                        return true;
                    }
                    return false;
                }
            }

            return false;
        }

        public void Show()
        {
            this.constructorRoot.gameObject.SetActive(true);
        }

        public void Hide()
        {
            this.constructorRoot.gameObject.SetActive(false);
        }

        MainGame mainGame;

        IEnumerator BeginScrollTask(float by)
        {
            float scrollTime = 1.0f;
            Vector3 fromPosition = this.itemRoot.localPosition;
            float timeLeft = 0;
            while (timeLeft < scrollTime)
            {
                timeLeft += Time.deltaTime;
                float fromFraction;
                if (timeLeft >= scrollTime)
                {
                    fromFraction = 1;
                }
                else
                {
                    // Moves in a straight line over one second; the final frame uses a fraction of
                    // 1, so the strip ends exactly at fromPosition plus by.
                    fromFraction = timeLeft / scrollTime;
                }
                this.itemRoot.transform.localPosition = fromPosition + fromFraction * new Vector3(by, 0, 0);
                yield return null;
            }

            // Clearing inScroll lets Update read input again, and returning to None may start a
            // helper timer.
            inScroll = false;
            stage = Stage.None;
        }

        void ScrollTo(Assets.Boat.Scripts.BoatPart.BoatPartType boatPartType)
        {
            float scrollTo;
            switch (boatPartType)
            {
                case BoatPart.BoatPartType.Mast:
                    scrollTo = flexibleCamera.width;
                    break;
                case BoatPart.BoatPartType.Sail:
                    scrollTo = flexibleCamera.width * 2;
                    break;
                case BoatPart.BoatPartType.Base:
                default:
                    scrollTo = 0;
                    break;
            }

            // The distance from the current offset to the page of that type. Example: with a width
            // of 1000 and an offset of 0, Sail gives by = -2000.
            float by = -scrollTo - itemRoot.transform.localPosition.x;
            ScrollBy(by);
        }

        public bool ScrollToSide(ScrolSide side)
        {
            // Returns false and does nothing when scrolling is locked, during training, or at the
            // edge page; returns true once a scroll has started.
            if (scrollLocked || inTraining) return false;

            float currentX = itemRoot.transform.localPosition.x;

            // Left stops when near 0, right when near the sail page at -2 × width.
            if (side == ScrolSide.Left && currentX > -10) return false;
            if (side == ScrolSide.Right && currentX < 10 - flexibleCamera.width * 2) return false;

            // Left moves the strip one width toward positive x, back toward the base page.
            float width = flexibleCamera.width * (side == ScrolSide.Left ? 1 : -1);
            ScrollBy(width);

            return true;
        }

        private void ScrollBy(float by)
        {
            // inScroll is set before the coroutine starts, so Update ignores input from this frame
            // on; the Scroll stage stops the helper timers.
            this.inScroll = true;
            stage = Stage.Scroll;
            StartCoroutine(BeginScrollTask(by));
        }

        public void SetScrollLock(bool locked)
        {
            scrollLocked = locked;
        }

        IEnumerator DeferredScroll()
        {
            float timeLeft = 0;
            // Waits timeBeforeAutoScroll seconds of frame time, then pages to the first part type
            // not yet installed.
            while (timeLeft < timeBeforeAutoScroll)
            {
                timeLeft += Time.deltaTime;
                yield return null;
            }

            ScrollToNextPart();
        }

        IEnumerator DeferredPlay()
        {
            float timeLeft = 0;
            while (timeLeft < timeBeforeAutoPlay)
            {
                timeLeft += Time.deltaTime;
                yield return null;
            }
            // Unlike Play below, this starts the game without touching btnPlay.
            this.mainGame.Play();

        }

        BoatPart.BoatPartType GetCurrentPart()
        {
            float currentX = itemRoot.localPosition.x;
            // The page is found by matching the offset within 0.001, so any position between
            // pages, such as mid-scroll, counts as Base.
            if (System.Math.Abs(currentX + 2 * flexibleCamera.width) < 0.001f) return BoatPart.BoatPartType.Sail;
            if (System.Math.Abs(currentX + flexibleCamera.width) < 0.001f) return BoatPart.BoatPartType.Mast;
            return BoatPart.BoatPartType.Base;
        }

        public Transform GetFirstTransformFor(BoatPart.BoatPartType boatPartType)
        {
            // Returns the first tile of the type in items order, or null when there is none.
            foreach (ConstructorItem itemObj in items)
            {
                if (itemObj.boatPart.boatPartType == boatPartType)
                {
                    return itemObj.transform;
                }
            }

            return null;
        }

        void ScrollToNextPart()
        {
            // The enum order Base, Mast, Sail decides which missing part comes first; when all are
            // installed, nothing scrolls.
            foreach (BoatPart.BoatPartType partType in System.Enum.GetValues(typeof(BoatPart.BoatPartType)))
            {
                if (!IsPartInstalled(partType))
                {
                    ScrollTo(partType);
                    break;
                }
            }
        }

        void RestartHelperTask()
        {
            StopHelperTask();
            if (stage == Stage.None)
            {
                StartHelperTask();
            }
        }

        void StopHelperTask()
        {
            // StopCoroutine with a name stops only coroutines started by that name, which is how
            // StartHelperTask launches these two.
            StopCoroutine("DeferredPlay");
            StopCoroutine("DeferredScroll");
        }

        void StartHelperTask()
        {
            StopHelperTask();
            // StartCoroutine cannot run on an inactive object, so nothing starts while the menu is
            // hidden.
            if (gameObject.activeInHierarchy)
            {
                // A ready boat gets auto-play. Otherwise auto-scroll starts only outside training,
                // and only when the part type of the page on show is already installed.
                if (BoatIsReady())
                {
                    StartCoroutine("DeferredPlay");
                }
                else if (!inTraining && IsPartInstalled(GetCurrentPart()))
                {
                    StartCoroutine("DeferredScroll");
                }
            }
        }

        public void Play()
        {
            this.btnPlay.SetActive(false);
            this.mainGame.Play();
        }

        public void LockAllItems()
        {
            foreach (ConstructorItem itemObj in items)
            {
                itemObj.locked = true;
            }
        }

        public void UnlockItems(BoatPart.BoatPartType type, int count)
        {
            int unlocked = 0;
            foreach (ConstructorItem itemObj in items)
            {
                if (itemObj.boatPart.boatPartType == type)
                {
                    itemObj.locked = false;
                    unlocked++;
                    // Unlocks the first count tiles of the type in items order. A count of zero or
                    // less never matches, so every tile of that type is unlocked.
                    if (unlocked == count) break;
                }
            }
        }

        public void UnlockItems(int count)
        {
            // Everything is locked first, so the result is exactly count open tiles per type, or
            // all of them where a type has fewer.
            LockAllItems();
            UnlockItems(BoatPart.BoatPartType.Base, count);
            UnlockItems(BoatPart.BoatPartType.Mast, count);
            UnlockItems(BoatPart.BoatPartType.Sail, count);
        }

        public void SetAvailable(BoatPart.BoatPartType type, bool available)
        {
            foreach (ConstructorItem itemObj in items)
            {
                if (itemObj.boatPart.boatPartType != type) continue;
                itemObj.available = available;
            }
        }
    }
}
