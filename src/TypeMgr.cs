/*
 * Holds inspector-set data: six bool arrays, marker GameObjects and a free-text memo.
 */
using UnityEngine;

public class TypeMgr : MonoBehaviour {
    
    [Multiline]
    public string Memo = string.Empty;
    
	public bool[] m_IsUseItem1;
	public bool[] m_IsUseItem2;
	public bool[] m_IsUseItem3;
	public bool[] m_IsUseItem4;
	public bool[] m_IsUseItem5;
	public bool[] m_IsUseItem6;
	
	public GameObject[] m_GameTypeMarkObj;
}
