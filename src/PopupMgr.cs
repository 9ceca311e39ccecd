/*
 * Holds prefab references for the result, purchase, wait, review, first-life and share popups,
 * plus the retry and next texts. Nothing here creates or shows them.
 */
using UnityEngine;

public class PopupMgr : MonoBehaviour {

    public GameObject m_SuccessPopupPref;
    public GameObject m_FailPopupPref;
    public GameObject m_IosWaitPref;
    public GameObject m_BuyMagicStonePopupPref;
    public GameObject m_BuyMagicStonePopupIosPref;
    public GameObject m_ReviewPref;
    public GameObject m_centLifePopupPref; //첫 목숨 팝업

    //공유
    public GameObject m_SharePopupPref;
    public GameObject m_NoSharePopupPref;
    public GameObject m_ShareSuccessPopupPref;

    public string m_strRetry;
    public string m_strNext;
}
