/*
 * Pins the object to one corner of a FlexibleCamera's visible area, using the camera assigned in
 * the field or else the first active one in the scene, and moves it again whenever that camera
 * raises OnChangeSize. Start subscribes to the event and OnDestroy unsubscribes, so a destroyed
 * anchor is not called back.
 */
using System;
using UnityEngine;

namespace Assets.CommonB.UI
{
    /// <summary>
    /// Keeps the object at an edge of a FlexibleCamera's view, moved by indent (so an inward indent
    /// is negative at Right and Top).
    /// </summary>
    public class Anchor : MonoBehaviour
    {
        public enum EdgeHor
        {
            Left,
            Right
        }

        public enum EdgeVert
        {
            Top,
            Bottom
        }

        public EdgeHor hor;
        public EdgeVert vert;
        public Vector2 indent;

        /// <summary>
        /// Found in the scene when not assigned.
        /// </summary>
        public FlexibleCamera flexibleCamera;

        private void Start()
        {
            this.FindAndSetInNotNull(ref this.flexibleCamera);
            if (this.flexibleCamera)
            {
                this.flexibleCamera.OnChangeSize += this.UpdatePosition;
            }
            this.UpdatePosition();
        }

        private void OnDestroy()
        {
            if (this.flexibleCamera)
            {
                this.flexibleCamera.OnChangeSize -= this.UpdatePosition;
            }
        }

        public void UpdatePosition()
        {
            // Looked up again here because UpdatePosition is public and may run before Start has
            // filled the field.
            this.FindAndSetInNotNull(ref this.flexibleCamera);
            if (!this.flexibleCamera)
            {
                return;
            }
            Vector3 center = this.flexibleCamera.transform.position;
            float halfWidth = this.flexibleCamera.width / 2f;
            float halfHeight = this.flexibleCamera.height / 2f;

            Vector3 position = this.transform.position;
            // For example, with the camera at x = 0, a width of 1024, hor Right and indent.x =
            // -20, x = 0 + 512 - 20 = 492; z keeps its current value.
            position.x = center.x + (this.hor == EdgeHor.Left ? -halfWidth : halfWidth) + this.indent.x;
            position.y = center.y + (this.vert == EdgeVert.Bottom ? -halfHeight : halfHeight) + this.indent.y;
            this.transform.position = position;
        }
    }
}
