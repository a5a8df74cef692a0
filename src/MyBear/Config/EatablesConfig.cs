/*
 * Master list of every food and potion (and the store-button entry of the kitchen table); stock,
 * plates and the mouth look entries up here by Id.
 */
using System.Collections.Generic;
using MyBear.Eat;
using UnityEngine;

namespace MyBear.Config
{
    public class EatablesConfig : ScriptableObject
    {
        public List<Eatable> Eatables = new List<Eatable>();
    }
}
