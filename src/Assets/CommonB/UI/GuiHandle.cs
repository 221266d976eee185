using System;
using UnityEngine;

namespace Assets.CommonB.UI
{
    /// <summary>
    /// Touch input through its camera. The object under a press gets OnPress(true); moving while
    /// held gives it OnDrag(delta in screen pixels); the release gives OnPress(false), then OnTap()
    /// when the pointer did not move.
    /// </summary>
    public class GuiHandle : MonoBehaviour
    {
        public class TouchData
        {
            /// <summary>
            /// The pointer position in screen pixels.
            /// </summary>
            public Vector2 position;
        }

        /// <summary>
        /// The current pointer, updated every frame before any message is sent.
        /// </summary>
        public static TouchData currentTouchData = new TouchData();

        private Camera guiCamera;
        private GameObject pressed;
        private bool dragged;
        private Vector2 lastPosition;

        private void Awake()
        {
            this.guiCamera = GetComponent<Camera>();
        }

        private void Update()
        {
            Vector3 mousePosition = Input.mousePosition;
            Vector2 position = mousePosition;
            currentTouchData.position = position;

            if (Input.GetMouseButtonDown(0))
            {
                this.pressed = null;
                this.dragged = false;
                this.lastPosition = position;

                RaycastHit hit;
                if (this.guiCamera && Physics.Raycast(this.guiCamera.ScreenPointToRay(mousePosition), out hit))
                {
                    this.pressed = hit.collider.gameObject;
                    this.pressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                }
            }
            else if ((Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)) && this.pressed)
            {
                // A move in the frame of the release still counts as a drag.
                Vector2 delta = position - this.lastPosition;
                this.lastPosition = position;
                if (delta != Vector2.zero)
                {
                    this.dragged = true;
                    this.pressed.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                // The pressed object may have been destroyed meanwhile.
                if (this.pressed)
                {
                    GameObject target = this.pressed;
                    target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                    if (!this.dragged && target)
                    {
                        target.SendMessage("OnTap", SendMessageOptions.DontRequireReceiver);
                    }
                }
                this.pressed = null;
                this.dragged = false;
            }
        }
    }
}
