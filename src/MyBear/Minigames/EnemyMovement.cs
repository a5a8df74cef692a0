/*
 * Labyrinth enemy: walks the free cells one at a time, keeping its way along a corridor, turning where it must and
 * going back at a dead end; the enemy's index picks the way it sets off. Touching the hero starts a fight.
 */
using DG.Tweening;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.Minigames
{
    /// <summary>
    /// Init puts the enemy on its grid cell and calls Step. Step picks a direction, moves one cell
    /// by tween and calls itself again when the tween ends, so the enemy keeps walking as long as
    /// this chain runs. When no way is open, Step waits one step time on an empty tween and then
    /// tries again. Update compares the enemy's and the hero's local positions every frame, apart
    /// from the walking.
    /// </summary>
    public class EnemyMovement : SceneObject
    {
        private static readonly int[] DirectionsX = { 1, 0, -1, 0 };
        private static readonly int[] DirectionsY = { 0, 1, 0, -1 };

        [SerializeField]
        private float _stepTime = 0.6f;

        private int _x;
        private int _y;
        private int _direction;
        private int _startX;
        private int _startY;
        private Vector3 _startPosition;
        private Tweener _tweener;

        [Dependency]
        public Labyrinth Labyrinth { get; set; }

        public void Init(int x, int y, int enemyIndex)
        {
            _x = _startX = x;
            _y = _startY = y;
            // The index picks the first direction from the tables: index 5 gives 5 % 4 = 1, which
            // is a step of +1 in y.
            _direction = Mathf.Abs(enemyIndex) % DirectionsX.Length;
            _startPosition = transform.localPosition;
            Step();
        }

        public void Update()
        {
            var hero = Labyrinth.GetHeroGo().transform.localPosition;
            var position = transform.localPosition;
            // The two count as touching when they are less than half a cell apart both across and
            // down.
            if (Mathf.Abs(hero.x - position.x) < Labyrinth.StepRow / 2 && Mathf.Abs(hero.y - position.y) < Labyrinth.StepColumn / 2)
            {
                Labyrinth.GetHeroGo().GetComponent<HeroMovement>().EnemyFighting();
            }
        }

        public void OnDestroy()
        {
            // Killing the tween keeps its OnComplete from calling Step on a destroyed enemy.
            _tweener.Kill();
        }

        private void Step()
        {
            _direction = ChooseDirection();
            if (!CanWalk(_direction))
            {
                var t = 0f;
                _tweener = DOTween.To(() => t, value => t = value, 1f, _stepTime).OnComplete(Step);
                return;
            }

            _x += DirectionsX[_direction];
            _y += DirectionsY[_direction];
            // Grid y grows downward, so it is negated for the local position; positions are
            // offsets from the start cell.
            var position = _startPosition + new Vector3((_x - _startX) * Labyrinth.StepRow, -(_y - _startY) * Labyrinth.StepColumn, 0);
            _tweener = transform.DOLocalMove(position, _stepTime).SetEase(Ease.Linear).OnComplete(Step);
        }

        private int ChooseDirection()
        {
            if (CanWalk(_direction))
            {
                return _direction;
            }

            // These are the two directions at right angles to the current one; a random one is
            // taken when both are open.
            var left = (_direction + 1) % 4;
            var right = (_direction + 3) % 4;
            if (CanWalk(left) && CanWalk(right))
            {
                return Random.Range(0, 2) == 0 ? left : right;
            }

            if (CanWalk(left))
            {
                return left;
            }

            // With neither side open the enemy turns back. That way may be blocked too, and then
            // Step waits.
            return CanWalk(right) ? right : (_direction + 2) % 4;
        }

        private bool CanWalk(int direction)
        {
            var data = Labyrinth.LabLevelData;
            var x = _x + DirectionsX[direction];
            var y = _y + DirectionsY[direction];
            if (x < 0 || y < 0 || x >= data.GetLength(0) || y >= data.GetLength(1))
            {
                return false;
            }

            var cell = data[x, y];
            // Exit cells count as walls, so enemies never step onto the exit.
            return cell.IsFree && !cell.IsExit;
        }
    }
}
