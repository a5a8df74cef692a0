/*
 * Declares the name, sprite, price and settable Id that Eatable implements.
 */
using MyBear.Enums;
using UnityEngine;

namespace MyBear.Eat
{
    public partial interface IEatable
    {
        string Name { get; }
        Sprite Sprite { get; }
        int Price { get; }
        string Id { get; set; }
    }
}
