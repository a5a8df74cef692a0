/*
 * Lays out a labyrinth as a grid inside a UI RectTransform, placing each cell's object at its
 * indices times per-cell step sizes. Init must run before any spawning, because the steps start at
 * zero and would stack every object at the origin with zero size. SpawnEnviroment is called per
 * cell: ordinary cells get their object at once, while hero and enemy start cells are only
 * recorded. SpawnHeroAndEnemy then creates the recorded enemies and the hero, and the hero is
 * rebuilt at its start cell whenever it reports death. ClearEnemy empties the recorded enemy
 * starts before another layout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

namespace MyBear.Minigames
{
    public class LabyrinthDraw : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _labyrinthRect;

        [SerializeField]
        private HeroMovement _hero;

        private float _stepRow;
        private float _stepColumn;

        /// <summary>
        /// Set only by a hero start cell, so it stays (0, 0) when the layout has none and the hero
        /// then spawns at grid position (0, 0).
        /// </summary>
        private KeyValuePair<int, int> _startPosition;

        /// <summary>
        /// Enemy start cells gathered during layout. Entries accumulate across SpawnEnviroment
        /// calls until ClearEnemy runs, so a second layout without clearing would also spawn the
        /// earlier enemies.
        /// </summary>
        private List<EnemyInfo> _enemyPosition = null;

        public static Vector2 JoystickVector { get; private set; }
        public HeroMovement HeroGo { get; private set; }

        private List<GameObject> _gameObjects;

        public void Awake()
        {
            _enemyPosition = new List<EnemyInfo>();
        }

        public void Init(float row, float column)
        {
            _stepRow = row;
            _stepColumn = column;
        }

        public void ClearEnemy()
        {
            _enemyPosition.Clear();
        }

        /// <summary>
        /// A cell flagged as both hero and enemy start counts only as the hero start. For enemy
        /// cells the spawn prefab is stored for SpawnEnemy rather than instantiated here.
        /// </summary>
        public void SpawnEnviroment(CellInfo cellInfo, GameObject spawn, int row, int column) 
        {
            if (!cellInfo.isHeroStartCell && !cellInfo.isEnemyStartCell)
            {
                if (spawn != null) 
                {
                    cellInfo.CurrentObj = SpawnObject(spawn, row, column);
                }
            }
            else if(cellInfo.isHeroStartCell)
            {
                _startPosition = new KeyValuePair<int, int>(row, column);
            } 
            else if(cellInfo.isEnemyStartCell) 
            {
                _enemyPosition.Add(new EnemyInfo()
                {
                    PosX = row,
                    PosY = column,
                    Enemy = spawn,
                    EnemyIndex = cellInfo.EnemyId
                });
            }
        }
        /// <summary>
        /// Moves each gate or key cell's object to the end of its parent's children, because later
        /// UI siblings render on top. This needs CurrentObj set for those cells, which
        /// SpawnEnviroment does only for non-start cells that were given a spawn prefab.
        /// </summary>
        public void ReplaceGlowsToEnd(CellInfo[,] cellinfo)
        {
            for (int i = 0; i < cellinfo.GetLength (0); i++) 
            {
                for (int k = 0; k < cellinfo.GetLength (1); k++) 
                {
                    CellInfo cell = cellinfo [i, k];
                    if (cell.GateId != 0 || cell.KeyId != 0) 
                    {
                        cell.CurrentObj.transform.SetAsLastSibling();
                    }
                }
            }
        }

        // SPAWNS

        public void SpawnHeroAndEnemy()
        {
            // Enemies are spawned first, then the hero, which moves itself to the last sibling so
            // it appears above them.
            SpawnEnemy();
            SpawnHero();
        }

        void SpawnHero()
        {
            HeroGo = Instantiate(_hero, _labyrinthRect.transform);
            HeroGo.transform.SetAsLastSibling();

            ChangeSize(HeroGo.gameObject, _startPosition.Key, _startPosition.Value, false);

            var heroMovement = HeroGo.GetComponent<HeroMovement>();
            heroMovement.Init(_startPosition.Key, _startPosition.Value);
            heroMovement.OnHeroDie += RespawnHero;
        }

        private void RespawnHero()
        {
            // Unsubscribing before the destroy stops the old instance from calling RespawnHero
            // again; SpawnHero subscribes the new instance.
            HeroGo.GetComponent<HeroMovement>().OnHeroDie -= RespawnHero;

            Destroy(HeroGo.gameObject);
            SpawnHero();
        }

        void SpawnEnemy()
        {
            foreach(EnemyInfo enemy in _enemyPosition)
            {
                GameObject go = Instantiate(enemy.Enemy);
                go.transform.SetParent(_labyrinthRect);
                ChangeSize(go, enemy.PosX, enemy.PosY, false);
                go.GetComponent<EnemyMovement>().Init(enemy.PosX, enemy.PosY, enemy.EnemyIndex);
            }
        }

        GameObject SpawnObject(GameObject spawn, int row, int column)
        {
            var go = Instantiate(spawn, _labyrinthRect.transform);
            return ChangeSize(go, row, column);
        }

        /// <summary>
        /// Positions and sizes a spawned object as one grid cell. The first index times the column
        /// step gives x, and the second index times the row step gives a downward y. For example,
        /// with _stepColumn 50, _stepRow 40, row 2 and column 3, the anchor position is (100, -120)
        /// and the size is (50, 40).
        /// </summary>
        GameObject ChangeSize(GameObject go, int row, int column, bool withChildren = true)
        {
            go.transform.localScale = Vector3.one;
            RectTransform rect;
            // Uses the RectTransform found by GetComponentInChildren, or the object's own
            // RectTransform when that search finds none.
            if(go.GetComponentInChildren<RectTransform>() == null) {
                rect = go.GetComponent<RectTransform>();
            } else {
                rect = go.GetComponentInChildren<RectTransform>();
            }
            rect.anchoredPosition = new Vector3(_stepColumn * row, -1 * _stepRow * column, 0);
            rect.sizeDelta = new Vector2(_stepColumn, _stepRow);

            // Children turned by exactly 90 or 270 degrees on z get width and height swapped so
            // they still fill the cell once rotated, giving (40, 50) for the steps in the example
            // above.
            if (withChildren)
            {
                for (int i = 0; i < rect.childCount; i++) {
                    var rt = rect.GetChild (i).GetComponent<RectTransform> ();
                    if (rt != null)
                    {
                        float angle = Mathf.Abs(rt.localRotation.eulerAngles.z);
                        if (angle == 90f || angle == 270f) {
                            rt.sizeDelta = new Vector2(_stepRow,_stepColumn);
                        } else {
                            rt.sizeDelta = new Vector2(_stepColumn,_stepRow);
                        }
                    }
                }
            }
            return go;
        }

        private void ResetAlpha(GameObject go) 
        {
            var image = go.GetComponent <Image>();
            var color = image.color;
            color.a = 0f;
            image.color = color;
            image.DOFade(1f, 1f);

            var childrenImages = go.GetComponentsInChildren<Image>();
            foreach (var childImage in childrenImages)
            {
                color = childImage.color;
                color.a = 0f;
                childImage.color = color;
                childImage.DOFade (1f, 1f);
            }
        }
    }
}
