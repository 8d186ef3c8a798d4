/*
 * Swaps its sprite between States[0] for inactive and States[1] for active; Awake caches the
 * renderer that SetState uses.
 */
using UnityEngine;

public class Crystal : MonoBehaviour {

	public Sprite[] States;

	private SpriteRenderer _renderer;

	// Use this for initialization
	void Awake () {
		_renderer = GetComponent<SpriteRenderer>();
	}

	public void SetState(bool active) {
		if (active) {
			_renderer.sprite = States[1];
		}
		else {
			_renderer.sprite = States[0];
		}
	}
}
