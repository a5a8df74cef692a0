/*
 * Loads labyrinth layouts from the "Labyrinth" JSON resource, picks a level and sublevel, parses
 * the chosen layout into the CellInfo grid, and has LabyrinthDraw spawn scenery, the hero and
 * enemies. Each layout is a list of strings: the first is a ';'-separated header whose first field
 * is the level number, and the rest are ';'-separated rows of ','-separated cell names. The level
 * advances after every two completions. Once the last level has been finished twice, random levels
 * are served. HP and immortality are tracked here for HeroMovement, and Inited and NewLevel are
 * raised for listeners.
 */
using System;
using MyBear.Extension;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DRARITEC.Audio;
using MyBear.Minigames;
using Newtonsoft.Json;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace MyBear.Minigames
{
    public class Labyrinth : SceneObject
    {
        [UnityDI.Dependency] public LabyrinthController LabyrinthController { get; set; }
        
        [SerializeField]
        private RectTransform _labyrinthRect;
        [SerializeField]
        private string _skinName;
        
        [SerializeField]
        private GameObject _debugPanel;
        [SerializeField]
        private GameObject _debugButtons;
        [SerializeField]
        private LabyrinthDraw _labyrinthDraw;
        [SerializeField]
        private Image _backGround;
        [SerializeField] private Image _fader;
        
        [SerializeField]
        private GameObject[] _details;

        //DROPDOWN
        [SerializeField]
        private Dropdown _dropDownlvl1;
        [SerializeField]
        private Dropdown _dropDownlvl2;
        [SerializeField]
        private Dropdown _dropDownlvl3;
        [SerializeField]
        private Dropdown _dropDownlvl4;
        [SerializeField]
        private Dropdown _dropDownlvl5;
        [SerializeField]
        private Dropdown _dropDownlvl6;
        [SerializeField]
        private Dropdown _dropDownlvl7;
        [SerializeField]
        private Dropdown _dropDownlvl8;
        [SerializeField]
        private Dropdown _dropDownlvl9;
        [SerializeField]
        private Dropdown _dropDownlvl10;
        [SerializeField]
        private Dropdown _dropDownlvl11;
        //END DROPDOWN
        
        //BUTTONS
        [SerializeField]  private Button _showDebugLevelsButton;
        [SerializeField]  private Button _winLevelButton;
        
        /// <summary>
        /// Seconds of immunity after a hit, read by HeroMovement's realtime wait.
        /// </summary>
        [SerializeField] private float _playerImmortalityTime = 3f;
        //END BUTTONS

        public Action Inited;
        public Action NewLevel;

        public event Action OnRespawnHero;

        #region Visibility
        /// <summary>
        /// Width of the rect divided by the layout's row count; HeroMovement applies it per change
        /// of the first index.
        /// </summary>
        public float StepRow { get; set; }
        public float StepColumn { get; set; }
        #endregion

        #region LevelData
        private List<List<string>> _labLevelList = new List<List<string>>();
        /// <summary>
        /// Name fragment pairs swapped by Rotate. Order matters: "ExitLeft" matches the exit pair
        /// first and becomes "Exit" instead of "ExitUp".
        /// </summary>
        private List<List<string>> _roadKeys = new List<List<string>>()
        {
            new List<string>()
            {
                "ExitRight",
                "ExitDown"
            },
            new List<string>()
            {
                "ExitLeft",
                "Exit"
            },
            new List<string>()
            {
                "RoadH",
                "RoadV"
            },
            new List<string>()
            {
                "Left",
                "Up"
            },
            new List<string>()
            {
                "Right",
                "Down"
            },
            new List<string>()
            {
                "LD",
                "RU"
            },
        };


        private List<string> _currentLevel = new List<string>();
        /// <summary>
        /// Pool of sublevel layouts for _lvl; a randomly chosen sublevel is removed, so it does not
        /// repeat until the pool is rebuilt.
        /// </summary>
        private List<List<string>> _currentlvlList = new List<List<string>>();
        private int _lvl = 0;

        public int LevelIndex { get; private set; }
        public int SubLevelIndex { get; private set; }
        
        #endregion

        #region HP
        /// <summary>
        /// MaxLvl is the last level; MaxShowLastLvl is how many completions of it switch on random
        /// level selection.
        /// </summary>
        private const int MaxLvl = 9;
        private const int MaxShowLastLvl = 2;
        private const int MaxDifficulty = 3;
        private int _hp;
        private bool _isPlayerImmortal;
        private bool _isAllLevelsCompleted = false;
        private int _endLvlCounter = 0;
        #endregion

        /// <summary>
        /// Indexed by layout row, then by cell within the row. HeroMovement treats the first index
        /// as X.
        /// </summary>
        public CellInfo[,] LabLevelData;
        private int _sameLevelCounter;


        public void Start()
        {
            InitList();
            // A negative sublevel means a random sublevel of level 1.
            ChooseLevel(1, -10);
            Inited.SafeInvoke();
        }
        
        /// <summary>
        /// Clears the spawned objects, reloads the JSON and resets level tracking, then starts
        /// again from level 1 as Start does.
        /// </summary>
        public void Restart(){
            _labyrinthDraw.ClearEnemy();
            DestroyAll();
            _labLevelList = new List<List<string>>();
            _roadKeys = new List<List<string>>()
            {
                new List<string>()
                {
                    "ExitRight",
                    "ExitDown"
                },
                new List<string>()
                {
                    "ExitLeft",
                    "Exit"
                },
                new List<string>()
                {
                    "RoadH",
                    "RoadV"
                },
                new List<string>()
                {
                    "Left",
                    "Up"
                },
                new List<string>()
                {
                    "Right",
                    "Down"
                },
                new List<string>()
                {
                    "LD",
                    "RU"
                },
            };
            _isAllLevelsCompleted = false;
            _lvl = 0;
            InitList();
            ChooseLevel(1, -10);
            Inited.SafeInvoke();
        }

        private void InitList()
        {
            TextAsset file = Resources.Load("Labyrinth") as TextAsset;
            _labLevelList = JsonConvert.DeserializeObject<List<List<string>>>(file.text);
        }

        public void SetBack(GameObject back)
        {
            var image = back.GetComponent<Image>();
            _backGround.sprite = image.sprite;
        }

        public GameObject GetHeroGo()
        {
            return _labyrinthDraw.HeroGo.gameObject;
        }

        /// <summary>
        /// The first count divides the width and the second divides the height, so each layout row
        /// is drawn as a vertical screen column.
        /// </summary>
        private void CalculateSteps(int rl, int cl)
        {
            StepColumn = _labyrinthRect.rect.height / cl;
            StepRow = _labyrinthRect.rect.width / rl;
            _labyrinthDraw.Init(StepColumn, StepRow);
        }
        
        /// <summary>
        /// Rebuilds the sublevel pool when the level changes or the pool is empty. A negative
        /// sublevel picks one at random and removes it from the pool.
        /// </summary>
        private void ChooseLevel(int lvl, int sublvl)
        {
            var isMinus = sublvl < 0;
            // Random.Range with ints excludes the maximum, so this draws levels 3 to 9.
            if (_isAllLevelsCompleted)
            {
                lvl = Random.Range(3, 10);
            }
            
            if (_lvl != lvl || _currentlvlList.Count == 0)
            {
                
                _lvl = lvl;
                _currentlvlList.Clear();
                foreach (var item in _labLevelList)
                {
                    var header = item.First().Split(';');
                    var itemLvl = int.Parse(header[0]);
                   
                    if (itemLvl == lvl)
                    {
                        _currentlvlList.Add(item.GetRange(1, item.Count - 1));
                    }
                }
            }
            
            // Rerolls until the level differs from _lvl, then rebuilds the pool for it. Example:
            // _lvl 9, first draw 5 sets _lvl to 5, the reroll lands on 7, level 7 is served and
            // _lvl stays 5.
            if (_isAllLevelsCompleted)
            {
                if (_lvl == lvl)
                {
                    do
                    {
                        lvl = Random.Range(3, 10);
                    } while (_lvl == lvl);
                }
                _currentlvlList.Clear();
                foreach (var item in _labLevelList)
                {
                    var header = item.First().Split(';');
                    var itemLvl = int.Parse(header[0]);
                   
                    if (itemLvl == lvl)
                    {
                        _currentlvlList.Add(item.GetRange(1, item.Count - 1));
                    }
                }
            }

            if (isMinus)
            {
                sublvl = Random.Range(1, _currentlvlList.Count + 1);
            }

            if (_isAllLevelsCompleted)
            {
                // Serves sublevel 1 to 3, so each of levels 3 to 9 needs at least three sublevels.
                sublvl = Random.Range(1, 4);
            }
            
            LevelIndex = lvl;
            SubLevelIndex = sublvl;
            _currentLevel = _currentlvlList[sublvl - 1];
            if (isMinus && !_isAllLevelsCompleted)
            {
                _currentlvlList.Remove(_currentLevel);
            }

            string[] firstRow = _currentLevel.First().Split(';');
            
            // The header string was dropped by GetRange, so Count is the number of grid rows. One
            // trailing field per row is ignored.
            LabLevelData = new CellInfo[_currentLevel.Count, firstRow.Length - 1];
            ParseList();
            NewLevel.SafeInvoke();
        }

        /// <summary>
        /// Damage becomes zero while immortal. Gains apply only while HP is below 3, and losses
        /// always apply. Example: 3 + 1 stays 3, and 1 - 1 reaches 0 and calls Done.
        /// </summary>
        public void ChangeHp(int change)
        {
            if (change < 0 && _isPlayerImmortal)
            {
                change = 0;
            }
            if(_hp < 3 || change < 0)
                _hp += change;
            

            if (_hp == 0)
            {
                Done();
            }
        }

        public bool IsPlayerImmortal
        {
            set => _isPlayerImmortal = value;
        }
        
        public float PlayerImmortalityTime => _playerImmortalityTime;

        private void DestroyAll()
        {
            foreach (Transform tr in _labyrinthRect.transform)
            {
                Destroy(tr.gameObject);
            }
        }

        /// <summary>
        /// Counts completions of the last level; the second one switches on random selection. The
        /// score is added at once, and the level reset waits for a 0.5 s fade to opaque.
        /// </summary>
        public void LevelDone()
        {
            if (_lvl == MaxLvl)
            {
                _endLvlCounter++;
                if (_endLvlCounter == MaxShowLastLvl)
                {
                    _isAllLevelsCompleted = true;
                    _endLvlCounter = 0;
                }
            }
            _fader.DOFade(1, 0.5f).OnComplete(ResetLevel);
            LabyrinthController.AddScore(1);
        }

        /// <summary>
        /// Fades back in and clears enemies and all children of the labyrinth rect. Every second
        /// completion advances the level, capped at 9; otherwise the same level is served again
        /// with another random sublevel. Example: level 4 finished twice leads to level 5.
        /// </summary>
        private void ResetLevel()
        {
            _fader.DOFade(0, 0.5f);
            _labyrinthDraw.ClearEnemy();
            DestroyAll();
            _sameLevelCounter++;
            var tempLevel = _lvl;
            if (_sameLevelCounter >= 2)
            {
                _sameLevelCounter = 0;
                tempLevel = _lvl == MaxLvl ? _lvl : _lvl + 1;
            }
            ChooseLevel(tempLevel, -10);
        }
        
        public void Done()
        {

        }

        public event Action Completed;

        /// <summary>
        /// Every ','-separated word builds a CellInfo and writes it to the same slot, so the last
        /// word's info stays in the grid. Every word that names a detail is drawn.
        /// </summary>
        private void ParseList()
        {
            int i = 0;
            foreach (var item in _currentLevel)
            {
                string[] cells = item.Split(';');

                CalculateSteps(_currentLevel.Count, cells.Length - 1);
                for (int j = 0; j < cells.Length - 1; j++)
                {
                    string[] words = cells[j].Split(',');
                    foreach (var word in words)
                    {
                        string cellName = word.Trim();
                        
                        var info = new CellInfo();
                        info.InitByName(cellName);

                        LabLevelData[i, j] = info;

                        if (_details.Any(x => x.name == cellName))
                        {
                            // The prefab looked up is the one named by the rotated name, not by
                            // the name that passed the check.
                            GameObject detail = _details.FirstOrDefault(x => x.name == Rotate(cellName));
                            _labyrinthDraw.SpawnEnviroment(info, detail, i, j);
                        }
                    }
                }
                i += 1;
            }

            _labyrinthDraw.SpawnHeroAndEnemy();
            _labyrinthDraw.ReplaceGlowsToEnd(LabLevelData);
        }

        /// <summary>
        /// Returns the name with the first matching fragment swapped for its partner, or the name
        /// unchanged if no pair matches. Example: "RoadH" becomes "RoadV".
        /// </summary>
        private string Rotate(string item)
        {
            foreach (var rotateItem in _roadKeys)
            {
                string chSuf = ChangeSuffix(rotateItem, item);
                if (!String.IsNullOrEmpty(chSuf))
                {
                    return chSuf;
                }
            }
            return item;
        }

        private string ChangeSuffix(List<string> parts, string item)
        {
            for (int i = 0; i < parts.Count; i++)
            {
                if (item.Contains(parts[i]))
                {
                    // The modulo wraps the last entry back to the first, so each pair swaps both
                    // ways.
                    return item.Replace(parts[i], parts[(i + 1) % parts.Count]);
                }
            }
            return null;
        }
    }
}
