/*
 * Runs the pair-connecting round on Plate children laid out as a grid 5 wide and 7 tall. Show
 * loads the level text once; then _fill picks a random level, may flip it, assigns plate types and
 * creates one path list per object type, and Update drops the plates in one after another. While
 * the player drags, plates edit Paths, CurrentType, LastPoint and LastPlate directly, and they
 * call CheckWin and Win when a path closes. Win makes Update walk all plates once more before
 * calling _reset, which clears the board and reports the reward through Hide.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

namespace Minigame.Connect
{
    public class MapController : MonoBehaviour, IMinigame
    {
        [HideInInspector]
        public int[] ObjectByType;
        [HideInInspector]
        public int CurrentType = -1;
        [HideInInspector]
        public Vector2 LastPoint;
        [HideInInspector]
        public Plate LastPlate;
        [HideInInspector]
        public List<Plate>[] Paths;
        public bool Drawing;
        [HideInInspector]
        public int StartType;
        public Sprite[] Objects;
        public Sprite[] Inpassibles;
        public Sprite[] LineFragments;

        private Plate[] _plates;
        private bool _giving;
        private bool _initialized;
        private bool _wining;

        private List<int[][]> _maps = new List<int[][]>();
        private int[][] _map;
        private int _w;
        private int _h;
        private int _current = 0;
        /// <summary>
        /// True between rounds; Show and _givePlates do nothing while it is false.
        /// </summary>
        private bool _idle = true;

        private Action<int> _resultCallback;
        private int _reward;

        private void _init()
        {
            _plates = transform.GetComponentsInChildren<Plate>();
            var text = Resources.LoadAll("MiniGames/", typeof(TextAsset));
            // Only the first text asset found under Resources/MiniGames is read, one map row per
            // line.
            var lines = ((TextAsset)text[0]).text.Split('\n');

            var linesCount = 0;
            var map = new int[7][];
            // The last element is skipped because it follows the final line break, and a trailing
            // block of fewer than 7 lines is never added.
            for (int i = 0; i < lines.Length-1; i++)
            {

                map[linesCount] = new int[5];
                // Only the first five characters of a row are read, so a trailing carriage return
                // is ignored; a row shorter than five characters throws an index exception.
                for (int j = 0; j < map[linesCount].Length; j++)
                {
                    if (lines[i][j] != 'x')
                    {
                        map[linesCount][j] = (int)Char.GetNumericValue(lines[i][j]);
                    }
                    else
                    {
                        // An x marks an impassable cell: 32 becomes type 31 after the minus one in
                        // _fill, and Plate treats 31 as impassable.
                        map[linesCount][j] = 32;
                    }
                }
                linesCount++;
                if (linesCount == 7)
                {
                    linesCount = 0;
                    _maps.Add(map);
                    map = new int[7][];
                }
            }

            for (int i = 0; i < _plates.Length; i++)
            {
                // Moves each plate to world z 0 before SetController records its table position.
                _plates[i].transform.position -= new Vector3(0, 0, _plates[i].transform.position.z);
                _plates[i].SetController(this);
            }

            _initialized = true;
        }

        public void Show(int reward, Action<int> resultCallback)
        {
            _resultCallback = resultCallback;
            _reward = reward;
            if (!_initialized)
            {
                _init();
            }
            // Reward and callback are stored before this check, so a call during a running round
            // replaces them without restarting the round.
            if (!_idle)
            {
                return;
            }
            gameObject.SetActive(true);
            _givePlates();
        }

        public void Hide()
        {
            // Reports the full reward stored by Show, so Show must have set the callback first.
            _resultCallback(_reward);
            gameObject.SetActive(false);
        }

        public bool CheckWin()
        {
            var win = true;
            
            // Every path is checked without stopping early so that every endpoint gets its grow or
            // shrink animation.
            foreach (var path in Paths)
            {
                var pathWin = true;
                if (path.Count == 0)
                {
                    win = false;
                    continue;
                }
                if (path[0].Type != path[path.Count - 1].Type)
                {
                    pathWin = false;
                }
                // In Plate, re-entering the starting plate also ends a drag, so a path whose first
                // and last plate are the same does not count.
                if (path[0] == path[path.Count - 1])
                {
                    pathWin = false;
                }
                win &= pathWin;

                if (pathWin)
                {
                    LeanTween.scale(path[0].gameObject, Constants.VectorOne * 1.5f, 0.5f).setEaseInOutExpo();
                    LeanTween.scale(path[path.Count - 1].gameObject, Constants.VectorOne * 1.5f, 0.5f).setEaseInOutExpo();
                }
                else
                {
                    LeanTween.scale(path[0].gameObject, Constants.VectorOne, 0.5f).setEaseInOutExpo();
                    LeanTween.scale(path[path.Count - 1].gameObject, Constants.VectorOne, 0.5f).setEaseInOutExpo();
                }
            }
            return win;
        }

        public void Win()
        {
            _current = 0;
            _wining = true;
        }

        private void _fill()
        {
            ObjectByType = new int[4];
            for (int i = 0; i < 4; i++)
            {
                ObjectByType[i] = i;
            }
            // Starts as 0, 1, 2, 3 and is then passed to Shuffle.
            ObjectByType.Shuffle<int>();

            var level = Random.Range(0, _maps.Count);
            _map = _maps[level];
            _w = _map[0].Length;
            _h = _map.Length;

            // Random.Range on integers excludes the upper bound, so 0 and 1 choose a flip and 2
            // keeps the level as loaded; _w and _h were read before the flip.
            var flip = Random.Range(0, 3);
            
            if (flip == 0)
            {
                _map = _map.FlipMatrixHorizontally();
            }
            if (flip == 1)
            {
                _map = _map.FlipMatrixVertically();
            }
            
            for (int i = 0; i < _plates.Length; i++)
            {
                _plates[i].transform.position = new Vector3(-7, _plates[i].Position.y, 0);
            }

            var inpassibles = false;
            for (int x = 0; x < _w; x++)
            {
                for (int y = 0; y < _h; y++)
                {
                    if (_map[y][x] != 0)
                    {
                        // Plates are taken in row-major order: with width 5, cell x 2, y 3 is
                        // plate 17, so the children must be in that order and number at least
                        // width times height. A cell value v becomes type v minus 1, and 0 leaves
                        // the plate untyped.
                        _plates[y*_w + x].SetType(_map[y][x] - 1);
                        if (_map[y][x] == 4)
                        {
                            inpassibles = true;
                        }
                    }
                    _plates[y*_w + x].SetPosition(x,y);
                }
            }

            // A level with a 4 cell uses type 3 and so needs a fourth path list; otherwise types
            // run from 0 to 2.
            if (inpassibles)
            {
                Paths = new List<Plate>[4];
            }
            else
            {
                Paths = new List<Plate>[3];
            }
            for (int i = 0; i < Paths.Length; i++)
            {
                Paths[i] = new List<Plate>();
            }
        }

        private void _givePlates()
        {
            if (!_idle)
            {
                return;
            }
            _fill();
            _giving = true;
            _idle = false;
        }

        public void Update()
        {
            if (_giving)
            {
                // Begin returns true only on the call after a plate comes within 7 units of its
                // place. So plates fall in from y 7 one after another, each one starting while the
                // previous one is still settling.
                if (_plates[_current].Begin(new Vector3(_plates[_current].Position.x, 7, 0)))
                {
                    if (_current < _plates.Length - 1)
                    {
                        _current++;
                    }
                    else
                    {
                        _giving = false;
                        _current = 0;
                    }
                }
            }
            if (_wining)
            {
                // End finishes at once, so this pass advances one plate per frame and calls _reset
                // after the last one.
                if (_plates[_current].End(new Vector3(_plates[_current].Position.x, 7, 0)))
                {
                    if (_current < _plates.Length - 1)
                    {
                        _current++;
                    }
                    else
                    {
                        _wining = false;
                        _current = 0;
                        _reset();
                    }
                }
            }
        }

        public void StopDrawing()
        {
            Drawing = false;
        }

        private void _reset()
        {
            _idle = true;
            _giving = false;
            _wining = false;
            for (int i = 0; i < _plates.Length; i++)
            {
                _plates[i].Reset();
            }
            foreach (var path in Paths)
            {
                path.Clear();
            }
            CurrentType = -1;
            LastPlate = null;
            Hide();
        }

        public void ForceClose()
        {
            // Same teardown as _reset, but it also rewinds _current and is skipped between rounds,
            // so Hide and the callback run only when a round is open.
            if (_idle)
            {
                return;
            }
            _idle = true;
            _giving = false;
            _wining = false;
            _current = 0;
            for (int i = 0; i < _plates.Length; i++)
            {
                _plates[i].Reset();
            }
            foreach (var path in Paths)
            {
                path.Clear();
            }
            CurrentType = -1;
            LastPlate = null;
            Hide();
        }
    }
}
