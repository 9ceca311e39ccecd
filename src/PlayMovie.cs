/*
 * Starts a full-screen movie with hidden controls, then loads the CI scene once accumulated frame
 * time passes 0.001 seconds.
 */
using UnityEngine;

public class PlayMovie : MonoBehaviour 
{
	private float m_FlowTime = 0.0f;
	// Use this for initialization
	void Start () 
	{
		Handheld.PlayFullScreenMovie ("ixravan.mp4", Color.black, FullScreenMovieControlMode.Hidden);
	}
	
	void Update()
	{
		m_FlowTime += Time.deltaTime;

		if(m_FlowTime > 0.001f)
		{
			Application.LoadLevel("CI");
		}
	}
}
