/*
 * The parallax object of the game scene, registered for injection under "ParalaxController"; no script reads it yet.
 */
using UnityEngine;

namespace DRARITEC.Paralax
{
    public class ParalaxValueController : MonoBehaviour
    {
    }
}
