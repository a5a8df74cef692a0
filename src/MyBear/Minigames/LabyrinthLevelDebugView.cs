/*
 * Shows the current labyrinth level and sublevel as "level-sublevel" text. It uses the first
 * Labyrinth found in the scene at Awake and the Text component on this object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.Minigames
{
    public class LabyrinthLevelDebugView : MonoBehaviour
    {
        private Labyrinth _labyrinth;

        private Text _text;

        public void Awake()
        {
            _labyrinth = FindObjectOfType<Labyrinth>();
            _text = GetComponent<Text>();
        }

        public void FixedUpdate()
        {
            _text.text = _labyrinth.LevelIndex + "-" + _labyrinth.SubLevelIndex;
        }
    }
}
