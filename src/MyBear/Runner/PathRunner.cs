/*
 * Way of the rival runner over one track segment: the lane (-1 right, 0 middle, 1 left) to keep in each cell.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyBear.Runner
{
    public class PathRunner
    {
        public float StartX;
        public float CellLength;
        public List<int> Lanes = new List<int>();

        public int LaneAt(float x)
        {
            if (Lanes.Count == 0)
            {
                return 0;
            }

            var cell = Mathf.Clamp((int) Mathf.Floor((x - StartX) / CellLength), 0, Lanes.Count - 1);
            return Lanes[cell];
        }
    }
}
