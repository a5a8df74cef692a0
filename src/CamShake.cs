/*
 * While shaketrue is set, Update jitters the local position within shakeAmount of the position
 * captured in OnEnable, draining shakeDuration by frame time times decreaseFactor; once spent, it
 * restores that position, resets the duration to one second and clears the flag.
 */
using UnityEngine;

public class CamShake : MonoBehaviour
{
	public Transform camTransform;

	public float shakeDuration;
	public float shakeAmount = 0.7f;
	public float decreaseFactor = 1.0f;
	public bool shaketrue;

	Vector3 originalPos;

	void Awake()
	{
		if (camTransform == null)
		{
			camTransform = GetComponent(typeof(Transform)) as Transform;
		}
	}

	void OnEnable()
	{
		originalPos = camTransform.localPosition;
	}

	void Update()
	{
		if (shaketrue)
		{
			if (shakeDuration > 0)
			{
				camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

				shakeDuration -= Time.deltaTime * decreaseFactor;
			}
			else
			{
				shakeDuration = 1f;
				camTransform.localPosition = originalPos;
				shaketrue = false;
			}
		}
	}

	public void shakecamera()
	{
		shaketrue = true;
	}
}
