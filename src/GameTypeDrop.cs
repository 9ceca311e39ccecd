/*
 * One static flag, false until some code sets it, held once for the program, not per object.
 */
using UnityEngine;

public class GameTypeDrop : MonoBehaviour {
    
	public static bool m_IsUpdate = false;
}
