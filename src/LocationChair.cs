using UnityEngine;

/// <summary>
/// A chair of the room: it holds the cat seated on it, and becomes the active chair while the mouse is over it.
/// </summary>
public class LocationChair : MonoBehaviour
{
    public LocationController Controller;

    private Cat _cat;

    public Cat GetCat()
    {
        return _cat;
    }

    public void SetCat(Cat cat)
    {
        _cat = cat;
    }

    private void OnMouseEnter()
    {
        Controller.SetChairActive(this);
    }

    private void OnMouseExit()
    {
        Controller.SetChairInactive(this);
    }
}
