/*
 * One tile of the construction menu for a BoatPart. Make builds it in code with a SpriteRenderer,
 * a BoxCollider sized to the menu sprite for raycasts, and a lock overlay child. The sprite on
 * show doubles as state: sprites[0] is the normal menu sprite, sprites[1] the glow one, and
 * IsActive tests which of them is shown. MayBeDrag also needs the tile to be available and
 * unlocked.
 */
using UnityEngine;

namespace Assets.Boat.Scripts
{
    public class ConstructorItem : MonoBehaviour
    {
        readonly Color C_AV = Color.white;
        readonly Color C_UNAV = new Color(1, 1, 1, 0.5f);

        public Sprite[] sprites;
        public GameObject lockObject;
        public bool _available;
        public bool _locked;

        public BoatPart boatPart;

        public static ConstructorItem Make(Transform root, BoatPart part, GameObject lockPrefab)
        {
            GameObject itemObj = new GameObject(part.gameObject.name);
            SpriteRenderer spriteRenderer = itemObj.AddComponent<SpriteRenderer>();
            BoxCollider boxCollider = itemObj.AddComponent<BoxCollider>();
            Vector3 partBound = part.menuTexture.bounds.size;
            boxCollider.size = new Vector3(partBound.x, partBound.y, 1);
            ConstructorItem item = itemObj.AddComponent<ConstructorItem>();
            item.sprites = new Sprite[] { part.menuTexture, part.menuGlowTexture };
            item.SwitchActive();

            GameObject lockObj = Instantiate(lockPrefab) as GameObject;
            lockObj.transform.parent = itemObj.transform;
            item.lockObject = lockObj;
            // Moves the lock overlay 0.1 toward negative z relative to the item.
            lockObj.transform.localPosition += new Vector3(0, 0, -0.1f);
            item.boatPart = part;

            itemObj.transform.parent = root;
            return item;
        }

        public void SwitchActive()
        {
            GetComponent<SpriteRenderer>().sprite = sprites[0];
        }

        public void SwitchInActive()
        {
            GetComponent<SpriteRenderer>().sprite = sprites[1];
        }

        /// <summary>
        /// An installed tile keeps the glow sprite, so it is no longer active and cannot be dragged
        /// again.
        /// </summary>
        public bool IsActive()
        {
            return GetComponent<SpriteRenderer>().sprite == sprites[0];
        }

        public bool MayBeDrag()
        {
            return IsActive() && available && !locked;
        }

        public bool available
        {
            get { return _available; }
            set
            {
                _available = value;
                // renderer.material gives the tile its own material instance, so only this tile
                // drops to half alpha when it is unavailable.
                renderer.material.color = value ? C_AV : C_UNAV;
            }
        }

        public bool locked
        {
            get { return _locked; }
            set
            {
                _locked = value;
                lockObject.SetActive(value);
            }
        }
    }
}
