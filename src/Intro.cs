/*
 * Sets up the camera and adds the intro prefab under the UI root; OnMain loads Map.
 */
using UnityEngine;

public class Intro : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
	{
		MyInfo.Instance.SetCamera();
		
		GameObject objRoot = GameObject.Find("UI Root (2D)");
		NGUITools.AddChild(objRoot, LoadBundle.Instance.m_IntroPref);
	}
	
	void OnMain()
	{
		Application.LoadLevel("Map");	
	}
}
