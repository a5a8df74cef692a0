/*
 * When gizmos are drawn, draws debug lines for this object's AudioSource. Green lines on the z=0
 * plane show its 128-bin Blackman-Harris spectrum, and yellow lines on z=1 show 128 output
 * samples. Heights are the negative log of each value times YScale; the first and last entries are
 * skipped.
 */
using UnityEngine;

namespace MyBear.Audio
{
    public class AudioVisualizer : MonoBehaviour
    {
        private float[] _spectrum = new float[128];
        private float[] _samples = new float[128];

        public float YScale = 0.05f;
        public float XScale = 0.01f;

        public void OnDrawGizmos()
        {
            GetComponent<AudioSource>().GetSpectrumData(_spectrum, 0, FFTWindow.BlackmanHarris);

            for (var i = 1; i < _spectrum.Length - 1; i++)
            {
                var amp = _spectrum[i];
                Debug.DrawLine(new Vector3(i * XScale, 0, 0), new Vector3(i * XScale, -Mathf.Log(amp) * YScale, 0), Color.green);
            }

            GetComponent<AudioSource>().GetOutputData(_samples, 0);

            for (var i = 1; i < _samples.Length - 1; i++)
            {
                var amp = _samples[i];
                Debug.DrawLine(new Vector3(i * XScale, 0, 1), new Vector3(i * XScale, -Mathf.Log(amp) * YScale, 1), Color.yellow);
            }
        }
    }

}
