/*
 * Memberless marker attribute put on character parameter classes such as Hunger, Fatigue and
 * Experience.
 */
using System;

namespace MyBear.Character
{
    
    public class ConfigParametrAttribute : Attribute
    {
        
    }
}
