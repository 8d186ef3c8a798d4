/*
 * Tracks a linear tutorial whose progress lives in PlayerPrefs as one integer key per step, plus a
 * flag that ends it. Start rebuilds the current step from those keys. StartStep and FinishStep act
 * only when given that current step, and FinishStep advances it so the next step can start. Both
 * do nothing once the tutorial is finished.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class TutorialController : MonoBehaviour {

	private int _currentStep;
	private bool[] _finished;

	public bool IsTutorialFinished {get; private set;}
	
	public void Start() {
		// Only a stored 1 counts as finished, and a missing key reads as 0.
		IsTutorialFinished = PlayerPrefs.GetInt("Tutorial Finished", 0) == 1;

		_finished = new bool[40];
		// A step's key holds 1 once it has started and 2 once it is finished.
		for (int i = 0; i < _finished.Length; i++) {
			int state = PlayerPrefs.GetInt(string.Format("Tutorial Step {0}", i), 0);
			_finished[i] = state == 2;
			if (state > 0) {
				// Later steps overwrite earlier ones, so the highest step with saved state
				// decides. If steps 0–4 hold 2 and step 5 holds 1, the result is 5; if step 5 held
				// 2, it would be 6. With nothing saved, it stays 0.
				_currentStep = _finished[i] ? i + 1 : i;
			}
		}
	}

	public void StartStep(int step, Action action = null) {
		if (IsTutorialFinished) {
			return;
		}
		// Any other step is ignored and its action is not run; calling again for the current step
		// rewrites 1 and reruns the action.
		if (_currentStep == step) {
			PlayerPrefs.SetInt(string.Format("Tutorial Step {0}", step), 1);
			action?.Invoke();
		}
	}

	public void FinishStep(int step, Action action = null) {
		if (IsTutorialFinished) {
			return;
		}
		if (_currentStep == step) {
			// The analytics event is sent only for the current step and carries its number.
			Amplitude.Instance.logEvent("Tutorial Step Finished", new Dictionary<string, object>{ {"step", step} });
			PlayerPrefs.SetInt(string.Format("Tutorial Step {0}", step), 2);
			_finished[_currentStep] = true;
			// This advance is what lets StartStep(step + 1) match next, which is why CenterTo on
			// the map finishes 18 before starting 19.
			_currentStep++;
			action?.Invoke();
		}
	}

	public void CountSearchtime() {
		PlayerPrefs.SetInt("Search Times", SearchTimes() + 1);
	}

	public int SearchTimes() {
		return PlayerPrefs.GetInt("Search Times", 0);
	}

	public void GetMessage(int step, LocalText text) {
		text.TextEnglish = GetEnglishMessage(step);
		text.TextRussian = GetRussianMessage(step);
	}

	/// <summary>
	/// Steps 0 to 20 have text, and any other step yields an empty string; GetEnglishMessage uses
	/// the same numbering.
	/// </summary>
	public string GetRussianMessage(int step) {
		if (step == 0) {
			return "Перемести двух котов на стулья.";
		}
		if (step == 1) {
			return "Начни поиски новых котов";
		}
		if (step == 2) {
			return "Нажми на миниигру, чтобы уменьшить время поисков.";
		}
		if (step == 3) {
			return "Получите награду!";
		}
		if (step == 4) {
			return "Мы нашли нового кота! Он останется с нами.";
		}
		if (step == 5) {
			return "Начните поиски нового кота";
		}
		if (step == 6) {
			return "Закончите поиски за молоко.";
		}
		if (step == 7) {
			return "Мы нашли одинаковых котов!";
		}
		if (step == 8) {
			return "Одинаковые коты переходят в коллекцию.";
		}
		if (step == 9) {
			return "Найдено достаточно котов для награды, получите её!";
		}
		if (step == 10) {
			return "За молоко можно покупать разные столы!";
		}
		if (step == 11) {
			return "Купите новый стол!";
		}
		if (step == 12) {
			return "Собрав 9 котов, мы найдем и их короля!";
		}
		if (step == 13) {
			return "Король найден!";
		}
		if (step == 14) {
			return "Теперь коты будут приносить рыбу для короля. Покорми его!";
		}
		if (step == 15) {
			return "Сытый король приносит подарки! Заберите награду.";
		}
		if (step == 16) {
			return "Покормите короля еще раз.";
		}
		if (step == 17) {
			return "Король каждой области открывает только одну новую область! Посетите её.";
		}
		if (step == 18) {
			return "Тапните на новую область.";
		}
		if (step == 19) {
			return "Посетите область..";
		}
		if (step == 20) {
			return "Ищите новых котов, чтобы открыть следующую локацию!";
		}

		return string.Empty;
	}

	public string GetEnglishMessage(int step) {
		if (step == 0) {
			return "Move two cats to the chairs";
		}
		if (step == 1) {
			return "Start the search for new cats";
		}
		if (step == 2) {
			return "Tap minigame to cut time off the searching";
		}
		if (step == 3) {
			return "Take the reward!";
		}
		if (step == 4) {
			return "We found a new cat! He will stay with us.";
		}
		if (step == 5) {
			return "Start the searching again";
		}
		if (step == 6) {
			return "Finish the proccess with milk";
		}
		if (step == 7) {
			return "We found similar cats!";
		}
		if (step == 8) {
			return "Repeating cats are added to the collection";
		}
		if (step == 9) {
			return "You have encountered enough cats for a reward, take it!";
		}
		if (step == 10) {
			return "You can buy furniture with milk";
		}
		if (step == 11) {
			return "Buy a new table!";
		}
		if (step == 12) {
			return "We will find the King by encountering all 9 Tribes";
		}
		if (step == 13) {
			return "We found the King!";
		}
		if (step == 14) {
			return "Cats will now find fish for the King. Feed him!";
		}
		if (step == 15) {
			return "A full King will give you presents! Take your gift.";
		}
		if (step == 16) {
			return "Feed king more.";
		}
		if (step == 17) {
			return "King of each area can open one new place! Visit it.";
		}
		if (step == 18) {
			return "Tap the new area.";
		}
		if (step == 19) {
			return "Visit the area.";
		}
		if (step == 20) {
			return "Find more cats to progress to the next area!";
		}
		return string.Empty;
	}

	public void FinishTutorial() {
		// Step keys stay as saved; because Start reloads this flag, StartStep and FinishStep
		// remain no-ops after a restart too.
		PlayerPrefs.SetInt("Tutorial Finished", 1);
		IsTutorialFinished = true;
	}

	public int CurrentStep() {
		if (IsTutorialFinished) {
			// 40 matches the step array size, so it is above every step index.
			return 40;
		}
		return _currentStep;
	}
}
