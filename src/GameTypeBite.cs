/*
 * Holds one static flag, false at start, shared program-wide rather than per component.
 */
using UnityEngine;

public class GameTypeBite : MonoBehaviour {
    
	public static bool m_IsUpdate = false;
}
