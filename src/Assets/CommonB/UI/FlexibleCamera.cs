using System;
using UnityEngine;

namespace Assets.CommonB.UI
{
    /// <summary>
    /// Fits the fixed rectangle into the screen's aspect: a wider screen shows more width, a
    /// taller one more height. The camera's orthographic size follows.
    /// </summary>
    public class FlexibleCamera : MonoBehaviour
    {
        public int fixedWidth = 1024;
        public int fixedHeight = 768;

        /// <summary>
        /// Raised when the visible size changes, for example when fixedWidth or the screen changes.
        /// </summary>
        public event Action OnChangeSize;

        private float lastWidth;
        private float lastHeight;

        /// <summary>
        /// The visible world width, read from the screen each time.
        /// </summary>
        public float width
        {
            get
            {
                float screenRatio = (float)Screen.width / Screen.height;
                float fixedRatio = (float)this.fixedWidth / this.fixedHeight;
                if (screenRatio >= fixedRatio)
                {
                    return this.fixedHeight * screenRatio;
                }
                return this.fixedWidth;
            }
        }

        /// <summary>
        /// The visible world height, read from the screen each time.
        /// </summary>
        public float height
        {
            get
            {
                float screenRatio = (float)Screen.width / Screen.height;
                float fixedRatio = (float)this.fixedWidth / this.fixedHeight;
                if (screenRatio >= fixedRatio)
                {
                    return this.fixedHeight;
                }
                return this.fixedWidth / screenRatio;
            }
        }

        private void Awake()
        {
            this.UpdateSize();
        }

        private void Update()
        {
            this.UpdateSize();
        }

        private void UpdateSize()
        {
            float w = this.width;
            float h = this.height;
            if (w == this.lastWidth && h == this.lastHeight)
            {
                return;
            }
            this.lastWidth = w;
            this.lastHeight = h;

            Camera cam = GetComponent<Camera>();
            if (cam)
            {
                cam.orthographicSize = h / 2f;
            }

            if (OnChangeSize != null)
            {
                OnChangeSize();
            }
        }
    }
}
