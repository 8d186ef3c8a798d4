/*
 * Drag-to-feed: a press shows the food, Update makes it follow the mouse, and release calls Feed
 * and returns the food, hidden, to its start.
 */
using UnityEngine;

public class FoodSpawner : MonoBehaviour
{

	public KingController Controller;

	private Collider2D _collider;
	private SpriteRenderer _renderer;
	private bool _active = false;
	private Vector3 _initialPosition;
	private Transform _transform;

	// Use this for initialization
	void Start () {
		_transform = transform;
		_collider = GetComponent<Collider2D>();
		_renderer = GetComponent<SpriteRenderer>();
		_renderer.enabled = false;
		_initialPosition = transform.localPosition;
	}

	public void OnMouseDown() {
		_active = true;
		_renderer.enabled = true;
		// The collider is off while dragging, so the food under the mouse doesn't intercept mouse
		// events meant for other colliders.
		_collider.enabled = false;
	}

	private void OnMouseUp() {
		if (_active) {
			Controller.Feed();
			_transform.localPosition = _initialPosition;
			_renderer.enabled = false;
			_active = false;
			_collider.enabled = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (_active) {
			Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// A screen z of 0 gives the camera's own depth, so z is forced to 0.
			mousePosition.z = 0;
			_transform.position = mousePosition;
		}
	}
}
