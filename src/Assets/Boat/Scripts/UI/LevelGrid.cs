using System.Collections.Generic;
using UnityEngine;

namespace Assets.Boat.Scripts.UI
{
    /// <summary>
    /// The level buttons, one page per level group; a sideways drag turns the page.
    /// </summary>
    public class LevelGrid : MonoBehaviour
    {
        public Main main;
        public LevelButton buttonPrefab;
        public Transform pagesRoot;
        public int columns = 5;
        public Vector2 spacing = new Vector2(150, 150);

        /// <summary>
        /// Screen pixels a press must travel sideways before the page turns.
        /// </summary>
        public float dragThreshold = 100;

        private readonly List<GameObject> pages = new List<GameObject>();
        private readonly List<LevelButton[]> buttons = new List<LevelButton[]>();
        private int currentPage;
        private float dragDistance;
        private bool pageTurned;

        public void ClearPages()
        {
            foreach (GameObject page in pages)
            {
                if (page)
                {
                    // Destroyed at once, so the new pages built right after are the only ones.
                    DestroyImmediate(page);
                }
            }
            pages.Clear();
            buttons.Clear();
            currentPage = 0;
        }

        /// <summary>
        /// Adds a page of locked buttons labelled 1..count, in rows of `columns` read from the top
        /// left, the grid centred on the page.
        /// </summary>
        public void AddGroup(int count, string name)
        {
            var groupIndex = pages.Count;
            var page = new GameObject(name);
            page.transform.parent = pagesRoot ? pagesRoot : transform;
            page.transform.localPosition = Vector3.zero;
            page.transform.localScale = Vector3.one;

            var usedColumns = Mathf.Max(1, Mathf.Min(columns, count));
            var rows = (count + usedColumns - 1) / usedColumns;
            var group = new LevelButton[count];
            for (var i = 0; i < count; i++)
            {
                var column = i % usedColumns;
                var row = i / usedColumns;
                var button = Instantiate(buttonPrefab) as LevelButton;
                button.gameObject.name = "level" + (i + 1);
                button.transform.parent = page.transform;
                button.transform.localPosition = new Vector3(
                    (column - (usedColumns - 1) / 2f) * spacing.x,
                    ((rows - 1) / 2f - row) * spacing.y,
                    0);
                button.transform.localScale = buttonPrefab.transform.localScale;
                // The prefab may be an inactive template in the scene.
                button.gameObject.SetActive(true);

                button.levelGrid = this;
                button.groupIndex = groupIndex;
                button.levelIndex = i;
                button.SetText((i + 1).ToString());
                button.Lock();
                group[i] = button;
            }
            pages.Add(page);
            buttons.Add(group);
        }

        public void UnlockLevel(int group, int level)
        {
            var button = GetButton(group, level);
            if (button)
            {
                button.Unlock();
            }
        }

        /// <summary>
        /// Activates the page with that index and hides the others.
        /// </summary>
        public void ShowPage(int index)
        {
            currentPage = index;
            for (var i = 0; i < pages.Count; i++)
            {
                pages[i].SetActive(i == index);
            }
        }

        public void SetPayLock(int group, int level, bool value)
        {
            var button = GetButton(group, level);
            if (button)
            {
                button.SetPayLock(value);
            }
        }

        /// <summary>
        /// False for a level that does not exist, such as the one after the last level.
        /// </summary>
        public bool IsLevelPayLocked(int group, int level)
        {
            var button = GetButton(group, level);
            return button != null && button.isPayLocked();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void SelectLevel(int group, int level)
        {
            if (!main)
            {
                main = FindObjectOfType(typeof(Main)) as Main;
            }
            main.StartLevel(group, level);
        }

        public void PayToUnlock()
        {
            if (!main)
            {
                main = FindObjectOfType(typeof(Main)) as Main;
            }
            main.ShowPayPanel();
        }

        /// <summary>
        /// Sent on by the buttons, or received by the grid's own collider; a new press starts a
        /// new drag.
        /// </summary>
        public void OnPress(bool pressed)
        {
            if (pressed)
            {
                dragDistance = 0;
                pageTurned = false;
            }
        }

        /// <summary>
        /// A drag to the left shows the next page, to the right the previous one; one turn per
        /// press.
        /// </summary>
        public void OnDrag(Vector2 delta)
        {
            if (pageTurned)
            {
                return;
            }
            dragDistance += delta.x;
            if (Mathf.Abs(dragDistance) < dragThreshold)
            {
                return;
            }
            pageTurned = true;
            var page = dragDistance < 0 ? currentPage + 1 : currentPage - 1;
            page = Mathf.Clamp(page, 0, pages.Count - 1);
            if (page != currentPage)
            {
                ShowPage(page);
            }
        }

        private LevelButton GetButton(int group, int level)
        {
            if (group < 0 || group >= buttons.Count)
            {
                return null;
            }
            var groupButtons = buttons[group];
            if (level < 0 || level >= groupButtons.Length)
            {
                return null;
            }
            return groupButtons[level];
        }
    }
}
