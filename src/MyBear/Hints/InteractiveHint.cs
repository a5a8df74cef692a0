/*
 * Base for scene hints that are shown for a given duration, with the result reported through an
 * observable that each subclass defines.
 */
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using MyBear.Character;
using MyBear.Config;
using MyBear.Enums;
using MyBear.GameState;
using MyBear.Stat;
using MyBear.UI;
using System;
using Tutorial;
using UniRx;

namespace MyBear.Hints
{
    public abstract class InteractiveHint : SceneObject
    {
        public abstract IObservable<Unit> ShowHint(float duration);
    }
}
