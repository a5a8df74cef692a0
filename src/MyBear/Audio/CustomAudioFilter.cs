/*
 * Multiplies every sample passing through this object's audio chain by AmplifyGain; the default
 * 0.05 leaves 5% of the amplitude.
 */
using UnityEngine;

namespace MyBear.Audio
{
    public class CustomAudioFilter : MonoBehaviour
    {
        public float AmplifyGain = 0.05f;

        public void OnAudioFilterRead(float[] data, int channels)
        {
            for (var i = 0; i < data.Length; i++)
            {
                data[i] *= AmplifyGain;
            }
        }
    }
}
