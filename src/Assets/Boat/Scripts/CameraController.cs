/*
 * Scrolls an endless background. The main camera's x follows target every frame. Three copies of
 * the current background prefab lie 2048 units apart and leapfrog, so one tile always lies on each
 * side of the camera. SetBackground has to fill the tile array before Update reads it.
 */
using UnityEngine;

namespace Assets.Boat.Scripts
{
    public class CameraController : MonoBehaviour
    {
        public string[] paths;
        public Transform bgRoot;
        public Transform target;

        public GameObject[] bgPrefabs = new GameObject[0];

        Transform[] fields = new Transform[3];
        int currentIndex = -1;

        public GameObject GetField(int index)
        {
            // A prefab set in the inspector is used first; otherwise the prefab is loaded from
            // Resources by the path at the same index.
            GameObject prefab = bgPrefabs[index];
            if (prefab) return prefab;
            return Resources.Load<GameObject>(paths[index]);
        }

        public void SetBackground(int index)
        {
            if (index == currentIndex) return;
            // Wraps the index: 4 with three prefabs selects prefab 1.
            index = index % this.bgPrefabs.Length;
            currentIndex = index;
            Helper.RemoveChildren(bgRoot);
            GameObject field = GetField(currentIndex);
            for (int i = 0; i < fields.Length; i++)
            {
                GameObject fieldObj = Instantiate(field) as GameObject;
                fieldObj.transform.parent = bgRoot;
                fields[i] = fieldObj.transform;
            }

            Reset();
        }

        public void Reset()
        {
            // Places the tiles left, centre and right around the origin, the order that
            // UpdateField keeps.
            fields[1].transform.position = Vector3.zero;
            fields[0].transform.position = new Vector3(-2048, 0, 0);
            fields[2].transform.position = new Vector3(2048, 0, 0);
        }

        public void UpdateField()
        {
            Vector3 cameraPosition = Camera.main.transform.position;
            cameraPosition.x = target.position.x;
            Camera.main.transform.position = cameraPosition;
            // When the camera passes the right tile's origin, the leftmost tile jumps 6144 (three
            // widths) to the far right and the array rotates, keeping the order left, centre,
            // right.
            if (cameraPosition.x > fields[2].position.x)
            {
                fields[0].position += Vector3.right * 6144;
                Transform last = fields[0];
                fields[0] = fields[1];
                fields[1] = fields[2];
                fields[2] = last;
            }
            else if (cameraPosition.x < fields[0].position.x)
            {
                // Mirrors the case above: the right tile jumps three widths to the left and
                // becomes the new left tile.
                fields[2].position -= Vector3.right * 6144;
                Transform last = fields[2];
                fields[2] = fields[1];
                fields[1] = fields[0];
                fields[0] = last;
            }
        }

        void Update()
        {
            UpdateField();
        }
    }
}
