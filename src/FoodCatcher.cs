/*
 * Sets the king controller's feed-ready flag while the mouse is over this collider.
 */
using UnityEngine;

public class FoodCatcher : MonoBehaviour
{

	public KingController Controller;

	private void OnMouseEnter() {
		Controller.SetFeedReady(true);
	}

	private void OnMouseExit() {
		Controller.SetFeedReady(false);
	}
}
