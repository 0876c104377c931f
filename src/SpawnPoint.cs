/*
 * Spawns a prefab loaded from Resources at this object's position and rotation, and gives it this
 * point's Tag as its SpawnTag. Disabled points and empty paths spawn nothing.
 */
using UnityEngine;

class SpawnPoint : MonoBehaviour
{
    public string PrefabPath;

    public string Tag;

    public SpawnPointType SpawnPointType = SpawnPointType.Enemy;

    public void Spawn()
    {
        if (!enabled)
        {
            return;
        }
        if (string.IsNullOrEmpty(PrefabPath))
        {
            return;
        }
        Spawn(PrefabPath, transform.position, transform.rotation, Tag);
    }

    static GameObject Spawn(string prefabPath, Vector3 position, Quaternion rotation, string spawnTag)
    {
        // A path that loads nothing throws instead of returning null. The prefab must carry an
        // ISpawnable, since its SpawnTag is set right after instantiating.
        var go = Resources.Load<GameObject>(prefabPath);
        if (!go)
        {
            throw new System.Exception("Failed to load prefab on spawn: " + prefabPath);
        }
        var instance = GameObject.Instantiate(go, position, rotation);
        var spawnable = instance.GetComponent<ISpawnable>();
        spawnable.SpawnTag = spawnTag;
        return instance;
    }

    void Start()
    {

    }

    void Update()
    {
    }
}
