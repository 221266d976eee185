/*
 * Shows one level entry as locked or unlocked and dims it when it is pay-locked. A tap asks the
 * grid to unlock by payment or selects the level. Press and drag events are passed on to the grid.
 */
using UnityEngine;

namespace Assets.Boat.Scripts.UI
{
    public class LevelButton : MonoBehaviour
    {
        public LevelGrid levelGrid;
        public TextMesh labelOpenShadow;
        public TextMesh labelCloseShadow;
        public TextMesh label;
        public GameObject contour;
        public GameObject circle;
        public int groupIndex;
        public int levelIndex;
        private bool locked;
        private bool payLock;
        public Renderer[] renderers;

        public void SetText(string text)
        {
            label.text = text;
            labelOpenShadow.text = text;
            labelCloseShadow.text = text;
        }

        public void Unlock()
        {
            locked = false;
            // The visuals change only when a circle is assigned. The locked flag is updated either
            // way.
            if (circle)
            {
                labelCloseShadow.gameObject.SetActive(false);
                labelOpenShadow.gameObject.SetActive(true);
                circle.SetActive(true);
                contour.SetActive(false);
            }
        }
        public void Lock()
        {
            locked = true;
            if (circle)
            {
                labelCloseShadow.gameObject.SetActive(true);
                labelOpenShadow.gameObject.SetActive(false);
                circle.SetActive(false);
                contour.SetActive(true);
            }
        }

        public void OnTap()
        {
            // Pay lock is checked first, so a pay-locked button asks for payment even when it is
            // also locked.
            if (payLock)
            {
                levelGrid.PayToUnlock();
            } else if (!locked)
            {
                levelGrid.SelectLevel(groupIndex, levelIndex);
            }
        }

        private void OnPress(bool pressed)
        {
            levelGrid.OnPress(pressed);
        }

        private void OnDrag(Vector2 delta)
        {
            levelGrid.OnDrag(delta);
        }

        public bool isPayLocked()
        {
            return payLock;
        }

        public void SetPayLock(bool locked)
        {
            payLock = locked;
            // A pay-locked button is drawn at half alpha. Reading renderer.material gives each
            // renderer its own material instance.
            float alpha = locked ? 0.5f : 1f;
            foreach (Renderer renderer in renderers)
            {
                Color col = renderer.material.color;
                col.a = alpha;
                renderer.material.color = col;
            }
        }
    }
}
