/*
 * On each enable, sets a sibling TextMeshSet's text to the Lang entry for key; without a Lang or a
 * TextMeshSet, it does nothing.
 */
using System;
using UnityEngine;

namespace Assets.CommonB
{
    public class LocalizeB : MonoBehaviour
    {
        public Lang lang;
        public string key;

        private void OnEnable()
        {
            this.OnLocalize();
        }

        private void OnLocalize()
        {
            if (this.lang == null)
            {
                return;
            }
            TextMeshSet tms = GetComponent<TextMeshSet>();
            if (tms != null)
            {
                tms.text = this.lang.Get(this.key);
            }
        }
    }
}
