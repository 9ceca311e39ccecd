/*
 * Holds arrays of item text, prices and prefabs that are filled in the inspector; it has no logic
 * of its own.
 */
using UnityEngine;

public class ItemMgr : MonoBehaviour {

    public string[] m_strItemName;
    public string[] m_strItemDesc;
    public string[] m_strItemPrice;
    public int[] m_nItemPriceIos;

    public GameObject[] m_ItemPopupPref;
    public GameObject[] m_ItemFxPref;
}
