/*
 * Runs a pair-matching game over this object's Card children. Show gathers the cards, _fillCards
 * shuffles them and gives matching faces in pairs, and Update deals the cards one at a time. Cards
 * report face-up results to OpenCard, which holds the first card of a pair, marks matches and
 * flips mismatches back. Once every card is matched, Update collects them with End, resets them,
 * and Hide passes the stored reward, unchanged, to the callback. _idle blocks a second Show or
 * deal until a reset.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CardController : MonoBehaviour, IMinigame
{
    public Sprite[] CardFaces;
    private Card[] _cards;
    private Card _currentCard;
    /// <summary>
    /// Public so each Card can ignore clicks while dealing is in progress.
    /// </summary>
    public bool givingCards = false;
    bool collectingCards = false;
    /// <summary>
    /// Counts matched cards. Reaching _cards.Length starts the collection.
    /// </summary>
    private int _opened;
    private bool _idle = true;
    private int _reward;
    private Action<int> _rewardCallback;
    public void Show(int reward, Action<int> callback)
    {
        if (!_idle)
        {
            return;
        }
        _reward = reward;
        _rewardCallback = callback;
        gameObject.SetActive(true);
        // The list is rebuilt from the children on every Show. setController re-captures their
        // current transforms as the table layout.
        _cards = new Card[transform.childCount];

        _currentCard = null;

        // _reset leaves this index at _cards.Length after a collection, so it is rewound here.
        currentCard = 0;

        for (int i = 0; i < transform.childCount; i++)
        {
            _cards[i] = transform.GetChild(i).GetComponent<Card>();
            _cards[i].setController(this);
        }

        GiveCards();
    }

    public void Hide()
    {
        _rewardCallback.Invoke(_reward);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Expects an even number of children and at least half that many CardFaces. Example with 4
    /// cards shuffled to [2,0,3,1]: cards 2 and 0 get face 0, and cards 3 and 1 get face 1.
    /// </summary>
    private void _fillCards()
    {
        int[] cards = new int[_cards.Length];

        for (int i = 0; i < _cards.Length; i++)
        {
            cards[i] = i;
        }

        ArrayShuffle.Shuffle<int>(cards);
        
        int k = 0;

        for (int i = 0; i < _cards.Length; i++)
        {
            // Stacks every card at one off-table point. Begin then moves each card from there to
            // its table spot.
            _cards[cards[i]].transform.position = new Vector3(0, -7f);
            _cards[cards[i]].Type = k;
            _cards[cards[i]].FrontImage = CardFaces[k];

            if (i % 2 == 1) k++;
        }
    }

    public void OpenCard(Card card)
    {
        if (_currentCard == null)
        {
            _currentCard = card;
        }
        else
        {
            // A matched pair needs two different cards with the same Type. Both are marked Opened,
            // so clicks on them are ignored from then on.
            if (_currentCard.Type == card.Type && _currentCard != card)
            {
                _currentCard.Opened = card.Opened = true;
                _currentCard = null;
                _opened += 2;
                if(_opened == _cards.Length)
                {
                    CollectCards();
                }
            }
            else
            {
                // On a mismatch both cards turn face down, and the pair starts over.
                _currentCard.FlipBack();
                card.FlipBack();
                _currentCard = null;
                currentCard = 0;
            }
        }
    }

    public void GiveCards()
    {
        if (!_idle)
        {
            return;
        }
        _fillCards();        
        givingCards = true;
        _idle = false;
    }

    public void CollectCards()
    {
        collectingCards = true;
    }


    int currentCard = 0;

    void Update()
    {
        if (givingCards)
        {
            // Begin returns true only after this card has arrived. As a result, cards are dealt
            // one at a time in child order.
            if (_cards[currentCard].Begin(new Vector3(0, -7f)))
            {
                if (currentCard < _cards.Length - 1)
                {
                    currentCard++;
                }
                else
                {
                    givingCards = false;
                    currentCard = 0;
                }
            }
        }
        if (collectingCards)
        {
            // After a match _currentCard is null, so each card goes through End to the stacking
            // point.
            if (_cards[currentCard] == _currentCard)
            {
                if (currentCard < _cards.Length) currentCard++;
            }
            else if (_cards[currentCard].End(new Vector3(0, -7f)) && currentCard < _cards.Length)
            {
                currentCard++;
            }

            // After the last card, _reset hides the game and invokes the callback.
            if(currentCard == _cards.Length)
            {
                _reset();
            }
        }
    }

    /// <summary>
    /// EndReset and ForceClose do the same full stop and hide. The _idle guard means the callback
    /// fires at most once per session.
    /// </summary>
    public void EndReset()
    {
        if (_idle) return;

        _idle = true;
        givingCards = false;
        collectingCards = false;
        _opened = 0;
        currentCard = 0;
        for (int i = 0; i < _cards.Length; i++)
        {
            _cards[i].ResetCard();
        }

        Hide();
    }

    public void ForceClose()
    {
        if (_idle) return;

        _idle = true;
        givingCards = false;
        collectingCards = false;
        _opened = 0;
        currentCard = 0;

        for (int i = 0; i < _cards.Length; i++)
        {
            _cards[i].ResetCard();
        }
        Hide();
    }

    /// <summary>
    /// Runs on a natural finish. It checks no guard, leaves currentCard at the end, and relies on
    /// Show to rewind it.
    /// </summary>
    private void _reset()
    {
        _idle = true;
        givingCards = false;
        collectingCards = false;
        _opened = 0;
        for (int i = 0; i < _cards.Length; i++)
        {
            _cards[i].ResetCard();
        }
        Hide();
    }
}
