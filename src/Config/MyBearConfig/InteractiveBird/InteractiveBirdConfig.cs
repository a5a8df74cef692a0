/*
 * The events the birds in the room can act out: each sets an animator trigger and plays a sound.
 */
using System;
using System.Collections.Generic;
using DRARITEC.Audio;
using UnityEngine;

namespace Config.MyBearConfig.InteractiveBird
{
    public class InteractiveBirdConfig : ScriptableObject
    {
        public List<InteractiveBirdEvent> Events;
    }

    [Serializable]
    public class InteractiveBirdEvent
    {
        public string Trigger;
        public Sound Sound;
    }
}
