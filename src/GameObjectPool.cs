using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps finished effect objects under this object, inactive, and hands them out again for the
/// prefab they were made from.
/// </summary>
public class GameObjectPool : MonoBehaviour
{
    public static GameObjectPool instance;

    Dictionary<GameObject, Queue<GameObject>> pools = new Dictionary<GameObject, Queue<GameObject>>();
    Dictionary<GameObject, GameObject> prefabs = new Dictionary<GameObject, GameObject>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A pooled copy of the prefab, or a new one, active at the position under the parent.
    /// </summary>
    public GameObject GetPooltransform(GameObject prefab, Vector3 position, Transform parent)
    {
        Queue<GameObject> pool;
        GameObject go;
        if (pools.TryGetValue(prefab, out pool) && pool.Count > 0)
        {
            go = pool.Dequeue();
            go.transform.SetParent(parent);
            go.transform.position = position;
            go.SetActive(true);
        }
        else
        {
            go = Instantiate(prefab, position, Quaternion.identity, parent);
            prefabs[go] = prefab;
        }
        return go;
    }

    public void IntoPool(GameObject go)
    {
        go.SetActive(false);
        GameObject prefab;
        if (!prefabs.TryGetValue(go, out prefab))
            return;
        if (!pools.ContainsKey(prefab))
            pools[prefab] = new Queue<GameObject>();
        pools[prefab].Enqueue(go);
    }
}
