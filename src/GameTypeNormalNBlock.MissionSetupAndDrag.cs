/*
 * Builds the stage's mission badges and handles ball dragging. The static Update methods put a
 * mission prefab under named UI anchors for the selected stage. The drag handlers append touched
 * balls to m_listSel when a ball matches the first ball's sprite and lies near the last one, and
 * they show a direction arrow on the previous ball.
 */
using UnityEngine;

public partial class GameTypeNormalNBlock : MonoBehaviour
{
	/// <summary>
	/// Stage tables are indexed by m_nSelStage - 1, so stage numbers start at 1. A mission type of
	/// 0 means no mission, and type n uses prefab n-1. The matching label gets a leading slash, so
	/// a count of 20 shows "/20".
	/// </summary>
	public static void UpdateMainMission()
	{
		// 미션타입 얻기		
		int nMissionType = MyInfo.Instance.GetStageMgr().m_nMissionLocation1[StageMain.m_nSelStage - 1];
		if(nMissionType != 0)
		{
			GameObject objMain = GameObject.Find("Main-1");
			GameObject objOb = NGUITools.AddChild(objMain, MyInfo.Instance.GetMissionMgr().m_MissionObjPref[nMissionType-1]);
			
			UILabel[] tLabels = objOb.GetComponentsInChildren<UILabel>();				
			for (int j = 0; j < tLabels.Length; j++)
			{
				if(tLabels[j].name.CompareTo("Label (Mission)") == 0)
				{
					tLabels[j].text = "/" + MyInfo.Instance.GetStageMgr().m_nMissionCnt1[StageMain.m_nSelStage - 1].ToString();
					break;
				}
			}
		}
		
		int nMissionType2 = MyInfo.Instance.GetStageMgr().m_nMissionLocation2[StageMain.m_nSelStage - 1];
		if(nMissionType2 != 0)
		{
			GameObject objMain = GameObject.Find("Main-2");
			GameObject objOb = NGUITools.AddChild(objMain, MyInfo.Instance.GetMissionMgr().m_MissionObjPref[nMissionType2-1]);
			
			UILabel[] tLabels = objOb.GetComponentsInChildren<UILabel>();				
			for (int j = 0; j < tLabels.Length; j++)
			{
				if(tLabels[j].name.CompareTo("Label (Mission)") == 0)
				{
					tLabels[j].text = "/" + MyInfo.Instance.GetStageMgr().m_nMissionCnt2[StageMain.m_nSelStage - 1].ToString();
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Same steps as UpdateMainMission, but for the single buff slot under Buff-1, using
	/// m_nBuffMission and m_nBuffMissionCnt.
	/// </summary>
	public static void UpdateBuffMission()
	{
		// 미션타입 얻기		
		int nMissionType = MyInfo.Instance.GetStageMgr().m_nBuffMission[StageMain.m_nSelStage - 1];
		if(nMissionType != 0)
		{
			GameObject objMain = GameObject.Find("Buff-1");
			GameObject objOb = NGUITools.AddChild(objMain, MyInfo.Instance.GetMissionMgr().m_MissionObjPref[nMissionType-1]);
			
			UILabel[] tLabels = objOb.GetComponentsInChildren<UILabel>();				
			for (int j = 0; j < tLabels.Length; j++)
			{
				if(tLabels[j].name.CompareTo("Label (Mission)") == 0)
				{
					tLabels[j].text = "/" + MyInfo.Instance.GetStageMgr().m_nBuffMissionCnt[StageMain.m_nSelStage - 1].ToString();
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns a code from 1 to 7 for the direction of vecObj as seen from vecTarget, going
	/// clockwise from up-right. For example, vecObj (10,-10) against (0,0) normalizes to positive x
	/// and negative y, which gives 3. Identical points normalize to zero and fall through to 0.
	/// </summary>
	int GetDirection(Vector3 vecObj, Vector3 vecTarget)
	{	
		Vector3 VecTest = (vecObj - vecTarget).normalized;
		int nDirection = 0;
		if( VecTest.x > 0 && VecTest.y > 0 )
		{
			nDirection = 1;	// 	↗
		}else if( VecTest.x > 0 && VecTest.y == 0 )
		{
			nDirection = 2; 	// →	
		}else if( VecTest.x > 0 && VecTest.y < 0 )
		{
			nDirection = 3; 	// ↘
		}else if( VecTest.x == 0 && VecTest.y < 0 )
		{
			nDirection = 4; //	↓
		}else if( VecTest.x < 0 && VecTest.y < 0 )
		{
			nDirection = 5; //	↙	
		}else if( VecTest.x < 0 && VecTest.y == 0 )
		{
			nDirection = 6; // ←
		}else if( VecTest.x < 0 && VecTest.y > 0 )
		{
			nDirection = 7; // ↖
		}
		
		return nDirection;
	}
	
	void OnPress(GameObject obj)
	{
		if(m_IsUpdate)
		{
			AddDragBall(obj);
		}
	}
	
	// 드래그 튜토리얼: 첫 드래그에 시작
	void OnPressTuto(GameObject obj)
	{
		// Only the first press of the tutorial sets m_IsDragTuto1, while both tutorial flags are
		// still false; every press still adds a ball.
		if(!m_IsDragTuto1 && !m_IsDragTuto2)
		{
			m_IsDragTuto1 = true;
		}
		AddDragBall(obj);
	}
	
	// 첫 공과 같은 색, 마지막 공 옆, 방해물 없는 공만 선택
	void AddDragBall(GameObject obj)
	{
		// The ball index is read from the text after the first dash in the object's name, so a
		// name ending in -12 gives 12.
		string[] strIdx = obj.name.Split('-');
		int nIdx = int.Parse(strIdx[1]);
		// A ball is rejected if it is already in the chain or if its m_nBlockColCnt entry is
		// nonzero.
		if(m_listSel.Contains(nIdx) || 0 != m_nBlockColCnt[nIdx])
		{
			return;
		}
		
		if(m_listSel.Count > 0)
		{
			GameObject objLast = m_Ball[m_listSel[m_listSel.Count - 1]];
			UISprite sprFirst = m_Ball[m_listSel[0]].GetComponent<UISprite>();
			UISprite sprObj = obj.GetComponent<UISprite>();
			if(sprFirst.spriteName.CompareTo(sprObj.spriteName) != 0)
			{
				return;
			}
			// The new ball must be under 120 local units from the last selected ball. The arrow is
			// drawn on that previous ball and points toward the new one.
			if(Vector3.Distance(objLast.transform.localPosition, obj.transform.localPosition) >= 120)
			{
				return;
			}
			ShowDirectSpr(objLast, true, GetDirection(obj.transform.localPosition, objLast.transform.localPosition));
		}
		m_listSel.Add(nIdx);
	}
	
	void ShowDirectSpr(GameObject obj, bool IsShow, int nDir)
	{
		if(null == obj)
		{
			return;
		}
		
		UISprite[] tSprs = obj.GetComponentsInChildren<UISprite>();
		
		if(tSprs != null)
		{
			for (int j = 0; j < tSprs.Length; j++)
			{
				// Child sprites are expected to be named direct1 to direct7, matching
				// GetDirection's codes; only the first match is toggled.
				string strName = string.Format("direct{0}",nDir);
				if(tSprs[j].name.CompareTo(strName) == 0)
				{
					tSprs[j].enabled = IsShow;
					break;		
				}
			}
		}	
	}
}
