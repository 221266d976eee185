using System;
using UnityEngine;

namespace Assets.CommonB
{
    /// <summary>
    /// Shows one text on several text meshes, such as a label and its shadow.
    /// </summary>
    public class TextMeshSet : MonoBehaviour
    {
        public TextMesh[] textmeshes;

        private string currentText;

        /// <summary>
        /// Sets every assigned text mesh; returns the text set last.
        /// </summary>
        public string text
        {
            get
            {
                return this.currentText;
            }
            set
            {
                this.currentText = value;
                if (this.textmeshes == null)
                {
                    return;
                }
                foreach (TextMesh textMesh in this.textmeshes)
                {
                    if (textMesh)
                    {
                        textMesh.text = value;
                    }
                }
            }
        }
    }
}
