/*
 * Shows the logo for at least 1.5 seconds, then loads Map once LoadBundle finishes.
 */
using UnityEngine;

public class Logo : MonoBehaviour 
{
	private float m_FlowTime = 0.0f;
	
	void Start () 
	{
		MyInfo.Instance.SetCamera();
	}
	
	void Update()
	{
		m_FlowTime += Time.deltaTime;
		
		if(m_FlowTime > 1.5f && LoadBundle.Instance.m_IsDone)
		{
			Application.LoadLevel("Map");
		}
	}
}
