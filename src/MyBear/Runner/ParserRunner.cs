/*
 * Builds the runner track from the text resource "RunnerTrack": one segment a line, "name;length in cells;difficulty;
 * decor;lanes of the rival's path" (lanes comma-separated, optional). The named segment of the scene is placed at
 * the end of the track, or a copy of it when it is already in use; when the character has passed the first
 * segment it is taken away and the next line is added (after the last line the first comes again). Each segment's
 * PositonX is the x where it ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyBear.Extension;
using UnityEngine;

namespace MyBear.Runner
{
    public class ParserRunner : MonoBehaviour
    {
        private const string TrackResource = "RunnerTrack";

        [SerializeField]
        private List<Segment> _segments = new List<Segment>();

        [SerializeField]
        private int _segmentsOnTrack = 4;

        [SerializeField]
        private float _startX;

        private readonly List<string[]> _lines = new List<string[]>();
        private readonly List<Segment> _track = new List<Segment>();
        private int _nextLine;
        private float _endX;
        private Segment _aiSegment;

        public event Action<PathRunner> OnUpdatePathAi;

        private float CellLength
        {
            get { return FindObjectOfType<RunnerController>().SizeCell.x; }
        }

        public void LoadScene()
        {
            if (_lines.Count == 0)
            {
                var text = ((TextAsset) Resources.Load(TrackResource)).text;
                _lines.AddRange(text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).Select(l => l.Split(';')));
            }

            _segments.ForEach(s => s.gameObject.SetActive(false));
            _nextLine = 0;
            _endX = _startX;
            for (var i = 0; i < _segmentsOnTrack; i++)
            {
                AddSegment();
            }

            ResetPathAi();
        }

        public float GetPosSegment(int index)
        {
            return _track[index].PositonX;
        }

        public void ReloadSegment()
        {
            _track[0].DisableSegment();
            _track.RemoveAt(0);
            AddSegment();
        }

        public void UpdatePathAi()
        {
            if (_track.Count > 1 && _aiSegment != _track[1])
            {
                _aiSegment = _track[1];
                OnUpdatePathAi.SafeInvoke(_aiSegment.GetPath());
            }
        }

        public void ReloadScene()
        {
            _track.ForEach(s => s.DisableSegment());
            _track.Clear();
            LoadScene();
        }

        public void ResetPathAi()
        {
            _aiSegment = _track[0];
            OnUpdatePathAi.SafeInvoke(_aiSegment.GetPath());
        }

        public void ClearObstacles()
        {
            foreach (var segment in _track.Take(2))
            {
                foreach (Transform obstacle in segment.obstacles.transform)
                {
                    obstacle.gameObject.SetActive(false);
                }
            }
        }

        private void AddSegment()
        {
            var line = _lines[_nextLine];
            _nextLine = (_nextLine + 1) % _lines.Count;

            var template = _segments.First(s => s.name == line[0]);
            var segment = template.gameObject.activeSelf ? Instantiate(template, template.transform.parent) : template;
            segment.gameObject.SetActive(true);
            segment.Length = int.Parse(line[1]);
            segment.Difficulty = int.Parse(line[2]);
            segment.Decor = line.Length > 3 ? line[3] : string.Empty;
            segment.decorController.ShowDecor(segment.Decor);
            segment.Bonus.SetActive(true);
            foreach (Transform coin in segment.coins.transform)
            {
                coin.gameObject.SetActive(true);
            }

            var position = template.transform.position;
            segment.transform.position = new Vector3(_endX, position.y, position.z);

            var path = new PathRunner { StartX = _endX, CellLength = CellLength };
            if (line.Length > 4)
            {
                path.Lanes.AddRange(line[4].Split(',').Where(l => l.Trim().Length > 0).Select(int.Parse));
            }
            segment.SetPath(path);

            _endX += segment.Length * CellLength;
            segment.PositonX = _endX;
            _track.Add(segment);
        }
    }
}
