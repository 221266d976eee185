/*
 * Static helpers that the scene builders use to make game objects at local positions and give them
 * blank sprites of a set size, box colliders, text meshes, labels, audio clips and screen anchors.
 * A sprite's size in pixels is also its size in world units. Anchored reads the shared
 * anchorCamera field, so that field has to be set before any anchor is made.
 */
using Assets.CommonB;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Small builders for the scenes: objects, blank placeholder art, colliders, texts and clips.
    /// </summary>
    static class Art
    {
        public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
        {
            var go = new GameObject(name);
            // Without a parent the object stays a scene root, so the position set below is its
            // world position.
            if (parent)
            {
                go.transform.parent = parent;
            }
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        /// <summary>
        /// Passes on the parent's transform. Unlike the Transform overload, this one needs a real
        /// parent object.
        /// </summary>
        public static GameObject Go(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
        {
            return Go(name, parent.transform, x, y, z);
        }

        public static Sprite Blank(string name, float w, float h)
        {
            // The texture size is cut to whole pixels, while the rect keeps w and h as given. With
            // 1 pixel per unit and a centred pivot, Blank("x", 200, 40) makes a sprite 200 by 40
            // world units, centred on its object's origin.
            var texture = new Texture2D((int)w, (int)h) { name = name };
            var sprite = Sprite.Create(texture, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 1f);
            sprite.name = name;
            return sprite;
        }

        public static SpriteRenderer Pic(GameObject go, string art, float w, float h)
        {
            // Reuses a renderer already on the object, so a second Pic call replaces the sprite
            // instead of adding another renderer.
            var r = go.GetComponent<SpriteRenderer>() ?? go.AddComponent<SpriteRenderer>();
            r.sprite = Blank(art, w, h);
            return r;
        }

        public static BoxCollider Box(GameObject go, float w, float h)
        {
            var box = go.AddComponent<BoxCollider>();
            // A depth of 1 gives the flat box some thickness along z.
            box.size = new Vector3(w, h, 1);
            // What the game meets, it meets by trigger; only the boat and the water's edges are solid.
            box.isTrigger = true;
            return box;
        }

        /// <summary>
        /// A picture with a collider: what a button looks like to a tap.
        /// </summary>
        public static GameObject Button(string name, GameObject parent, float x, float y, float w = 160, float h = 80)
        {
            var go = Go(name, parent, x, y);
            Pic(go, "btn_" + name, w, h);
            Box(go, w, h);
            return go;
        }

        public static TextMesh Text(string name, GameObject parent, string text, float x = 0, float y = 0)
        {
            var go = Go(name, parent, x, y);
            var tm = go.AddComponent<TextMesh>();
            tm.text = text;
            return tm;
        }

        public static TextMeshSet Label(string name, GameObject parent, float x = 0, float y = 0)
        {
            var tm = Text(name, parent, "", x, y);
            var set = tm.gameObject.AddComponent<TextMeshSet>();
            // The set holds just the label's own text mesh.
            set.textmeshes = new[] { tm };
            return set;
        }

        public static AudioClip Clip(string name)
        {
            return new AudioClip(name);
        }

        /// <summary>
        /// The camera that anchors made by Anchored keep to.
        /// </summary>
        public static Assets.CommonB.UI.FlexibleCamera anchorCamera;

        /// <summary>
        /// The anchor takes whatever anchorCamera holds at the moment of the call, and it stores dx
        /// and dy as its indent from the chosen edges. The method returns the component it was
        /// given, so calls can be chained.
        /// </summary>
        public static T Anchored<T>(T component, Assets.CommonB.UI.Anchor.EdgeHor hor, Assets.CommonB.UI.Anchor.EdgeVert vert, float dx, float dy) where T : Component
        {
            var anchor = component.gameObject.AddComponent<Assets.CommonB.UI.Anchor>();
            anchor.flexibleCamera = anchorCamera;
            anchor.hor = hor;
            anchor.vert = vert;
            anchor.indent = new Vector2(dx, dy);
            return component;
        }
    }
}
