/*
 * Keeps one child object per item under content. Setup only stores the count, and nothing changes
 * until RefreshData trims or appends cells at the end to match it, or InternalReload destroys
 * every cell and rebuilds them all.
 */
using System.Collections.Generic;
using UnityEngine;

public class InfinityScrollView : MonoBehaviour
{
    [SerializeField] private GameObject cellPrefab;
    [SerializeField] private Transform content;

    private int count;
    private List<GameObject> cells = new List<GameObject>();

    public void Setup(int count)
    {
        this.count = count;
    }

    public void InternalReload()
    {
        foreach (GameObject cell in cells)
        {
            Destroy(cell);
        }
        cells.Clear();
        RefreshData();
    }

    public void RefreshData()
    {
        // Trims from the end, so going from 5 cells to 3 destroys Cell 4 and then Cell 3.
        while (cells.Count > count)
        {
            Destroy(cells[cells.Count - 1]);
            cells.RemoveAt(cells.Count - 1);
        }
        while (cells.Count < count)
        {
            GameObject cell = cellPrefab != null ? Instantiate(cellPrefab) : new GameObject();
            cell.transform.SetParent(content, false);
            cell.name = "Cell " + cells.Count;
            cells.Add(cell);
        }
    }
}
