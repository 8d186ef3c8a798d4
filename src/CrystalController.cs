/*
 * Lights the first crystals in the array to show a location's stored percentage. AddCrystal lifts
 * that percentage past the next threshold, saves it and redraws.
 */
using UnityEngine;

public class CrystalController : MonoBehaviour {

	public Crystal[] Crystals;

	public void SetProbability(int percentProbability) {
		for (int i = 0; i < Crystals.Length; i++) {
			Crystals[i].SetState(i < NumberOfActive(percentProbability));
		}
	}

	/// <summary>
	/// Returns 0 to 5; for example, 60 exceeds 4, 15 and 50, which gives 3.
	/// </summary>
	private int NumberOfActive(int probability) {
		int n = 0;
		if (probability > 4) {
			n++;
		}
		if (probability > 15) {
			n++;
		}
		if (probability > 50) {
			n++;
		}
		if (probability > 75) {
			n++;
		}
		if (probability > 95) {
			n++;
		}

		return n;
	}

	public void AddCrystal(int location) {
		int percent = ServiceLocator.Instance.Profile.GetLocationPercent(location);
		// For example, 40 becomes 51 (2 to 3 crystals), anything up to 15 becomes 16, and values
		// above 95 are left unchanged.
		if (percent <= 15) {
			percent = 16;
		}
		else if (percent <= 50) {
			percent = 51;
		}
		else if (percent <= 75) {
			percent = 76;
		}
		else if (percent <= 95) {
			percent = 96;
		}
		ServiceLocator.Instance.Profile.SetLocationPercent(location, percent);
		SetProbability(percent);
	}

}
