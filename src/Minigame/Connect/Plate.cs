/*
 * One grid cell of the connect game: it holds an object of some type, is impassable (type 31) or
 * stays empty (type -1), and its child renderer draws the piece of line passing through it.
 * MapController calls SetController once, then SetType and SetPosition each round, Begin to drop
 * the plate in and Reset to clear it. Mouse events do the drawing: pressing on an object starts
 * that type's path, and entering neighbouring cells extends it through shared state on the
 * controller until another object of the same type is reached.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace Minigame.Connect
{ 
    public class Plate : MonoBehaviour {
        public int Type = -1;
        /// <summary>
        /// Type of the path whose line currently runs through this cell, or -1 when none does.
        /// </summary>
        public int child_type = -1;
        public Sprite ColourImage;
        public Sprite DefaultImage;
        /// <summary>
        /// Local position and scale captured in SetController and restored by Reset.
        /// </summary>
        private Vector3 TablePosition;
        private Vector3 TableScale;
        private Vector2 MapPosition;
        /// <summary>
        /// Resting place the drop-in animation moves toward; MapController reads its x and y.
        /// </summary>
        public Vector3 Position;
        private Vector3 _targetPosition;
        private SpriteRenderer _child;
        /// <summary>
        /// Clone of _child that shows the object or impassable sprite; it is made on the first
        /// SetType.
        /// </summary>
        private SpriteRenderer _child_object;
        private bool _done;
        private bool _busy;
        private bool _ending;
        private MapController _controller;
        /// <summary>
        /// Grid point the line enters this cell from; Vector2.zero means none yet.
        /// </summary>
        private Vector2 _sourceLine;

        /// <summary>
        /// Returns true so Begin can clear _done and report the drop finished in one statement.
        /// </summary>
        private bool _reset()
        {
            _done = false;
            return true;
        }

        public void SetController(MapController controller)
        {
            _controller = controller;
            TablePosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
            TableScale = transform.localScale;
            _child =  transform.GetChild(0).GetComponent<SpriteRenderer>();
            _child.transform.localPosition = new Vector3(0, 0, -0.1f);
            _child.sortingOrder = 6;
            Position = TablePosition;
            Type = -1;
        }

        public bool Begin(Vector3 from)
        {
            // Update sets _done once the plate is within 7 units of its place; this call then
            // reports the drop finished and clears the flag.
            if (_done)
            {
                return _reset();
            }
            if (_busy)
            {
                return false;
            }
            // The first call only starts the move and returns false, so Begin must be called again
            // on later frames.
            transform.localPosition = from;
            _targetPosition = Position;
            _done = false;
            _busy = true;
            _ending = false;
            return false;
        }

        public bool End(Vector3 to)
        {
            return true;
        }

        public void OnMouseDown()
        {
            // Empty and impassable cells cannot start a path.
            if (Type != -1 && Type != 31)
            {
                _controller.CurrentType = Type;
                _controller.LastPoint = MapPosition;
                _controller.LastPlate = this;
                _controller.Drawing = true;
                _controller.StartType = Type;
                // Tapping an object again discards the line already drawn for its type and starts
                // a new path with this plate first.
                foreach (var plate in _controller.Paths[Type])
                {
                    plate.RemoveChild();
                }
                _controller.Paths[Type].Clear();
                _controller.Paths[Type].Add(this);
            }
        }

        public void RemoveChild()
        {
            child_type = -1;
            _child.gameObject.SetActive(false);
        }

        public void OnMouseEnter()
        {
            if (!_controller.Drawing)
            {
                return;
            }
            if (_controller.LastPlate == this)
            {
                return;
            }
            // Entering an impassable cell only shrinks it (OnMouseExit restores it), and LastPoint
            // does not advance, so the line cannot pass through.
            if (Type == 31)
            {
                LeanTween.scale(gameObject, Constants.VectorOne * 0.5f, 0.5f).setEaseInOutExpo();
                return;
            }
            if (Type != -1)
            {
                // Only orthogonal neighbours of the last cell count: one step gives 1, a diagonal
                // gives 2, and 1.01 allows for float error.
                if ((MapPosition - _controller.LastPoint).sqrMagnitude > 1.01f)
                {
                    return;
                }
                _controller.CurrentType = Type;
                _controller.Paths[Type].Add(this);
                if (_controller.Drawing)
                {
                    // Reaching an object of the starting type closes the path; re-entering the
                    // starting plate itself also lands here, and CheckWin rejects that path.
                    if (_controller.StartType == Type)
                    {
                        _controller.StopDrawing();
                        if (_controller.CheckWin())
                        {
                            _controller.Win();
                        }
                    }
                    else
                    {
                        // CurrentType was just set to this plate's type, so this clears that
                        // type's path, including the entry just added, and stops drawing.
                        foreach (var plate in _controller.Paths[_controller.CurrentType])
                        {
                            plate.RemoveChild();
                        }
                        _controller.Paths[_controller.CurrentType].Clear();
                        _controller.Drawing = false;                        
                    }
                }
                _controller.StartType = Type;
            }

           // complete colored plate-child plate cleanup
            if (Type == -1 && child_type != -1 && child_type != _controller.CurrentType)
            {
                // The type is kept in a local because RemoveChild on this plate, which is in that
                // path, resets child_type to -1 before the Clear.
                var type = child_type;
                foreach (var plate in _controller.Paths[child_type])
                {
                    plate.RemoveChild();
                }
                _controller.Paths[type].Clear();
            }


            if (_controller.CurrentType != -1)
            {
                if (Type == -1 || _controller.CurrentType == Type)
                {
                    // just eps
                    if ((MapPosition - _controller.LastPoint).sqrMagnitude > 1.01f)
                    {
                        return;
                    }
                    if (_controller.Drawing)
                    {
                        _child.gameObject.SetActive(true);
                        var straightPiece = _controller.LineFragments[0];
                        float angle = 0;
                        // A move that changes y is vertical, so the straight piece is turned 90
                        // degrees.
                        if (MapPosition.y != _controller.LastPoint.y)
                        {
                            angle = 90.0f;
                        }
                        _child.transform.localRotation = Quaternion.Euler(0, 0, angle);
                        _child.sprite = straightPiece;
                    }
                    
                    // A source point one step further in the same direction makes CalculateLine
                    // treat this cell as straight for now. Example: last point (1,2) and this cell
                    // (2,2) give (3,2), a horizontal piece at 270 degrees.
                    _sourceLine = MapPosition + (MapPosition - _controller.LastPoint);
                    CalculateLine(_controller.LastPoint);

                    child_type = _controller.CurrentType;

                    // Now the real entry point is stored, and the previous plate redraws its piece
                    // knowing both neighbours, which may turn it into a corner; the start plate
                    // has no source, so it is left unchanged.
                    _sourceLine = _controller.LastPoint;
                    _controller.LastPoint = MapPosition;
                    _controller.LastPlate.CalculateLine(MapPosition);
                    _controller.LastPlate = this;
                    _controller.Paths[child_type].Add(this);
                }
            }
        }

        public void OnMouseExit()
        {
            if (Type == 31)
            {
                LeanTween.scale(gameObject, Constants.VectorOne, 0.5f).setEaseInOutExpo();
            }
        }

        public void CalculateLine(Vector2 destination)
        {
            float angle = 0;
            if (_sourceLine == Vector2.zero)
            {
                return;
            }
            // Source and destination in the same row give a horizontal piece: 90 degrees if the
            // destination is to the right, 270 if it is to the left.
            if (destination.y == _sourceLine.y)
            {
                if (MapPosition.x < destination.x)
                {
                    angle = 0;
                }
                if (MapPosition.x > destination.x)
                {
                    angle = 180;
                }
                angle += 90;
                _child.transform.localRotation = Quaternion.Euler(0,0,angle);
                return;
            }
            // Same column gives a vertical piece: 0 degrees when the destination has the larger y,
            // 180 when it has the smaller.
            if (destination.x == _sourceLine.x)
            {
                if (MapPosition.y < destination.y)
                {
                    angle = -90;
                }
                if (MapPosition.y > destination.y)
                {
                    angle = 90;
                }
                angle += 90;
                _child.transform.localRotation = Quaternion.Euler(0,0,angle);
                return;
            }

            // Otherwise the line turns here: the corner sprite gets one of four diagonal rotations
            // plus 180 and is mirrored through negative scale. Example: source (1,1), this cell
            // (1,2) and destination (2,2) give signY -1 and angle 180.
            int signY = 1, signX = 1;
            if (_sourceLine.x < destination.x && _sourceLine.y < destination.y)
            {
                if (_sourceLine.x == MapPosition.x)
                {
                    signY = -1;
                }
                else
                {
                    angle = -90;
                }
            } else if (_sourceLine.x > destination.x && _sourceLine.y > destination.y)
            {
                if (_sourceLine.x == MapPosition.x)
                {
                    signX = -1;
                }
                else
                {
                    angle = 90;
                }
            } else if (_sourceLine.x > destination.x && _sourceLine.y < destination.y)
            {
                if (_sourceLine.x == MapPosition.x)
                {
                    angle = 180;
                }
                else
                {
                    angle = 90;
                    signX = -1;
                }
            } else if (_sourceLine.x < destination.x && _sourceLine.y > destination.y)
            {
                if (_sourceLine.x == MapPosition.x)
                {
                    angle = 0;
                }
                else
                {
                    angle = 90;
                    signY = -1;
                }
            }
            angle += 180;
            _child.sprite = _controller.LineFragments[1];
            _child.transform.localRotation = Quaternion.Euler(0, 0, angle);
            _child.transform.localScale = new Vector3(signX, signY, 0);
        }

        public void Reset()
        {
            transform.localPosition = TablePosition;
            transform.localScale= TableScale;
            transform.localRotation = new Quaternion();
            _child.gameObject.SetActive(false);
            _child.color = Color.white;
            _child.transform.localRotation = new Quaternion();
            _child.transform.localPosition = new Vector3(0, 0, -0.1f);
            _child.transform.localScale = new Vector3(1, 1, 1);
            if (_child_object != null)
            {
                _child_object.gameObject.SetActive(false);
            }
            Type = -1;
            child_type = -1;
            _ending = false;
            // Clearing the source makes CalculateLine skip this cell until a new line enters it.
            _sourceLine = Vector2.zero;
            _busy = false;
            _reset();
        }

        public void SetType(int type)
        {
            Type = type;
            if (_child_object == null)
            {
                // SetController must have run first, since _child and _controller come from it.
                _child_object = Object.Instantiate(_child, transform, false);
                _child_object.sortingOrder = 6;
            }
            _child_object.gameObject.SetActive(true);
            var sprite = _child_object.sprite;
            if (type == 31)
            {
                sprite = _controller.Inpassibles[Random.Range(0, _controller.Inpassibles.Length)];
            }
            else
            {
                // Looks up the picture through ObjectByType, which _fill sets before calling
                // SetType.
                sprite = _controller.Objects[_controller.ObjectByType[Type]];
            }
            _child_object.sprite = sprite;
        }

        public void SetPosition(int x, int y)
        {
            MapPosition = new Vector2(x, y);
        }

        private void Update()
        {
            if (!_busy)
            {
                return;
            }
            if ((transform.localPosition - _targetPosition).magnitude > 0.1f)
            {
                // Moves half the remaining distance each frame. Example: starting 9 units away it
                // is 4.5 away after one frame, under 7, so it is marked done while still settling.
                transform.localPosition += (_targetPosition - transform.localPosition) / 2.0f;
                if ((transform.localPosition - _targetPosition).magnitude < 7)
                {
                    _done = true;
                }
            }
            else
            {
                // Within 0.1 the move stops and _done is cleared unless the plate is ending.
                _busy = false;
                if (!_ending)
                {
                    _reset();
                }
            }
        }
    }
}
