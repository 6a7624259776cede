/*
 * Pre-creates inactive copies of a prefab under a parent. GetObject hands out the first inactive
 * one by activating it, and an object becomes available again once it is deactivated.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObtasclePool
{
    private List<GameObject> pool = new List<GameObject>();

    public void InStance(GameObject prefab, int count, Transform parent)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject obj = Object.Instantiate(prefab, parent);
            obj.SetActive(false);
            pool.Add(obj);
        }
    }

    public void Clear()
    {
        pool.Clear();
    }

    public void SetActive(bool value)
    {
        foreach (GameObject obj in pool)
        {
            obj.SetActive(value);
        }
    }

    public GameObject GetObject()
    {
        foreach (GameObject obj in pool)
        {
            if (!obj.activeSelf)
            {
                obj.SetActive(true);
                return obj;
            }
        }
        // When every pooled object is active this returns null rather than growing the pool.
        return null;
    }
}
