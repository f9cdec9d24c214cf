// Stand-in for the TrashMan object-pool library: spawn reuses a despawned live copy of the prefab,
// or instantiates one, then places and activates it; despawn deactivates a copy and keeps it.
using System.Collections.Generic;
using UnityEngine;

public static class TrashMan
{
    static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
    static readonly List<GameObject> despawned = new List<GameObject>();

    public static GameObject spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        despawned.RemoveAll(go => go == null);
        var copy = despawned.Find(go => prefabOf[go] == prefab);
        if (copy == null)
        {
            copy = Object.Instantiate(prefab, position, rotation);
            prefabOf[copy] = prefab;
        }
        else
        {
            despawned.Remove(copy);
            copy.transform.position = position;
        }
        copy.SetActive(true);
        return copy;
    }

    public static void despawn(GameObject go)
    {
        go.SetActive(false);
        if (!despawned.Contains(go))
            despawned.Add(go);
    }
}
