/*
 * A scratch-ticket cell. On first pointer entry it asks ScratchMiniGame.TryActivateCell to count
 * its value, and once accepted it fades out over 2.5 s with LeanTween. While the pointer is over
 * an accepted cell, Update feeds cursor movement to ScratchController.DrawLine to erase the
 * overlay. Leaving the cell or releasing the pointer stops the drawing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Minigame.Scratch
{
    public class ScratchCell : MonoBehaviour, IPointerUpHandler
    {
        private bool _isActive;
        private bool _isTouched = false;
        private Vector3 _lastPoint;
        private bool _activated;
        private int _cellValue;
        public ScratchController Controller;
        private ScratchMiniGame _miniGameController;

        public void Initialize(int cellValue)
        {
            _cellValue = cellValue;
            _activated = false;
            GetComponent<SpriteRenderer>().color = Color.white;
        }

        private void Start()
        {
            // Controller must be assigned and carry a ScratchMiniGame before Start runs.
            _miniGameController = Controller.GetComponent<ScratchMiniGame>();
        }

        private void OnMouseEnter()
        {
            // The cell asks only until it is accepted once, so its value is counted at most once
            // per Initialize.
            if (!_activated && _miniGameController.TryActivateCell(_cellValue))
            {
                _activated = true;
            }
            if (_activated)
            {
                _isActive = true;
                _isTouched = true;
                LeanTween.alpha(gameObject, 0f, 2.5f).setEaseInOutSine();
            }
        }

        private void OnMouseExit()
        {
            _isActive = false;
            // Zero means no previous point, so the next stroke starts at the cursor rather than at
            // the old exit spot.
            _lastPoint = Vector3.zero;
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            _isActive = false;
        }

        public void Update()
        {
            if(_isActive)
            {
                Vector3 mousePos = Input.mousePosition;

                // A real cursor position at the screen origin is also treated as no previous
                // point.
                if (_lastPoint == Vector3.zero)
                {
                    _lastPoint = mousePos;
                }

                // Dividing by 4 maps screen pixels onto the quarter-size texture that
                // ScratchController builds.
                Controller.DrawLine(_lastPoint / 4f, mousePos / 4f);
                _lastPoint = mousePos;
            }
        }
    }
}
