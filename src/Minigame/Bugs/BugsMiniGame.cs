/*
 * Runs the bug-tapping round. Show builds a pool of 50 randomly chosen bug prefabs, fades in the
 * background and starts the cat's colour cycle. Each frame, Update counts down a fixed 20 seconds,
 * changes the cat's colour every few seconds and launches the next pooled bug from a screen edge
 * every 0.2 seconds. Bugs call TapBug when tapped, and TapBug scores the tap against the current
 * colour. When time is up, half the score, truncated, goes to the callback given to Show.
 */
using System;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using UnityEngine.UI;

namespace Minigame.Bugs
{
    public class BugsMiniGame : MonoBehaviour, IMinigame
    {
        public SpriteRenderer Background;
        public GameObject[] Bugs;
        public Sprite[] CatColors;
        public GameObject CatcherCat;
        public GameObject Bushes;

        /// <summary>
        /// Seconds until the first colour change; after that, Update replaces it with a random
        /// value between 4 and 6.
        /// </summary>
        public double ChangePeriod;

        public RectTransform MinigameInfo;

        private int _currentColor;
        public Text PointsText;

        /// <summary>
        /// TapBug clamps this, so it is never below 0.
        /// </summary>
        private float _currentPoints;

        private SpriteRenderer _catRenderer;

        private double _lastTime;

        private double _lastBug;

        private double _gameStart;

        private Bug[] _bugsPool;

        private int _indexPool;
        private float _y0 = 2.0f, _x0 = 7.0f;

        public Text TimeText;

        private Action<int> _resultCallback;

        private StringBuilder _stringBuilder;

        public void Show(int reward, Action<int> resultCallback)
        {
            _resultCallback = resultCallback;
            _catRenderer = CatcherCat.GetComponent<SpriteRenderer>();
            // init all bugs
            _bugsPool = new Bug[50];
            for (int i = 0; i < _bugsPool.Length; i++)
            {
                int rand = Random.Range(0, Bugs.Length);
                _bugsPool[i] = Instantiate(Bugs[rand], Constants.VectorZero, Constants.IdentityQuaternion, transform).GetComponent<Bug>();
                _bugsPool[i].gameObject.SetActive(false);
            }
            
            HideCat();
            _gameStart = Time.time;
            _lastTime = Time.time;
            _currentPoints = 0;
            _stringBuilder = new StringBuilder();
            Background.color = new Color(1f, 1f, 1f, 0f);
            LeanTween.alpha(Background.gameObject, 1, 0.8f).setEase(LeanTweenType.easeInOutCirc);
            MinigameInfo.gameObject.SetActive(false);
            ResizeBackgroundToScreen();
        }

        void Update ()
        {
            if (Time.time - _gameStart >= 20)
            {
                // Example: 7 points give (int)(7 / 2.0) = 3.
                _resultCallback((int)(_currentPoints/2.0f));
                return;
            }
            double timeLeft = 20.0f - (Time.time - _gameStart);
            // Example: with 12.7 seconds left this shows 00:12 followed by the literal c; the
            // builder is cleared right after so the same one serves every frame.
            TimeText.text = _stringBuilder.Append(((int) timeLeft/60).ToString("00")).Append(":").Append(((int) timeLeft%60).ToString("00")).Append("c").ToString();
            _stringBuilder.Clear();
            // if we are at the time when we shoukd change color
            if (Time.time - _lastTime >= ChangePeriod)
            {
                ChangePeriod = Random.Range(4.0f, 6.0f);
                _lastTime = Time.time;
                HideCat();
            }
            if (Time.time - _lastBug >= 0.2f)
            {
                _lastBug = Time.time;
                // Random.Range(0, 100) returns 0 to 99, so the odds are 49 in 100; going_left
                // means the bug starts at -_x0 and moves right.
                bool going_left = Random.Range(0, 100) > 50;
                if (going_left)
                {
                    _bugsPool[_indexPool].transform.rotation = Quaternion.Euler(0,0,-90);
                }
                else
                {
                    _bugsPool[_indexPool].transform.rotation = Quaternion.Euler(0,0,90);
                }
                _bugsPool[_indexPool].Initialize(going_left, this);
                _bugsPool[_indexPool].gameObject.SetActive(true);
                _bugsPool[_indexPool].transform.position = new Vector3(going_left ? -_x0 : _x0, _y0 + Random.Range(-3.0f, 3.0f),0);
                // The pool is a ring, so after 50 spawns the oldest bug is reused wherever it is.
                _indexPool = (_indexPool + 1)%_bugsPool.Length;
            }
        }

        public string TapBug(int color)
        {
            if (color != _currentColor)
            {
                _currentPoints-=1.5f;
            }
            else
            {
                _currentPoints++;
            }
            // Example: from 0 points a wrong tap gives -1.5, which is raised to 0; a right tap
            // from 0 gives 1.
            _currentPoints = _currentPoints < 0 ? 0 : _currentPoints;
            float seconds = _currentPoints*30;
            // Points are shown as a time at 30 seconds each: 2.5 points give 75 seconds, shown as
            // 1:15.
            PointsText.text = string.Format("{0}:{1:00}", (int)(seconds/60), seconds % 60);
            return color == _currentColor ? "+" : "-";
        }

        private void ResizeBackgroundToScreen()
        {
            if (Background?.sprite == null)
            {
                return;
            }
            Background.transform.localScale = Vector3.one;

            var width = Background.sprite.bounds.size.x;
            var height = Background.sprite.bounds.size.y;

            var worldScreenHeight = ServiceLocator.Instance.MainCamera.orthographicSize * 2.0f;
            var worldScreenWidth = (worldScreenHeight / Screen.height) * Screen.width;

            // The larger ratio makes the sprite cover the screen in both directions. Example:
            // orthographic size 5 on a 1920x1080 screen gives a 17.78 by 10 world view, so a 10 by
            // 10 sprite gets max(1.778, 1) times 1.2, about 2.13.
            var scale = Mathf.Max((worldScreenWidth / width), (worldScreenHeight / height));
            Background.transform.localScale = new Vector3(scale*1.2f, scale*1.2f, 1);
        }

        private void HideCat()
        {
            // The colour changes only in the completion callback, once the cat is off screen;
            // until then, taps are still judged against the old colour.
            LeanTween.moveY(CatcherCat, -10.0f, 0.5f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(ChangeColor);
        }

        private void ChangeColor()
        {
            _currentColor = Random.Range(0, CatColors.Length);
            _catRenderer.sprite = CatColors[_currentColor];
            ShowCat();
        }

        private void ShowCat()
        {
            LeanTween.moveY(CatcherCat, -3.1f, 0.5f).setEase(LeanTweenType.easeInOutQuad);
        }
    }
}
