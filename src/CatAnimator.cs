/*
 * Plays a cat's Spine clips on track 0, with each public method replacing the current clip and
 * queueing any follow-ups. Initialize must run first, because every other method uses the
 * SkeletonAnimation it fetches. Run reports each completed loop of its clip to the handler set by
 * SubscribeToRunCycle. Work's callback fires only when its random pick takes the second branch.
 */
using Spine.Unity;
using UnityEngine;
using System;
using Spine;

public class CatAnimator : MonoBehaviour {
	private SkeletonAnimation _animator;
	private Action _runCycleHandler;
	private Action _spinTable;

	public void Initialize(SkeletonDataAsset skeleton) {
		_animator = GetComponent<SkeletonAnimation>();
		_animator.skeletonDataAsset = skeleton;
		_animator.Initialize(true);
	}

	public void PickUp() {
		_animator.state.SetAnimation(0, "поднять", false);
		_animator.state.AddAnimation(0, "висит", true, 0);
		_animator.GetComponent<MeshRenderer>().sortingOrder = 3;
	}

	public void SubscribeToRunCycle(Action callback) {
		_runCycleHandler = callback;
	}

	public void Run() {
		AudioManagement.AudioManager.Instance.GetTrack("step").Play();
		// Complete fires at the end of every loop of a looping entry, so the handler runs once per
		// cycle.
		_animator.state.SetAnimation(0, "прыжок", true).Complete += HandleEvent;
	}

	void HandleEvent(TrackEntry entry) {
		_runCycleHandler?.Invoke();
	}

	public void SitInChair() {
		_animator.GetComponent<MeshRenderer>().sortingOrder = 3;
		_animator.state.SetAnimation(0, "ложится", false);
		_animator.state.AddAnimation(0, "лежит", false, 0);
		_animator.state.AddAnimation(0, "спит", true, 0);
	}

	public void Rest() {
		ChooseNextRestingAnimation();
		_animator.GetComponent<MeshRenderer>().sortingOrder = 1;
	}

	public void Work(Action globeCallback) {
		_spinTable = globeCallback;
		ChooseNextWorkingAnimation();
	}

	private void ChooseNextWorkingAnimation() {
		int p = UnityEngine.Random.Range(0, 100);
		if (p < 50) {
			_animator.state.SetAnimation(0, "работа: стоит", true);
		}
		else {
			_spinTable?.Invoke();
			_animator.state.SetAnimation(0, "работа:  крутит глобус", false);
			_animator.state.AddAnimation(0, "работа: стоит", true, 0);
		}
	}

	private void ChooseNextRestingAnimation() {
		// With p in 0–99, values 0–54 go to ChooseNextSittingAnimation (55%), 55–94 to the
		// three-clip chain (40%) and 95–99 to a single loop (5%). Within the chain, 76–94 queues
		// one final loop and 55–75 the other.
		int p = UnityEngine.Random.Range(0, 100);
		if (p < 55) {
			ChooseNextSittingAnimation();
		}
		else if (p < 95) {
			_animator.state.SetAnimation(0, "ложится", false);
			_animator.state.AddAnimation(0, "лежит", false, 0);
			if (p > 75) {
				_animator.state.AddAnimation(0, "спит", true, 0);
			}
			else {
				_animator.state.AddAnimation(0, "спит2", true, 0);
			}
		}
		else {
			_animator.state.SetAnimation(0, "стоит", true);
		}
	}

	private void ChooseNextSittingAnimation() {
		int n = 5;
		// p is 0 to 4, a fifth each; branch 3 queues nothing after its one-shot clip, unlike
		// branches 2 and 4.
		int p = UnityEngine.Random.Range(0, n);
		if (p == 0) {
			_animator.state.SetAnimation(0, "сидит 1", true);
		}
		else if (p == 1) {
			_animator.state.SetAnimation(0, "сидит 2", true);
		}
		else if (p == 2) {
			_animator.state.SetAnimation(0, "сидит зевнул", false);
			_animator.state.AddAnimation(0, "сидит 2", true, 0);
		}
		else if (p == 3) {
			_animator.state.SetAnimation(0, "сидит 3 (следит глазами)", false);
		}
		else if (p == 4) {
			_animator.state.SetAnimation(0, "сидит кладет хвост", false);
			_animator.state.AddAnimation(0, "сидит с хвостом на полу", true, 0);
		}
	}
}
