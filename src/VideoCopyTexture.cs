/*
 * Each frame, while the source player is playing or paused, points this object's material at the
 * player's video texture so the mesh shows the video.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoCopyTexture : MonoBehaviour {

	public MediaPlayerCtrl m_srcVideo;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (m_srcVideo != null)
		{
			if (m_srcVideo.GetCurrentState()==MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED
				|| m_srcVideo.GetCurrentState()==MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
			{
				// Assigns only when a texture exists and differs from the current one.
				if (m_srcVideo.GetVideoTexture()!=null
					&& transform.GetComponent<MeshRenderer>().material.mainTexture!=m_srcVideo.GetVideoTexture())
				{
					transform.GetComponent<MeshRenderer>().material.mainTexture = m_srcVideo.GetVideoTexture();
				}
			}
		}   
	}

}
