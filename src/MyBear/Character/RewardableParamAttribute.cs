/*
 * Memberless marker attribute that carries no data of its own.
 */
using System;

namespace MyBear.Character
{
    
    public class RewardableParamAttribute : Attribute
    {
        
    }
}
