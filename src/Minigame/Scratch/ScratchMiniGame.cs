/*
 * Runs a lottery ticket with three scratches. Show gives each cell a random value of 1, 2 or 5
 * with a matching sprite beneath it, then slides the ticket from x=12 to 0. Cells count only once
 * the slide has finished. TryActivateCell adds the values of the first three cells scratched,
 * starting from zero. Three seconds after the third cell, Update hides the ticket and passes the
 * sum to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace Minigame.Scratch
{
    public class ScratchMiniGame : MonoBehaviour, IMinigame
    {
        public SpriteRenderer LotteryTicket;
        public Sprite[] TicketLocale;
        public ScratchCell[] Cells;
        public SpriteRenderer[] Values;
        public Sprite[] ValueSprites;
        private int _activatedCellsCount = 0;
        private Action<int> _resultCallback;
        private int _reward;
        private double _endTime;
        private bool _ready = false;

        public void Show(int reward, Action<int> resultCallback)
        {
            _ready = false;

            // Index 1 when LocalManager.Ru is set, otherwise index 0.
            LotteryTicket.sprite = TicketLocale[LocalManager.Ru ? 1 : 0];

            _resultCallback = resultCallback;

            _activatedCellsCount = 0;
            _reward = 0;

            transform.position = new Vector3(12, 0, 0);

            for (int i = 0; i < Values.Length; i++)
            {
                // Range gives 0-99: 0-24 yields 1 (25%), 25-69 yields 2 (45%), and 70-99 yields 5
                // (30%). For example, a roll of 42 gives 2. Values and Cells are paired by index.
                int value = UnityEngine.Random.Range(0, 100);

                if (value < 25)
                {
                    value = 1;
                    Values[i].sprite = ValueSprites[0];
                }
                else if (value < 70)
                {
                    value = 2;
                    Values[i].sprite = ValueSprites[1];
                }
                else if (value < 100)
                {
                    value = 5;
                    Values[i].sprite = ValueSprites[2];
                }

                Cells[i].Initialize(value);
            }

            // _ready stays false until the slide completes, so scratches made earlier are refused.
            LeanTween.moveX(gameObject, 0, 2f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(()=> _ready = true);
        }

        public bool TryActivateCell(int cellValue)
        {
            if (!_ready) return false;
            // Accepts at most three cells. For example, values 2, 5 and 1 give a reward of 8.
            if (_activatedCellsCount > 2)
            {
                return false;
            }
            else
            {
                _reward += cellValue; 
                // Updated on every accepted cell, so after the third it holds that cell's time.
                _endTime = Time.time;
                _activatedCellsCount++;
                return true;                
            }            
        }

        private void Update()
        {
            if (_activatedCellsCount < 3) return;
            // Three seconds covers the cell's 2.5 s fade before hiding.
            if(Time.time - _endTime >= 3)
            {
                // Cleared before Hide so this check stops firing.
                _activatedCellsCount = 0;
                Hide();
            }
        }

        private void Hide()
        {
            _resultCallback.Invoke(_reward);
            gameObject.SetActive(false);
        }
    }
}
