using UnityEngine;

public class MissionMgr : MonoBehaviour {

    public GameObject[] m_MissionObjPref; //미션 타입별 (1~8)
    public GameObject[] m_MissionMarkPref; //실패 결과에 보일 미션 타입별 (1~8)
}
