/*
 * A memory card animated frame by frame in Update. A click or FlipBack starts a turn about Y that
 * swaps the sprite halfway and, if the card ends face up, reports it to CardController.OpenCard.
 * Begin and End are polled each frame: the first call starts a move, further calls return false
 * while it runs, and the call after Update marks it done clears the flags and returns true. _busy
 * and _done are shared by moves and flips, so only one runs at a time. Spin is a separate
 * animation that grows, turns and drifts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Card : MonoBehaviour
{
    public Sprite BackImage;
    public Sprite FrontImage;
    public Vector3 TablePosition;
    public Vector3 TableScale;
    public Vector3 Position;
    public int Type;
    public bool Opened;
    public bool FaceUp;

    private SpriteRenderer renderer;
    /// <summary>
    /// _busy marks a running move or flip. _done marks a finished move, or a flip past its halfway
    /// swap. _spining runs regardless of _busy.
    /// </summary>
    private bool _done = false, _busy = false, _fliping = false, _spining = false;
    private CardController _controller;

    /// <summary>
    /// Returns true so Begin and End can report completion in one statement.
    /// </summary>
    private bool _reset()
    {
        _done = false;
        _busy = false;
        return true;
    }

    public void setController(CardController controller)
    {
        _controller = controller;
        // Captures the scene layout that ResetCard restores. Position starts as this spot, so
        // Begin moves the card here. This method also fetches the renderer, so it must run before
        // any flip or ResetCard.
        TablePosition = transform.position;
        TableScale = transform.localScale;        
        renderer = GetComponent<SpriteRenderer>();
        Position = TablePosition;
    }

    public bool Begin(Vector3 from)
    {
        if (_done)
        {
            return _reset();
        }
        if (_busy)
        {
            return false;
        }
        // The card jumps to `from`, then Update moves it toward Position.
        transform.position = from;
        _busy = true;
        _done = false;
        return false;
    }

    public bool End(Vector3 to)
    {
        if (_done)
        {
            return _reset();
        }
        if (_busy)
        {
            return false;
        }
        // The new target also replaces Position for any later moves.
        Position = to;
        _busy = true;
        _done = false;
        return false;
    }

    public void OnMouseDown()
    {
        // A card cannot be flipped while dealing is in progress, once it is matched, while it is
        // face up, or mid-animation.
        if (_controller.givingCards) return;
        if (Opened) return;
        if (FaceUp) return;
        if (_busy) return;
        _fliping = true;
        _busy = true;
    }

    /// <summary>
    /// Starts the same flip as a click but skips those guards. The controller uses it to turn a
    /// mismatched pair face down.
    /// </summary>
    public void FlipBack()
    {
        _fliping = true;
        _busy = true;
    }

    public void ResetCard()
    {
        transform.position = TablePosition;
        transform.localScale = TableScale;
        transform.localRotation = Quaternion.identity;
        Opened = false;
        FaceUp = false;
        renderer.sprite = BackImage;
        _reset();
        _fliping = false;
        _spining = false;
    }

    private void _flip()
    {
        FaceUp = !FaceUp;
        if (FaceUp)
        {
            renderer.sprite = FrontImage;
        }
        else
        {
            renderer.sprite = BackImage;
        }
        // Setting -90° right after the swap, which reads back as 270°, keeps the card turning from
        // edge-on back to 0° with the new face showing.
        transform.localRotation = Quaternion.Euler(0, -90f, 0);
    }

    public void Spin()
    {
        _spining = true;
        _busy = false;
    }


    void Update()
    {
        if (_spining)
        {
            float spd = 10f;
            // Adds 10° per frame and swaps the face whenever the angle is within 10° of 90°.
            transform.localRotation = Quaternion.Euler(0, transform.localRotation.eulerAngles.y + spd, 0);            
            if (Mathf.Abs(transform.localRotation.eulerAngles.y - 90f) < 10f)
            {
                _flip();
            }
            if (transform.localScale.x < 1f)
            {
                // Grows x and y by 0.1 per frame until x reaches 1.
                transform.localScale = transform.localScale + new Vector3(spd / 100f, spd / 100f);
            }
            if ((transform.position - Position).magnitude > 0.1f)
            {
                transform.position = transform.position + (Position - transform.position) / 50f;
            }
        }
        if (!_busy) return;        
        if (_fliping)
        {
            float spd = 10f;
            transform.localRotation = Quaternion.Euler(0, transform.localRotation.eulerAngles.y + spd, 0);            
            if (!_done)
            {
                // Starting from 0°, the angle passes 90 on the tenth frame (at 100°), which
                // triggers the swap. Nine more frames take it from 270° to 360°, which reads as
                // about 0°.
                if (transform.localRotation.eulerAngles.y > 90)
                {
                    _done = true;
                    _flip();
                }
            }
            if (_done)
            {
                if (Mathf.Abs(transform.localRotation.eulerAngles.y) < 0.5f)
                {
                    _fliping = false;
                    _reset();

                    if (FaceUp)
                    {
                        _controller.OpenCard(this);
                    }
                }
            }            
        }
        else if ((transform.position - Position).magnitude > 0.1f)
        {
            // Halves the remaining distance each frame. From 8 units the distance goes 4, 2, 1,
            // 0.5, 0.25, 0.125, 0.0625, so the card arrives after seven frames.
            transform.position = transform.position + (Position - transform.position) / 2;
        }
        else
        {
            // Lets the next Begin or End call return true.
            _done = true;
        }
    }

}
