/*
 * Static ForceToSpeaker entry point with an empty body, so calls do nothing.
 */
using UnityEngine;

public class IphoneSpeaker : MonoBehaviour
{
	public static void ForceToSpeaker()
	{
	}
}
