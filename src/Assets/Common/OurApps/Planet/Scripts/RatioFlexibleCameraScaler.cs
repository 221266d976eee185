/*
 * Adapts the layout once, in Awake. It shrinks the FlexibleCamera's fixed size on physically small
 * screens and, when customAnchorOnIPhone is set and the screen is wider than normalRatio, moves
 * buttonAnchor to the bottom-right corner. flexibleCamera must be assigned, and buttonAnchor must
 * be too when the flag is set.
 */
using Assets.CommonB;
using Assets.CommonB.UI;
using UnityEngine;

namespace Assets.Common.OurApps.Planet.Scripts
{
    public class RatioFlexibleCameraScaler : MonoBehaviour
    {
        public FlexibleCamera flexibleCamera;
        public bool customAnchorOnIPhone;
        public float normalRatio = 1.34f;

        public Anchor buttonAnchor;

        void Awake()
        {
            DoScale();
        }

        private float GetCurrentRatio()
        {
            return (float)Screen.width / Screen.height;
        }

        private float CalcScale()
        {
            var dpi = Screen.dpi;
            var h = Screen.height;
            if(dpi > 0)
            {
                var inch = h/dpi;

                // Linear in screen height in inches and above 1 only below about 5.8 inches: 640
                // px at 326 dpi is 1.96 inches, which gives a scale of about 1.2.
                var scale = inch*(-0.05181f) + 1.301554f;

                return scale;
            }

            // An unknown dpi of 0 leaves the sizes unchanged.
            return 1f;
        }

        private void DoScale()
        {
            var ratio = GetCurrentRatio();
            var scale = CalcScale();

            if(scale > 1f)
            {
                var k = 1/scale;
                flexibleCamera.fixedWidth = (int)(flexibleCamera.fixedWidth * k);
                flexibleCamera.fixedHeight = (int)(flexibleCamera.fixedHeight * k);
            }

            if (customAnchorOnIPhone && ratio > normalRatio)
            {
                // An indent is negated only when its edge is about to change to Right or Bottom;
                // indents already on those edges are kept.
                buttonAnchor.indent.x = buttonAnchor.hor == Anchor.EdgeHor.Right ? buttonAnchor.indent.x : -buttonAnchor.indent.x;
                buttonAnchor.indent.y = buttonAnchor.vert == Anchor.EdgeVert.Bottom ? buttonAnchor.indent.y : -buttonAnchor.indent.y;

                buttonAnchor.vert = Anchor.EdgeVert.Bottom;
                buttonAnchor.hor = Anchor.EdgeHor.Right;
                buttonAnchor.UpdatePosition();
            }
        }
    }
}
