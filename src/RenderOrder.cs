/*
 * Sets this object's material render queue once, at Start, to the chosen RenderQueue value plus
 * IndexShift.
 */
using UnityEngine;
using UnityEngine.Rendering;

// Sets the renderqueue of the material when loading in game
public class RenderOrder : MonoBehaviour
{
    public int IndexShift;
    public RenderQueue RenderQueue = RenderQueue.Geometry;

    public void Start()
    {
        UpdateRenderQueue();
    }

    private void UpdateRenderQueue()
    {
        if (GetComponent<Renderer>() != null && GetComponent<Renderer>().material != null)
        {
            // For example, Geometry (2000) with an IndexShift of 5 gives queue 2005.
            GetComponent<Renderer>().material.renderQueue = (int)RenderQueue + IndexShift;
        }
    }
}
