/*
 * Instantiates each listed prefab once when the component wakes while enabled. Entries that
 * already hold an instance or have no prefab are skipped. Each copy is named after its prefab and
 * stored back in its entry, so a later Awake leaves it alone.
 */
using UnityEngine;

public class CreateOnAwake : MonoBehaviour
{
    public prefabRef[] prefabs = new prefabRef[0];
    [System.Serializable]
    public class prefabRef
    {
        public GameObject prefab;

        public bool toMainRoot;

        public GameObject instance;

        public Vector3 localPosition = Vector3.zero;
        public Vector3 localRotation = Vector3.zero;
        public Vector3 localScale = Vector3.one;


    }
    public void Awake()
    {
        if (!enabled)
            return;
        foreach (var p in prefabs)
        {
            if (p.instance != null)
                continue;

            if (p.prefab == null)
                continue;

            p.instance = gameObject;
            var obj = p.instance = Instantiate(p.prefab) as GameObject;
            obj.name = p.prefab.name;

            // Only child copies get the entry's local position, Euler rotation and scale; root
            // copies keep their spawned transform and only gain the "_inst_" name prefix.
            if (!p.toMainRoot)
            {
                obj.transform.parent = transform;
                obj.transform.localPosition = p.localPosition;
                obj.transform.localRotation = Quaternion.Euler(p.localRotation);
                obj.transform.localScale = p.localScale;
            }
            else
                obj.name = "_inst_" + obj.name;

        }
    }
}
