using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The floor points of a location's room where the free cats stand, and which of them are taken.
/// </summary>
public class LocationGrid
{
    private Vector3[] _nodes;
    private bool[] _occupied;

    public void InitializeNodes()
    {
        _nodes = new Vector3[]
        {
            new Vector3(-2.4f, -1.5f, 0), new Vector3(-0.8f, -1.5f, 0), new Vector3(0.8f, -1.5f, 0), new Vector3(2.4f, -1.5f, 0),
            new Vector3(-2.4f, -3f, 0), new Vector3(-0.8f, -3f, 0), new Vector3(0.8f, -3f, 0), new Vector3(2.4f, -3f, 0),
            new Vector3(-2.4f, -4.5f, 0), new Vector3(-0.8f, -4.5f, 0), new Vector3(0.8f, -4.5f, 0), new Vector3(2.4f, -4.5f, 0)
        };
        _occupied = new bool[_nodes.Length];
    }

    /// <summary>
    /// A random point that is neither taken nor the one a cat stands on or runs to.
    /// </summary>
    public int GetFreeNode(List<LocationCat> cats)
    {
        var free = new List<int>();
        for (int i = 0; i < _nodes.Length; i++)
        {
            if (!_occupied[i] && !cats.Exists(cat => cat.GetNodeIndex() == i))
                free.Add(i);
        }
        return free[Random.Range(0, free.Count)];
    }

    public void OccupyNode(int node)
    {
        _occupied[node] = true;
    }

    public void LeaveNode(int node)
    {
        if (node >= 0)
            _occupied[node] = false;
    }

    public Vector3 GetNode(int node)
    {
        return _nodes[node];
    }

    /// <summary>
    /// Nothing changes between frames: points are taken and left only through OccupyNode and LeaveNode.
    /// </summary>
    public void Update()
    {
    }
}
