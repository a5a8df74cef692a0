/*
 * Contract for a tutorial target that exposes start and end positions and raises events when used
 * and when complete.
 */
using System;
using UnityEngine;

namespace Tutorial
{
    public interface ITutorialObject
    {
        Vector3 StartTutorPos { get; }
        Vector3 EndTutorPos { get; }
        event Action<bool> Use;
        event Action Complete;
    }
}
