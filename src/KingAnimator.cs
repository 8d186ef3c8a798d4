/*
 * Changes a king's Spine animation on a timer: once PoseTime seconds have passed since the last
 * change, Update picks the next clip from the current state. Hungry and HasGift are set from
 * outside; each replays a one-shot clip and then the Sitting base loop. In the other states the
 * king either plays a random sub-pose of its current pose or switches between the two poses.
 * Because _lastTime starts at 0, the first change comes once Time.time exceeds PoseTime, and
 * Initialize must have run by then.
 */
using UnityEngine;
using Spine.Unity;

public class KingAnimator : MonoBehaviour {

	public double PoseTime = 5;

	private double _lastTime;
	private KingState _currentState;
	private SkeletonAnimation _animator;

	private enum KingState {
		Sitting,
		Resting,
		Hungry,
		HasGift
	}

	public void Initialize(SkeletonDataAsset skeleton) {
		_animator = GetComponent<SkeletonAnimation>();
		_animator.skeletonDataAsset = skeleton;
		_animator.Initialize(true);
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - _lastTime > PoseTime) {
			_lastTime = Time.time;
			ChooseNextRestingAnimation();
		}
	}

	public void SetHungry(bool hungry) {
		if (hungry) {
			_currentState = KingState.Hungry;
		}
		else {
			// Clearing either special state, here or in WaitWithGift, returns to Sitting even if
			// the king was Resting.
			_currentState = KingState.Sitting;
		}
	}

	public void WaitWithGift(bool hasGift) {
		if (hasGift) {
			_currentState = KingState.HasGift;
		}
		else {
			_currentState = KingState.Sitting;
		}
	}
	
	private void ChooseNextRestingAnimation() {
		// p is 0 to 99 and is used only outside the special states: 0–74 plays a sub-pose of the
		// current pose (75%), and 75–99 toggles between Sitting and Resting (25%).
		int p = Random.Range(0, 100);
		if (_currentState == KingState.Hungry) {
			_animator.state.SetAnimation(0, "поза1/ просит есть", false);
			_animator.state.AddAnimation(0, "поза1 базовая", true, 0);
		}
		else if (_currentState == KingState.HasGift) {
			_animator.state.SetAnimation(0, "поза1 /машет", false);
			_animator.state.AddAnimation(0, "поза1 базовая", true, 0);
		}
		else {		
			if (p < 75) {
				ChangeSubpose();
			}
			else {
				if (_currentState == KingState.Sitting) {
					_currentState = KingState.Resting;
				}
				else {
					// On the way back to Sitting, ChangePose jumps straight to the base loop with
					// no transition clip.
					_currentState = KingState.Sitting;
				}
				ChangePose();
			}
		}
	}

	private void ChangePose() {
		if (_currentState == KingState.Sitting) {
			_animator.state.SetAnimation(0, "поза1 базовая", true);
		}
		else if (_currentState == KingState.Resting) {
			_animator.state.SetAnimation(0, "поза 1-- поза2", false);
			_animator.state.AddAnimation(0, "поза 2 базовая", true, 0);
		}
	}

	private void ChangeSubpose() {
		if (_currentState == KingState.Sitting) {
			// Sub-poses 1 and 2 share a clip, as do 3 and 4, so each of those two outcomes is 40%
			// likely and the first is 20%.
			SelectSittingSubpose(Random.Range(0, 5));
		}
		if (_currentState == KingState.Resting) {
			SelectRestingSubpose(Random.Range(0, 5));
		}
	}

	private void SelectSittingSubpose(int pose) {
		if (pose == 0) {
			_animator.state.SetAnimation(0, "поза 1/ удивленно смотрит", false);
			_animator.state.AddAnimation(0, "поза1 базовая", true, 0);
		}
		else if (pose == 1) {
			_animator.state.SetAnimation(0, "поза 1/чешет лицо", false);
			_animator.state.AddAnimation(0, "поза1 базовая", true, 0);
		}
		else if (pose == 2) {
			_animator.state.SetAnimation(0, "поза 1/чешет лицо", false);
			_animator.state.AddAnimation(0, "поза1 базовая", true, 0);
		}
		else if (pose == 3) {
			_animator.state.SetAnimation(0, "поза1 базовая", true);
		}
		else if (pose == 4) {
			_animator.state.SetAnimation(0, "поза1 базовая", true);
		}
	}

	private void SelectRestingSubpose(int pose) {
		if (pose == 0) {
			_animator.state.SetAnimation(0, "поза 2/ дремлет", false);
			_animator.state.AddAnimation(0, "поза 2 базовая2", true, 0);
		}
		else if (pose == 1) {
			_animator.state.SetAnimation(0, "поза 2/ зевает", false);
			_animator.state.AddAnimation(0, "поза 2 базовая3", true, 0);
		}
		else if (pose == 2) {
			_animator.state.SetAnimation(0, "поза 2/ храпит", false);
			_animator.state.AddAnimation(0, "поза 2 базовая3", true, 0);
		}
		else if (pose == 3) {
			_animator.state.SetAnimation(0, "поза 2 базовая", true);
		}
		else if (pose == 4) {
			_animator.state.SetAnimation(0, "поза 2/ чешет пузо", false);
			_animator.state.AddAnimation(0, "поза 2 базовая2", true, 0);
		}
	}

}
