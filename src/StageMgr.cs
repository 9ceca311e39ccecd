using UnityEngine;

/// <summary>
/// Data holder filled in the Inspector. It has no logic, so the lengths and value ranges of these
/// arrays are enforced only by the code that reads them.
/// </summary>
public class StageMgr : MonoBehaviour {
    
    [Multiline]
    public string Memo = string.Empty;
    
    public int[] m_nEnterGameType;
    public string[] m_strStageName;
    public int[] m_nTurnCnt; //몇턴동안 갈껀가
    public float[] m_fChangeMaxTime; //몇초뒤에 상대진영이 들어올 것인가

    //----------1턴--------
    public int[] m_nMissionLocation1; //1턴 미션을 어디에 넣을 것인가
    public int[] m_nMissionCnt1; //1턴에 미션을 몇개 넣을 것인가

    //----------2턴--------
    public int[] m_nMissionLocation2; //2턴 미션을 어디에 넣을 것인가
    public int[] m_nMissionCnt2; //2턴에 미션을 몇개 넣을 것인가

    
    //버프 미션
    public int[] m_nBuffMission; // 레벨에 게임타입 1=약탈전, 2=격파전, 3=혼전
    public int[] m_nBuffMissionCnt; //몇개의 점수를 달성해야되는가

    public float[] m_nBuffOpt; //버프 옵션
    public int[] m_nBuffType; // 버프타입  1= 자신의 진영에 마법력 증가, 2=상대의 진영에 마법능력 증가, 3=방패 자신의 진영에 조각 드랍


	public int[] m_nMaxAttackPoint;
	public string[] m_strLifeMsg;
	public string[] m_strLifeIosMsg;

	public int[] m_nBallPer;

	public int[] m_nMonImgType;

	public string[] m_strMainMissionDesc;
	public string[] m_strBuffMissionDesc;
}
