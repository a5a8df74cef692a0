/*
 * An empty marker; ShowerSweeper detects the shower zone by finding it on a collider.
 */
using UnityEngine;

namespace MyBear.UI.View.Bathroom
{
    public class ShowerZone : MonoBehaviour
    {

    }
}
