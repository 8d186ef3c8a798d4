/*
 * Runs a world map drawn by one material, whose _t and _t2 values are tweened through the fields
 * of the same names and whose _MainTex offset, kept in _displacement, scrolls the map. Update
 * turns mouse drags into momentum scrolling and short taps into location picks. CenterTo animates
 * each pick toward a per-location offset and then shows the info pin. SelectLocation(true) zooms
 * in, loads the location and stops Update; SelectLocation(false) brings the map back. Start either
 * zooms in or, while location 1 is unopened, sends the player to location 0.
 */
using UnityEngine;

public class MapController : MonoBehaviour {

	public Material WorldCurveShader;
	public GameObject MapScene;
	public GameObject Space;
	public MapBuilder Builder;
	public Vector2[] CenterPositionOffsets;
	public InfoPin InfoPin;
	public GameObject TutorialMessage;
	public LocalText TutorialMessageText;
	private float _t2 = 1f;
	private bool _isActive = true;
	private Vector2 _initialPosition;
	private Vector2 _previousPosition;
	/// <summary>
	/// Drag movement in pixels, summed while the button is held and then decayed each frame into
	/// momentum.
	/// </summary>
	private Vector2 _vector;
	private Vector2 _displacement;
	private float _t;
	private bool _zoomIn;
	private bool _startLevel;
	private bool _centering;
	private bool _clicked;
	private int _location = -1;
	public Shader ReplacementShader;

	public void SelectLocation(bool active, int location) {
		_startLevel = active;
		
		// Zoom time scales with the zoom left to do: from _t 0.5 it takes 0.5 s. When the map is
		// inactive, as on first launch, it takes 4 × (1 − _t) s after a 1.5 s delay, which is 4 s
		// from _t 0.
		if (_startLevel) {
			
			// Zoom in to selected level
			LeanTween.value(gameObject, _tweenCallback, _t, 1f, 1f * (1f - _t) * (_isActive ? 1 : 4))
				.setEase(LeanTweenType.easeInOutExpo)
				.setDelay(_isActive? 0f : 1.5f)
				.setOnComplete( () => {
				// Loading level
					LeanTween.value(gameObject, _tweenCallback2, 0f, 1f, 1f)
						.setEase(LeanTweenType.easeInOutExpo)
						.setDelay(_isActive ? 0f : 1f)
						.setOnComplete( () =>{
							// The location loads and the map hides only after both tweens end;
							// clearing _isActive then stops Update from scrolling.
							ServiceLocator.Instance.LocationLoader.LoadLocation(location);
							ServiceLocator.Instance.MainCamera.backgroundColor = Color.white;
							MapScene.SetActive(false);
							_isActive = false;
						});
				});
		}
		else {
			_isActive = true;
			MapScene.SetActive(true);
			ServiceLocator.Instance.SceneController.ShowTopbar();
			ServiceLocator.Instance.MainCamera.orthographic = false;
			ServiceLocator.Instance.MainCamera.backgroundColor = Color.black;
			LeanTween.value(gameObject,  _tweenCallback2, 1f, 0f, 1f)
					.setEase(LeanTweenType.easeOutQuad);
			_t = 1f;
			_zoomIn = true;
			_centering = true;
			ServiceLocator.Instance.TutorialController.StartStep(18, () => {
				TutorialMessage.SetActive(true);
				_location = 1;
				CenterTo();
			});
		}
	}

	public void ZoomIn(bool value) {
		_zoomIn = value;

		if (_zoomIn) {
			LeanTween.value(gameObject, _tweenCallback, _t, 1f, 1f)
					.setDelay(2f)
					.setEaseInOutExpo().setOnComplete(() =>{
						Space.SetActive(false);
					});
		}
		else {
			LeanTween.value(gameObject, _tweenCallback, _t, 0f, 1f)
				.setEase(LeanTweenType.easeInOutQuad);
			Space.SetActive(true);
		}
	}

	public void Start() {

		ServiceLocator.Instance.LocationLoader.SetMapController(this);
		ResizeBackgroundToScreen();
		WorldCurveShader.SetFloat("_t", 0f);
		WorldCurveShader.SetFloat("_t2", 0f);
		WorldCurveShader.SetFloat("_Proportions", (float)Screen.width/Screen.height);
		_displacement = new Vector2(0.31f, -0.5f);
		if (SystemInfo.systemMemorySize < 1111) {
			WorldCurveShader.renderQueue = 1;
		}
		if (!ServiceLocator.Instance.Profile.IsLocationOpened(1)) {
			
			ServiceLocator.Instance.SceneController.HideTopbar();
			_isActive = false;
			SelectLocation(true, 0);
			WorldCurveShader.SetTextureOffset("_MainTex", new Vector2(-0.38f, -0.5f));
			_displacement = new Vector2(-0.38f, -0.5f);
		
		}
		else {
			ZoomIn(true);
		}

	}

	private void _tweenCallback(float val) {
		_t = val;
		WorldCurveShader.SetFloat("_t", _t);
	}

	private void _tweenCallback2(float val) {
		_t2 = val;
		WorldCurveShader.SetFloat("_t2", _t2);
	}

	public void GoToLocation() {
		if (_location == 1) {
			ServiceLocator.Instance.TutorialController.FinishStep(19, () => {
				TutorialMessage.SetActive(false);
			});
		}
		SelectLocation(true, _location);
	}

	public void Update () {
		
		if (!_isActive) {
			return;
		}

		if (Input.GetMouseButton(0)) {
			
			// A zero previous position marks that no press is in progress, so the first held frame
			// records the press point.
			if (_previousPosition == Vector2.zero) {
				_previousPosition = Input.mousePosition;
				_initialPosition = _previousPosition;
			}

			_vector += (Vector2)Input.mousePosition - _previousPosition;
			_previousPosition = Input.mousePosition;
			_clicked = true;
		}
		else {
			
			if (_zoomIn) {
				// A tap is a release less than 2.5 pixels from the press point, and it counts only
				// while zoomed in.
				if ((_previousPosition - _initialPosition).magnitude < 2.5f && _clicked) {
					int location = Builder.GetLocationByPixels((int)_previousPosition.x, (int)_previousPosition.y, _displacement);
					if (location != -1 && ServiceLocator.Instance.Profile.IsLocationOpened(location)) {
						_vector = Vector2.zero;
						_centering = true;
						_location = location;
						CenterTo();
					}
				}
			}
			_clicked = false;

			_previousPosition = Vector2.zero;
		}

		if (_centering) {
			// While centering, scrolling is paused; dragging more than 30 pixels in total cancels
			// the centering and hides the pin.
			if (_vector.magnitude > 30f) {
				_centering = false;
				InfoPin.Hide();
			}
			return;
		}

		// At _t 0, momentum keeps 97% per frame, x gets a steady −2, and each pixel moves the
		// offset by 1/15000. At _t 1, momentum keeps 94%, there is no drift, and each pixel moves
		// it by 1/30000.
		_vector = _vector * (0.97f - 0.03f * _t);
		_vector.x += -(1f - _t) * 2f;
		_displacement -= _vector / (15000f + 15000f * _t);
		WorldCurveShader.SetTextureOffset("_MainTex", _displacement);
	}

	private void CenterTo() {
		
		ServiceLocator.Instance.TutorialController.FinishStep(18);
		ServiceLocator.Instance.TutorialController.StartStep(19, () => {
			TutorialMessage.SetActive(true);
			ServiceLocator.Instance.TutorialController.GetMessage(19, TutorialMessageText);
		});

		// Round always returns the floor, so the target keeps the whole-number part of the current
		// offset: from (-0.38, -0.5) it adds (-1, -1) to the location's offset.
		Vector2 centerTo = CenterPositionOffsets[_location] + new Vector2(Round(_displacement.x), Round(_displacement.y));
		Vector2 temporaryCenter = Vector2.zero;
		
		LeanTween.value(gameObject, (v) => {
			temporaryCenter = (centerTo - _displacement) * v + _displacement;
			WorldCurveShader.SetTextureOffset("_MainTex", temporaryCenter);
		},
			0f, 1f, 0.8f)
			.setEaseInOutSine()
			.setOnComplete(() => {
			// _displacement is set only at the end; Update returns early while centering, so it
			// doesn't overwrite the offset mid-tween.
			_displacement = temporaryCenter;
			InfoPin.Show(_location);
			});
	}

	private float Round(float value) {
		return Mathf.Min(Mathf.Ceil(value), Mathf.Floor(value));
	}

	private void ResizeBackgroundToScreen() {
		SpriteRenderer spriteRenderer = Space.GetComponent<SpriteRenderer>();
		if (spriteRenderer == null || spriteRenderer.sprite == null) {
			return;
		}

		// Resetting background scale
		spriteRenderer.transform.localScale = Vector3.one;

		// Getting sprite parameters
		float spriteWidth = spriteRenderer.sprite.bounds.size.x;
		float spriteHeight = spriteRenderer.sprite.bounds.size.y;

		// Getting camera parameters
		float cameraHeight = ServiceLocator.Instance.MainCamera.orthographicSize * 2f;
		// The scale takes the larger ratio so the sprite covers the screen: a 17.78 × 10 camera
		// over a 4 × 4 sprite gives max(4.44, 2.5) = 4.44.
		float cameraWidth = cameraHeight / Screen.height * Screen.width;

		// Evaluating scale factor
		float scaleFactor = Mathf.Max(cameraWidth / spriteWidth, cameraHeight / spriteHeight);

		// Scaling the background
		spriteRenderer.transform.localScale = new Vector3(28.8f * scaleFactor, 28.8f * scaleFactor, 1f);
	}

}
