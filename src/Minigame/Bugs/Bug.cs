/*
 * A pooled bug sprite that slides sideways by a fixed step each frame while it is visible. When
 * tapped, it asks the minigame whether its colour scores and plays a short floating "+" or "-"
 * label. BugsMiniGame calls Initialize each time it reuses a bug; that sets the direction and
 * shows the sprite again, and hiding the sprite on tap is what stops the movement.
 */
using UnityEngine;

namespace Minigame.Bugs
{
    public class Bug : MonoBehaviour
    {
        /// <summary>
        /// Displacement per frame in world units, so the speed follows the frame rate; Initialize
        /// overwrites it on every reuse.
        /// </summary>
        private Vector3 _forward = new Vector3(-0.05f, 0, 0);

        private Transform _transform;

        private int _leftGoing;

        private BugsMiniGame _controller;

        private TextMesh _selfText;

        /// <summary>
        /// Compared by TapBug with the minigame's current colour, which is an index into its
        /// CatColors.
        /// </summary>
        public int Color;

        private SpriteRenderer _renderer;

        // Use this for initialization
        void Start () {
            _transform = transform;
            _selfText = _transform.GetChild(0).GetComponent<TextMesh>();
            _selfText.text = string.Empty;
            _renderer = GetComponent<SpriteRenderer>();
        }

        public void Initialize (bool left, BugsMiniGame controller)
        {
            // The pool calls Initialize before it first activates the object, so Start has not run
            // yet and its references must be fetched here.
            if (_renderer == null)
            {
                Start();
            }
            _controller = controller;
            _renderer.enabled = true;
            _leftGoing = left ? 1 : -1;
            if (left)
            {
                _forward = new Vector3(0.05f, 0, 0);
                // Setting the label scale on every reuse also undoes the 1.8x growth left by the
                // previous tap.
                _selfText.transform.localScale = new Vector3(-1,1,1);                
            }
            else
            {
                _forward = new Vector3(-0.05f, 0, 0);
                _selfText.transform.localScale = new Vector3(1,1,1);
            }
        }
	
        // Update is called once per frame
        void Update () {
            if (_renderer.enabled)
            {
                _transform.position += _forward;
            }
        }

        private void OnMouseDown()
        {
            if (!_renderer.enabled)
            {
                return;
            }
            _selfText.text = _controller.TapBug(Color);
            _renderer.enabled = false;
            _selfText.color = UnityEngine.Color.white;
            // The label fades in over 0.1 seconds, then grows and fades out after that delay;
            // growing from the current scale keeps its mirror sign.
            LeanTween.alpha(_selfText.gameObject, 1f, 0.1f).setEaseInOutQuad();
            LeanTween.scale(_selfText.gameObject, _selfText.transform.localScale * 1.8f, 0.5f).setEaseInQuad();
            LeanTween.alpha(_selfText.gameObject, 0f, 0.5f).setDelay(0.1f).setEaseInQuad();
        }
    }
}
