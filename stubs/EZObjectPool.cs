// Stand-in for EZObjectPools.EZObjectPool: a component whose children are copies of a template,
// made when it wakes. A pool marked autoResize adds a copy when none is free.
using UnityEngine;

namespace EZObjectPools
{
    public class EZObjectPool : MonoBehaviour
    {
        public GameObject template;
        public int poolSize = 10;
        public bool autoResize;

        void Awake()
        {
            if (template == null) return;
            for (int i = 0; i < poolSize; i++) Instantiate(template, transform).SetActive(false);
        }

        public bool TryGetNextObject(Vector3 position, Quaternion rotation) => TryGetNextObject(position, rotation, out _);

        // Activates a free copy at the given place and says whether it found one.
        public bool TryGetNextObject(Vector3 position, Quaternion rotation, out GameObject obj)
        {
            foreach (Transform t in transform)
            {
                if (t.gameObject.activeSelf) continue;
                obj = t.gameObject;
                t.position = position;
                t.rotation = rotation;
                obj.SetActive(true);
                return true;
            }
            obj = null;
            if (!autoResize || template == null) return false;
            obj = Instantiate(template, position, rotation, transform);
            return true;
        }
    }
}
