using System;
using UnityEngine;

/// <summary>
/// A found cat in the room. It stands on a floor point of the grid and runs to another one jump by jump;
/// dragged onto an empty chair it sits there and works while the location searches.
/// </summary>
public class LocationCat : MonoBehaviour
{
    //distance covered by one run cycle
    private const float JumpLength = 1.5f;

    private LocationController _controller;
    private Cat _cat;
    private CatAnimator _animator;
    private int _nodeIndex = -1;
    private Vector3 _nodePosition;
    private LocationChair _chair;
    private bool _held;
    private bool _working;

    public void Initialize(LocationController controller, Cat cat, Vector3 position)
    {
        _controller = controller;
        _cat = cat;
        _animator = GetComponent<CatAnimator>();
        _animator.Initialize(cat.CatSkeleton);
        transform.localPosition = position;
        _nodePosition = position;
        _animator.Rest();
    }

    public void SetNodeIndex(int node)
    {
        _nodeIndex = node;
    }

    public int GetNodeIndex()
    {
        return _nodeIndex;
    }

    /// <summary>
    /// Runs to the floor point jump by jump, one jump each run cycle, then rests there.
    /// </summary>
    public void MoveTo(Vector3 position, int node)
    {
        SetNodeIndex(node);
        _nodePosition = position;
        _animator.SubscribeToRunCycle(Jump);
        _animator.Run();
    }

    private void Jump()
    {
        var way = _nodePosition - transform.localPosition;
        if (way.magnitude > JumpLength)
        {
            transform.localPosition += way / way.magnitude * JumpLength;
            return;
        }
        transform.localPosition = _nodePosition;
        _animator.SubscribeToRunCycle(null);
        _animator.Rest();
    }

    /// <summary>
    /// Sits in the controller's active chair.
    /// </summary>
    public void SitInChair()
    {
        Sit(_controller.ActiveChair);
    }

    private void Sit(LocationChair chair)
    {
        _chair = chair;
        chair.SetCat(_cat);
        transform.position = chair.transform.position;
        _animator.SitInChair();
        _controller.ChairsStateUpdate();
    }

    public void LeaveChair()
    {
        _chair = null;
        _working = false;
    }

    public void Work(Action spinGlobe)
    {
        _working = true;
        _animator.Work(spinGlobe);
    }

    public void StopWork()
    {
        _working = false;
        _animator.SitInChair();
    }

    /// <summary>
    /// True while the cat is not free to wander: seated in a chair or held.
    /// </summary>
    public bool IsIdle()
    {
        return _held || _chair != null;
    }

    public bool IsWorking()
    {
        return _working;
    }

    private void OnMouseDown()
    {
        //a seated cat stays until the search it started is taken
        if (_chair != null && _controller.GetWorkTimer() != null)
            return;
        if (_chair != null)
        {
            _chair.SetCat(null);
            _controller.ChairsStateUpdate();
        }
        _held = true;
        _animator.SubscribeToRunCycle(null);
        _animator.PickUp();
    }

    private void Update()
    {
        if (!_held)
            return;
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePosition.z = 0;
        transform.position = mousePosition;
    }

    /// <summary>
    /// Over an empty active chair the cat sits in it; else it goes back to its chair or its floor point.
    /// </summary>
    private void OnMouseUp()
    {
        if (!_held)
            return;
        _held = false;
        var chair = _controller.ActiveChair;
        if (chair != null && chair.GetCat() == null)
        {
            if (_chair == null)
                _controller.FreeGridNode(_nodeIndex);
            SitInChair();
        }
        else if (_chair != null)
        {
            Sit(_chair);
        }
        else
        {
            MoveTo(_nodePosition, _nodeIndex);
        }
    }
}
