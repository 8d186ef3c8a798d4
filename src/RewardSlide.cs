/*
 * Base reward slide. Initialize numbers it, so index 1 of 3 shows "2/3", and caches the
 * RectTransform that Appear moves in from the right edge and Hide moves off past the left edge.
 * Subclasses override the empty SetValues overloads.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardSlide : MonoBehaviour 
{
	public Text CounterText;

	protected int _number;
	protected RectTransform _transform;

	public void Initialize(int number, int total)
	{
		_number = number;
		CounterText.text = string.Format("{0}/{1}", number + 1, total);
		_transform = GetComponent<RectTransform>();
	}

	public void Appear()
	{
		gameObject.SetActive(true);
		LeanTween.value(gameObject, (float value)=>{
			_transform.anchoredPosition = new Vector2(value, 0);		
		}, Screen.width, 0, 0.8f).setEaseOutExpo();
	}

	public void Hide()
	{
		LeanTween.cancel(gameObject);
		LeanTween.value(gameObject, (float value)=>{
			_transform.anchoredPosition = new Vector2(value, 0);		
		}, 0, -Screen.width, 0.8f).setEaseOutExpo();
	}

	public virtual void SetValues(Cat cat, int amount){}
	public virtual void SetValues(int type, int amount){}
}
