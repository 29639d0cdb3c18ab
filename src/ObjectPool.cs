/*
 * Reuses deactivated objects by keeping them in one list per object name and handing back the
 * oldest first, instantiating the prefab from Resources only when that name's list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps recycled objects by name; GetObj reuses one, or instantiates the prefab under
/// Resources/Prefabs with that name.
/// </summary>
public class ObjectPool
{
    private static ObjectPool instance;
    private Dictionary<string, List<GameObject>> pool = new Dictionary<string, List<GameObject>>();

    public static ObjectPool GetInstance()
    {
        if (instance == null)
        {
            instance = new ObjectPool();
        }
        return instance;
    }

    public GameObject GetObj(string name)
    {
        GameObject obj;
        // A pooled object is found only under the name it had when recycled, so a clone must be
        // renamed to the prefab's name, as SkinItemCol does, to be reused.
        if (pool.ContainsKey(name) && pool[name].Count > 0)
        {
            obj = pool[name][0];
            pool[name].RemoveAt(0);
        }
        else
        {
            obj = Object.Instantiate(Resources.Load<GameObject>("Prefabs/" + name));
        }
        obj.SetActive(true);
        return obj;
    }

    public void RecycleGameBoj(GameObject obj)
    {
        obj.SetActive(false);
        if (!pool.ContainsKey(obj.name))
        {
            pool.Add(obj.name, new List<GameObject>());
        }
        pool[obj.name].Add(obj);
    }
}
