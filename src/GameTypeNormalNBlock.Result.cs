/*
 * Runs the end of a stage: it checks mission counters and writes progress into the mission labels,
 * and picks between a revive offer and the final result screen. It builds popups from prefabs
 * under the "Popup" object and wires their buttons by name with UIButtonMessage, so each handler
 * here is reached through a functionName string. The usual flow is SaveLifePopup, then an optional
 * one-time rating popup on iPhone, then SetLifePopup. SetLifePopup either offers a revive through
 * ShowLifePopup or calls EndGame. EndGame builds the result popup, grants experience, unlocks the
 * next stage and awards stars. It then arms a tween whose end calls OnResultLv, which animates the
 * experience bar with the UpdateExpProgress coroutines. Fields such as m_IsTurnFin, m_SaveLife and
 * the m_nView* values carry state between these callbacks.
 */
using UnityEngine;
using System.Collections;

public partial class GameTypeNormalNBlock : MonoBehaviour 
{
	//--------------------레이블 초기화----------------------//
	public static void SetMainNowCnt(int nCnt)
	{
		// Looks up the main mission panel on every call and updates only the first child UILabel
		// named "Label (MissionNow)". GameObject.Find sees only active objects, so the panel must
		// be active.
		GameObject _MainObj = GameObject.Find("Main-1");
		UILabel[] _AllLabel = _MainObj.GetComponentsInChildren<UILabel>();
		for(int i=0; i<_AllLabel.Length; ++i)
		{
			if(_AllLabel[i].name.CompareTo("Label (MissionNow)") == 0)
			{
				_AllLabel[i].text = nCnt.ToString();
				break;
			}
		}		
    }
	
	public static void SetBuffNowCnt(int nCnt)
	{
		// Same lookup as SetMainNowCnt, but for the buff panel.
		GameObject _BuffObj = GameObject.Find("Buff-1");
		UILabel[] _AllLabel = _BuffObj.GetComponentsInChildren<UILabel>();
		for(int i=0; i<_AllLabel.Length; ++i)
		{
			if(_AllLabel[i].name.CompareTo("Label (MissionNow)") == 0)
			{
				// The label's current text must parse as an integer. The text is rewritten only
				// when the shown number differs from nCnt.
				int nCheck = int.Parse(_AllLabel[i].text);
				if(nCheck != nCnt)
				{
					_AllLabel[i].text = nCnt.ToString();
				}
				break;
			}
		}		
    }
	
	//---------------미션체크 펑션-------------//
	private bool IsCheckMissionType(int nType, int nCnt, bool IsMain)
	{
		// Returns true once the counter for mission type nType has reached nCnt. Types 1 to 7 each
		// read their own counter and 8 reads the combo count; any other type returns false and
		// leaves the labels alone. The shown progress is capped at the target. For example, with
		// target 10 and m_nMissionBlueCnt 12, type 2 returns true and the label shows 10. IsMain
		// picks the main panel over the buff panel.
		bool _IsCheck = false;
		
		//fire
		if(nType == 1)
		{
			if(m_nMissionBallCnt >= nCnt)
				_IsCheck = true;
			if(IsMain)
			{
				if(_IsCheck)
					SetMainNowCnt(nCnt);
				else
					SetMainNowCnt(m_nMissionBallCnt);
			}
			else
			{
				if(_IsCheck)
					SetBuffNowCnt(nCnt);
				else
					SetBuffNowCnt(m_nMissionBallCnt);
			}
		}
		//blue
		else if(nType == 2)
		{
			if(m_nMissionBlueCnt >= nCnt)
				_IsCheck = true;
			if(IsMain)
			{
				if(_IsCheck)
					SetMainNowCnt(nCnt);
				else
					SetMainNowCnt(m_nMissionBlueCnt);
			}
			else
			{
				if(_IsCheck)
					SetBuffNowCnt(nCnt);
				else
					SetBuffNowCnt(m_nMissionBlueCnt);
			}			
		}
		//green
		else if(nType == 3)
		{
			if(m_nMissionGreenCnt >= nCnt)
				_IsCheck = true;
			if(IsMain)
			{
				if(_IsCheck)
					SetMainNowCnt(nCnt);
				else
					SetMainNowCnt(m_nMissionGreenCnt);
			}
			else
			{
				if(_IsCheck)
					SetBuffNowCnt(nCnt);
				else
					SetBuffNowCnt(m_nMissionGreenCnt);
			}				
		}
		//red
		else if(nType == 4)
		{
			if(m_nMissionRedCnt >= nCnt)
				_IsCheck = true;
			if(IsMain)
			{
				if(_IsCheck)
					SetMainNowCnt(nCnt);
				else
					SetMainNowCnt(m_nMissionRedCnt);
			}
			else
			{
				if(_IsCheck)
					SetBuffNowCnt(nCnt);
				else
					SetBuffNowCnt(m_nMissionRedCnt);
			}					
		}
		//purple
		else if(nType == 5)
		{
			if(m_nMissionPurpleCnt >= nCnt)
				_IsCheck = true;
			if(IsMain)
			{
				if(_IsCheck)
					SetMainNowCnt(nCnt);
				else
					SetMainNowCnt(m_nMissionPurpleCnt);
			}
			else
			{
				if(_IsCheck)
					SetBuffNowCnt(nCnt);
				else
					SetBuffNowCnt(m_nMissionPurpleCnt);
			}						
		}
		//yellow
		else if(nType == 6)
		{
			if(m_nMissionYellowCnt >= nCnt)
				_IsCheck = true;
			if(IsMain)
			{
				if(_IsCheck)
					SetMainNowCnt(nCnt);
				else
					SetMainNowCnt(m_nMissionYellowCnt);
			}
			else
			{
				if(_IsCheck)
					SetBuffNowCnt(nCnt);
				else
					SetBuffNowCnt(m_nMissionYellowCnt);
			}							
		}
		//Block
		else if(nType == 7)
		{
			if(m_nMissionBlockCnt >= nCnt)
				_IsCheck = true;
			if(IsMain)
			{
				if(_IsCheck)
					SetMainNowCnt(nCnt);
				else
					SetMainNowCnt(m_nMissionBlockCnt);
			}
			else
			{
				if(_IsCheck)
					SetBuffNowCnt(nCnt);
				else
					SetBuffNowCnt(m_nMissionBlockCnt);
			}								
		}
		//Combo
		else if(nType == 8)
		{
			// The combo count runs one ahead of the combos shown. With nCnt 3, a combo count of 3
			// fails and shows 2, while 4 passes and shows 3. A count of 0 shows 0 because of the
			// clamp below.
			if(m_nComboCount >= nCnt+1)
				_IsCheck = true;
			int nPreCombo = m_nComboCount - 1;
			if(nPreCombo < 0)
				nPreCombo = 0;
			if(IsMain)
			{
				if(_IsCheck)
					SetMainNowCnt(nCnt);
				else
					SetMainNowCnt(nPreCombo);
			}
			else
			{
				if(_IsCheck)
					SetBuffNowCnt(nCnt);
				else
					SetBuffNowCnt(nPreCombo);
			}									
		}
		
		return _IsCheck;
	}	
	
	//-----------------결과표시-------------------//
	private void UpdateResult(int nResult)
	{
		// All three result objects are looked up before any is hidden, because Find no longer
		// returns an object once it is inactive. The branch for nResult keeps its own panel
		// visible: 0 is win, 1 is turn or HP loss, and any other value is a mission loss.
		GameObject _WinObj = GameObject.Find("Result-Win");
		GameObject _LoseObj = GameObject.Find("Result-Lose");
		GameObject _LoseMissionObj = GameObject.Find("Result-Lose (Mission)");
		
		//Win
		if(nResult == 0)
		{
			_LoseObj.SetActive(false);
			_LoseMissionObj.SetActive(false);
			
			// OnResultLv reads this flag later to decide whether to animate the experience gain.
			m_IsWin = true;
		}
		//MainTurn
		else if(nResult == 1)
		{
			_WinObj.SetActive(false);
			_LoseMissionObj.SetActive(false);
		}
		//Mission
		else
		{
			_WinObj.SetActive(false);
			_LoseObj.SetActive(false);
			
			// Stages are 1-based, so stage 5 reads index 4. The mission type is also 1-based in
			// the prefab array, so type 3 picks m_MissionMarkPref[2].
			int nMissionType = MyInfo.Instance.GetStageMgr().m_nMissionLocation1[StageMain.m_nSelStage-1];
			GameObject _MissionLocation = GameObject.Find("Mission Location");
			GameObject _MissionMarkObj = NGUITools.AddChild(_MissionLocation, MyInfo.Instance.GetMissionMgr().m_MissionMarkPref[nMissionType-1]);
			
			UILabel[] _AllLabel = _MissionMarkObj.GetComponentsInChildren<UILabel>();
			for(int i=0; i<_AllLabel.Length; ++i)
			{
				if(_AllLabel[i].name.CompareTo("Label (Mission)") == 0)
				{
					// Shows the mission target for the stage, for example "x15".
					_AllLabel[i].text = "x" + MyInfo.Instance.GetStageMgr().m_nMissionCnt1[StageMain.m_nSelStage-1].ToString();
					break;
				}
			}			
		}
	}
		
	private void ShowLifePopup(int nType)
	{
		// The prefab depends on platform and on SaveFirstLife. iPhone always uses
		// m_SaveLifeIosPref. Other platforms use the first-revive prefab while SaveFirstLife is 0
		// and m_SaveLifePref after that. The instance is kept in m_SaveLife so the button handlers
		// can destroy it.
		GameObject _Popup = GameObject.Find("Popup");
		if(MyInfo.Instance.SaveFirstLife == 0)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				m_SaveLife = NGUITools.AddChild(_Popup, m_SaveLifeIosPref);
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				m_SaveLife = NGUITools.AddChild(_Popup, MyInfo.Instance.GetPopupMgr().m_centLifePopupPref);
			}
			else
			{
				m_SaveLife = NGUITools.AddChild(_Popup, MyInfo.Instance.GetPopupMgr().m_centLifePopupPref);
			}		
		}
		else
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				m_SaveLife = NGUITools.AddChild(_Popup, m_SaveLifeIosPref);
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				m_SaveLife = NGUITools.AddChild(_Popup, m_SaveLifePref);
			}
			else
			{
				m_SaveLife = NGUITools.AddChild(_Popup, m_SaveLifePref);				
			}				
		}
		
		// These buttons are looked up only after the popup has been added, so every life popup
		// prefab must contain them. The functionName strings must match method names in this
		// class.
		GameObject _CloseLifeObj = GameObject.Find("Btn (CloseLife)");
		UIButtonMessage _CloseLife = _CloseLifeObj.AddComponent<UIButtonMessage>();
		_CloseLife.target = gameObject;          
		_CloseLife.trigger = UIButtonMessage.Trigger.OnClick;
		_CloseLife.functionName = "OnEnd";
		
		GameObject _LifeObj = GameObject.Find("Btn (Life)");
		UIButtonMessage _Life = _LifeObj.AddComponent<UIButtonMessage>();
		_Life.target = gameObject;          
		_Life.trigger = UIButtonMessage.Trigger.OnClick;
		// Uses the same SaveFirstLife test as the prefab choice, so the first-revive popup routes
		// to OnFirstLife.
		if(MyInfo.Instance.SaveFirstLife == 0)
		{
			_Life.functionName = "OnFirstLife";
		}
		else
		{
			_Life.functionName = "OnLife";
		}
		
		
		// The item button is optional. Its label shows the owned item count. With a count of zero
		// or less, the button is disabled and no handler is attached, so OnLifeItem never runs
		// with no items.
		GameObject _LifeItemObj = GameObject.Find("Btn (LifeItem)");
		if(null != _LifeItemObj)
		{
			int nCnt = MyInfo.Instance.GetLifeItem();
			GameObject _CountObj = GameObject.Find("Label(Buy)");
			UILabel _CountLabel = _CountObj.GetComponent<UILabel>();
			_CountLabel.text = nCnt.ToString();
			
			if(0 >= nCnt)
			{
				UIImageButton _LifeMessage = _LifeItemObj.GetComponent<UIImageButton>();
				_LifeMessage.isEnabled = false;
			}
			else
			{
				UIButtonMessage _LifeItem = _LifeItemObj.AddComponent<UIButtonMessage>();
				_LifeItem.target = gameObject;          
				_LifeItem.trigger = UIButtonMessage.Trigger.OnClick;
				_LifeItem.functionName = "OnLifeItem";			
			}
		}
		
		// nType 0 leaves the HP failure text visible, 1 the turn text, and any other value the
		// mission text. Nothing changes unless all three objects exist.
		GameObject _FailHpObj = GameObject.Find("Fail (Hp)");
		GameObject _FailMissionObj = GameObject.Find("Fail (Mission)");
		GameObject _FailTurnObj = GameObject.Find("Fail (Turn)");
		
		if(null != _FailHpObj && null != _FailMissionObj && null != _FailTurnObj)
		{
			if(nType == 0)
			{
				_FailMissionObj.SetActive(false);
				_FailTurnObj.SetActive(false);
			}
			else if(nType == 1)
			{
				_FailHpObj.SetActive(false);
				_FailMissionObj.SetActive(false);
			}
			else
			{
				_FailHpObj.SetActive(false);
				_FailTurnObj.SetActive(false);
			}
		}
	}
	
	private void OnCloseRating()
	{
		// Continues the path that SaveLifePopup deferred for the rating popup, using the
		// m_IsTurnFin value it stored.
		NGUITools.Destroy(m_ReviewObj);
		SetLifePopup(m_IsTurnFin);
	}
	
	private void OnReview()
	{
		// Leaving a review grants the revive at once through SetSaveLifeIos, with no life popup
		// shown.
		NGUITools.Destroy(m_ReviewObj);
		Application.OpenURL("itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=YOUR_APP_ID&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software");
		SetSaveLifeIos();
	}	
	
	private void SetLifePopup(bool IsTurnFin)
	{
		// The checks run in priority order: depleted HP first, then end of turns, then any unmet
		// mission. Only when none applies does the game end normally. The number passed in selects
		// which failure text ShowLifePopup shows.
		if(m_fCharHp <= 0)
		{
			ShowLifePopup(0);
		}
		else if(IsTurnFin)
		{
			ShowLifePopup(1);
		}
		else if(m_IsCheckMissionA == false || m_IsCheckMissionB == false)
		{
			ShowLifePopup(2);
		}
		else
		{
			EndGame(IsTurnFin);
		}			
	}
	
	private void SaveLifePopup(bool IsTurnFin)
	{
		// Stops the waiting and bomb effects and marks the round ended before any popup appears.
		SetCharAttackWaitFx(false);
		SetStaffAttackWaitFx(false);
		ShowBombParticle(false);
		m_IsEnd = true;
		bool _IsRating = false;
		
		// The rating popup is only considered on iPhone while SaveReview is still 0, and only in a
		// losing state.
		if(Application.platform == RuntimePlatform.IPhonePlayer && MyInfo.Instance.SaveReview == 0)
		{
			if(m_fCharHp <= 0)
			{
				_IsRating = true;
			}
			else if(IsTurnFin)
			{
				_IsRating = true;
			}
			else if(m_IsCheckMissionA == false || m_IsCheckMissionB == false)
			{
				_IsRating = true;
			}
		}
		
		if(_IsRating)
		{
			// SaveReview is set before the popup is built, so the rating popup appears at most
			// once per saved profile.
			MyInfo.Instance.SaveReview = 1;
			GameObject _Popup = GameObject.Find("Popup");
			m_ReviewObj = NGUITools.AddChild(_Popup, MyInfo.Instance.GetPopupMgr().m_ReviewPref);
			
			GameObject _CloseRatingObj = GameObject.Find("Btn (CloseRating)");
			UIButtonMessage _CloseRating = _CloseRatingObj.AddComponent<UIButtonMessage>();
			_CloseRating.target = gameObject;          
			_CloseRating.trigger = UIButtonMessage.Trigger.OnClick;
			_CloseRating.functionName = "OnCloseRating";
			
			GameObject _RatingObj = GameObject.Find("Btn (Rating)");
			UIButtonMessage _Rating = _RatingObj.AddComponent<UIButtonMessage>();
			_Rating.target = gameObject;          
			_Rating.trigger = UIButtonMessage.Trigger.OnClick;
			_Rating.functionName = "OnReview";			
		}
		else
		{
			SetLifePopup(IsTurnFin);
		}
		
		// Stored for the deferred handlers (OnCloseRating, OnEnd, SaveLifeFail), which run on a
		// later click.
		m_IsTurnFin = IsTurnFin;
	}
	
	//-----------목숨패널---------------//	
	public static void SetSaveLifeIos()
	{
		// Revive: sets hero HP to 80% of max, rounded. Monster HP is raised to half its max if it
		// is lower and is never lowered. With a monster max of 300, HP 90 becomes 150 and HP 200
		// stays 200. The turn counter restarts at 1 and two hearts are added.
		m_IsEnd = false;
		m_IsUpdate = true;
		m_fCharHp = Mathf.Round(m_fCharMaxHp * 0.8f);
		float _MonHp = Mathf.Round(m_fMonMaxHp * 0.5f);
		if(_MonHp > m_fMonHp)
		{
			m_fMonHp = _MonHp;
		}
		m_nTurnCount = 1;
		SetNowTurn();
		
		int nHeart = MyInfo.Instance.GetHeart();
		MyInfo.Instance.UpdateHeart(nHeart + 2);
	}
	
	private void SetSaveLife(string response)
	{		
		// Applies the same revive as SetSaveLifeIos.
		m_IsEnd = false;
		m_IsUpdate = true;
		m_fCharHp = Mathf.Round(m_fCharMaxHp * 0.8f);
		float _MonHp = Mathf.Round(m_fMonMaxHp * 0.5f);
		if(_MonHp > m_fMonHp)
		{
			m_fMonHp = _MonHp;
		}
		m_nTurnCount = 1;
		SetNowTurn();
		
		int nHeart = MyInfo.Instance.GetHeart();
		MyInfo.Instance.UpdateHeart(nHeart+2);
		
		// Reports the purchase through NativeHelper: 0.01 for the first revive and 2 for later
		// ones.
		if(MyInfo.Instance.SaveFirstLife == 0)
		{
			NativeHelper.Instance.TalkingDataCharge(0.01);
			NativeHelper.Instance.TalkingDataItem("Firstrecover", 0.01);
		}
		else
		{
			NativeHelper.Instance.TalkingDataCharge(2);
			NativeHelper.Instance.TalkingDataItem("Recover", 2);			
		}
		
		// From here on, ShowLifePopup uses the regular revive prefab and routes to OnLife.
		MyInfo.Instance.SaveFirstLife = 1;
	}
	
	private void OnFirstLife()
	{
		// Closes the popup and hands the request to NativeHelper; the revive itself is not applied
		// in this method.
		NGUITools.Destroy(m_SaveLife);
		OnMonAttackFxFin();
		NativeHelper.Instance.SaveFirstLifeNormalMessage();
	}
		
	private void OnLifeItem()
	{
		// Spends one life item and applies the revive locally, with no native request.
		int nCnt = MyInfo.Instance.GetLifeItem();
		MyInfo.Instance.UpdateLifeItem(nCnt-1);
		
		NGUITools.Destroy(m_SaveLife);
		OnMonAttackFxFin();
		
		m_IsEnd = false;
		m_IsUpdate = true;
		m_fCharHp = Mathf.Round(m_fCharMaxHp * 0.8f);
		float _MonHp = Mathf.Round(m_fMonMaxHp * 0.5f);
		if(_MonHp > m_fMonHp)
		{
			m_fMonHp = _MonHp;
		}
		m_nTurnCount = 1;
		SetNowTurn();
	}
	
	private void OnLife()
	{
		NGUITools.Destroy(m_SaveLife);
		OnMonAttackFxFin();
		NativeHelper.Instance.SaveLifeNormalMessage();
	}
	
	private void OnEnd()
	{
		// Declining the revive ends the game with the stored turn-end flag.
		NGUITools.Destroy(m_SaveLife);
		EndGame(m_IsTurnFin);
	}
	
	
	private void SaveLifeFail(string response)
	{
		// Takes the same ending as declining the revive.
		EndGame(m_IsTurnFin);
	}
	
	//-------------경험치-----------------//
	IEnumerator UpdateReExpProgress(float delayTime)
    {
		// Fills the bar for the level reached after a level-up. Each step adds the whole m_nAddExp
		// to m_nViewExp, waits, and restarts itself by name until the shown value passes the real
		// experience. It then snaps the shown value to the real experience. Redrawing at the start
		// of each step is skipped when m_IsMax is set.
		if(MyInfo.Instance.m_IsMax == false)
        {
			UpdateExpProgress();
		}
		
		m_nViewExp = m_nViewExp + m_nAddExp;
		int nCheckExp = MyInfo.Instance.m_nExp;
		
        yield return new WaitForSeconds(delayTime);
        if(m_nViewExp <= nCheckExp)
		{
			this.StartCoroutine("UpdateReExpProgress", delayTime);
		}
		else
		{
			this.StopCoroutine("UpdateReExpProgress");
			m_nViewExp = MyInfo.Instance.m_nExp;
			UpdateExpProgress();
		}
    }

	
	/// <summary>
	/// Each step draws the bar, advances the shown value by the whole gain and waits. After a
	/// level-up the target is the old level's max. Example: shown 80, gain 50, old max 100, stored
	/// 30. The first step reaches 130, which is past 100, so the level goes up and the shown value
	/// resets to 0. UpdateReExpProgress then reaches 50, which is past 30, and snaps to 30.
	/// </summary>
	IEnumerator UpdateExpProgress(float delayTime)
    {
		UpdateExpProgress();
		m_nViewExp = m_nViewExp + m_nAddExp;
		int nCheckExp = MyInfo.Instance.m_nExp;
		
		if(m_IsLvUp)
		{
			nCheckExp = m_nViewMaxExp;
		}
		
        yield return new WaitForSeconds(delayTime);
        if(m_nViewExp <= nCheckExp)
		{
			this.StartCoroutine("UpdateExpProgress", delayTime);
		}
		else
		{
			if(m_IsLvUp == false)
			{
				this.StopCoroutine("UpdateExpProgress");
				m_nViewExp = MyInfo.Instance.m_nExp;
				UpdateExpProgress();				
			}
			else
			{
				// Past the top level, the shown level is clamped and the bar is drawn full, with
				// no further animation or effect.
				m_nViewLv = m_nViewLv + 1;
				m_nViewExp = 0;
				bool IsShowFx = true;
				if(m_nViewLv > MyInfo.Instance.m_nMaxLv)
				{
					m_nViewLv = MyInfo.Instance.m_nMaxLv;
					m_nViewExp = m_nViewMaxExp;
					UpdateExpProgress();
					this.StopCoroutine("UpdateExpProgress");
					IsShowFx = false;
				}
				else
				{
					this.StartCoroutine("UpdateReExpProgress", delayTime);
				}
				
				// From here on, redraws use the max experience of the level now stored.
				m_nViewMaxExp = MyInfo.Instance.GetCharMaxExp(MyInfo.Instance.GetLv());
				
				// The level-up effect hides the card and center panels and shows m_LvUpPref in
				// their place.
				if(m_IsLvUpFx && IsShowFx)
				{
					GameObject _CardObj = GameObject.Find("Card");
					_CardObj.SetActive(false);
					
					GameObject _CenterObj = GameObject.Find("Center");
					_CenterObj.SetActive(false);
					
					m_LvUpPref.SetActive(true);
					ShowCharLvNHp();						
				}
			}
		}
    }
	
	/// <summary>
	/// Redraws the result bar from the shown values. For example, 30 of 120 sets the slider to
	/// 0.25. The level and max labels are rewritten only when their parsed integer text differs.
	/// When m_IsExpMax is set, the numbers and the slash are hidden and "MAX" is shown.
	/// </summary>
	private void UpdateExpProgress()
	{
		//경험치바
		GameObject _ProgressObj = GameObject.Find("Progress Bar (ResultExp)");
		UISlider _Slider = _ProgressObj.GetComponent<UISlider>();
		_Slider.value = (float)m_nViewExp / (float)m_nViewMaxExp;
		
		GameObject _LvObj = GameObject.Find("Label (LV)");
		UILabel _LabelLv = _LvObj.GetComponent<UILabel>();
		int nLv = int.Parse(_LabelLv.text);
		if(nLv != m_nViewLv)
		{
			_LabelLv.text = m_nViewLv.ToString();	
		}			
		
		//레이블
		GameObject _ExpMaxObj = GameObject.Find("Label (Exp Max)");
		UILabel _ExpMaxLabel = _ExpMaxObj.GetComponent<UILabel>();
		
		GameObject _ExpCurrentObj = GameObject.Find("Label (Exp Current)");
		UILabel _ExpCurrentLabel = _ExpCurrentObj.GetComponent<UILabel>();
		
		if(m_IsExpMax == false)
		{
			int nExp = int.Parse(_ExpMaxLabel.text);
			if(nExp != m_nViewMaxExp)
			{
				_ExpMaxLabel.text = m_nViewMaxExp.ToString();	
			}			
			_ExpCurrentLabel.text = m_nViewExp.ToString();						
		}
		else
		{
			GameObject _ExpSlashObj = GameObject.Find("Label (Exp Slash)");
			if(null != _ExpSlashObj)
			{
				_ExpSlashObj.SetActive(false);
			}			
			_ExpMaxLabel.enabled = false;
			_ExpCurrentLabel.enabled = false;
		}
		
		//max
		GameObject _MaxObj = GameObject.Find("Label (ResultLv-Max)");
		UILabel _MaxLabel = _MaxObj.GetComponent<UILabel>();
		if(m_IsExpMax)
		{
			_MaxLabel.text = "MAX";
		}
		else
		{
			_MaxLabel.text = string.Empty;
		}
	}
	
	private void UpdateLoseExpProgress()
	{
		//경험치바
		int nCharExp = MyInfo.Instance.m_nExp;
		int nMaxExp = MyInfo.Instance.GetCharMaxExp(MyInfo.Instance.GetLv());
		
		GameObject _ProgressObj = GameObject.Find("Progress Bar (ResultExp)");
		UISlider _Slider = _ProgressObj.GetComponent<UISlider>();
		_Slider.value = (float)nCharExp / (float)nMaxExp;
				
		GameObject _LvObj = GameObject.Find("Label (LV)");
		UILabel _LabelLv = _LvObj.GetComponent<UILabel>();		
		_LabelLv.text = MyInfo.Instance.GetLv().ToString();	
		
		//레이블
		bool IsMax = false;	
		// The level counts as maxed only when experience exactly equals the level's max.
		if(MyInfo.Instance.m_nExp == nMaxExp)
		{
			IsMax = true;	
		}
		
		GameObject _ExpMaxObj = GameObject.Find("Label (Exp Max)");
		UILabel _ExpMaxLabel = _ExpMaxObj.GetComponent<UILabel>();
		
		GameObject _ExpCurrentObj = GameObject.Find("Label (Exp Current)");
		UILabel _ExpCurrentLabel = _ExpCurrentObj.GetComponent<UILabel>();
		
		if(IsMax == false)
		{
			_ExpMaxLabel.text = nMaxExp.ToString();
			_ExpCurrentLabel.text = nCharExp.ToString();						
		}
		else
		{
			GameObject _ExpSlashObj = GameObject.Find("Label (Exp Slash)");
			if(null != _ExpSlashObj)
			{
				_ExpSlashObj.SetActive(false);
			}			
			_ExpMaxLabel.enabled = false;
			_ExpCurrentLabel.enabled = false;
		}
		
		GameObject _GetExpObj = GameObject.Find("Label (ExpGet)");
		UILabel _GetExpLabel = _GetExpObj.GetComponent<UILabel>();
		_GetExpLabel.text = "0";
	}
	
	private void OnResultLv()
	{
		if(m_IsWin)
		{
			// Runs when the level tween finishes, and only after a win. The coroutine's first draw
			// runs inside StartCoroutine, before m_IsExpMax is set below, so only the later steps
			// see the flag.
			this.StartCoroutine("UpdateExpProgress", 0.001f);
			int nMaxExp = MyInfo.Instance.GetCharMaxExp(MyInfo.Instance.GetLv());
			if(MyInfo.Instance.m_nExp == nMaxExp)
			{
				m_IsExpMax = true;
			}
		}
	}
	
	//-------------자석 증감-------------//	
	private void UpdateJewel(int nCnt)
	{
		// Saves the new total, but the label shows only the amount just gained.
		int nTotal = MyInfo.Instance.GetJewel();
		MyInfo.Instance.UpdateJewel(nTotal+nCnt);
		GameObject _Num = GameObject.Find("Label (MagicStoneNum)");
		UILabel _NumLabel = _Num.GetComponent<UILabel>();
		_NumLabel.text = nCnt.ToString();
	}
	
	//------------자석 카운팅--------------//
	private void OnMagicStoneNum()
	{
		// IsAddMagicStone picks the reward: 1 gives magic stones, 2 gives an item, and anything
		// else plays the empty animation.
		GameObject _ItemShowObj = GameObject.Find("Item Show (Animation)");
		Animation _ItemShowAni = _ItemShowObj.GetComponent<Animation>();		
		
		//item
		int nItem = MyInfo.Instance.IsAddMagicStone();
		if(nItem == 1)
		{
			// The amount depends on the theme and the 0-based stage index. An amount of zero
			// counts as empty.
			int nAdd = MyInfo.Instance.GetAddJewelCnt(m_nTheme, StageMain.m_nSelStage-1);
			
			if(nAdd != 0)
			{
				UpdateJewel(nAdd);
			}
			else
			{
				_ItemShowAni.Play("MagicStone (Empty)");
			}
		}
		//아이탬
		else if(nItem == 2)
		{
			int nType = MyInfo.Instance.GetAddItemType();
			int nCheck = MyInfo.Instance.GetItemCount(nType);
			MyInfo.Instance.UpdateItemCount(nType, nCheck+1);
			// The animation clip name carries the item type, for example type 3 plays "MagicStone
			// (Item-3)".
			string strItem = string.Format("MagicStone (Item-{0:N0})", nType);
			_ItemShowAni.Play(strItem);
		}
		else
		{
			_ItemShowAni.Play("MagicStone (Empty)");
		}
	}
	
	//------------게임 종료------------//	
	private void EndGame(bool IsTurnFin)
	{
		//유리 파괴 파타클 멈춤
		SetCharAttackWaitFx(false);
		// Stops the ongoing effects and removes the monster HP-up effect if one exists.
		SetStaffAttackWaitFx(false);
		ShowBombParticle(false);
		if(null != m_MonHPUpFx)
		{
			NGUITools.Destroy(m_MonHPUpFx);
		}

		GameObject _Popup = GameObject.Find("Popup");
		// The result popup is built only when the Popup root and both prefabs exist. iPhone and
		// every platform other than Android use the iOS prefab. The later lookups for Level,
		// MonsterCard and the buttons depend on this popup.
		if(null != _Popup && null != m_ResultPopupPref && null != m_ResultPopupPrefIos)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				NGUITools.AddChild(_Popup, m_ResultPopupPrefIos);
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				NGUITools.AddChild(_Popup, m_ResultPopupPref);
			}
			else
			{
				NGUITools.AddChild(_Popup, m_ResultPopupPrefIos);				
			}	
			
			// Shows experience as it stands before any gain; the win path below updates it
			// afterwards.
			UpdateLoseExpProgress();
			
			//레벨 이펙트
			GameObject _LvObj = GameObject.Find("Level");
			// When the level tween ends, OnResultLv starts the animated fill.
			TweenScale _Tween = _LvObj.GetComponent<TweenScale>();
			_Tween.eventReceiver = gameObject;
			_Tween.callWhenFinished = "OnResultLv";	
			
			//몹 표지
			GameObject _MonCard = GameObject.Find("MonsterCard");
			// The monster face comes from stage index to image type to monster type, which indexes
			// the face prefabs.
			int nMonNum = MyInfo.Instance.GetStageMgr().m_nMonImgType[StageMain.m_nSelStage-1];
			int nType = MyInfo.Instance.GetMonType(nMonNum);
			NGUITools.AddChild(_MonCard, LoadBundle.Instance.m_MonFacePref[nType]);
		}
		
		m_IsEnd = true;
		string strRetry = string.Empty;
		// There are four outcomes. Turn end is a loss (result 1). Missions met with the monster
		// dead is a win (0). Missions met with the monster alive is a loss (1). A missed mission
		// is a mission loss (2). Every loss hides the chest and labels the retry button with the
		// retry text.
		if(IsTurnFin)
		{
			GameObject _CapsulObj = GameObject.Find("MagicStone (Chest)");
			_CapsulObj.SetActive(false);
			strRetry = MyInfo.Instance.GetPopupMgr().m_strRetry;
			SetAnimation("Animation (Char)", "Card-DeathChar", true);
			UpdateResult(1);
		}
		else
		{
			if(m_IsCheckMissionA && m_IsCheckMissionB)
			{
				if(m_fMonHp <= 0)
				{
					GameObject _CapsulObj = GameObject.Find("MagicStone (Chest)");
					// Only a win keeps the chest, and its existing button message is pointed at
					// this object.
					UIButtonMessage _Capsul = _CapsulObj.GetComponent<UIButtonMessage>();
					_Capsul.target = gameObject;
					
					strRetry = MyInfo.Instance.GetPopupMgr().m_strNext;
					SetAnimation("Animation (Mon)", "Card-DeathMon", false);						
					UpdateResult(0);
					
					//경험치
					int nStageColBlock = 12;
					// Stages are grouped 12 to a block with rounding up. Stage 12 gives block 1,
					// stage 13 gives 1 + 1 = 2, and stage 1 gives 0 + 1 = 1.
					int nThema = StageMain.m_nSelStage / nStageColBlock;
					int nThemeSub = StageMain.m_nSelStage % nStageColBlock;
					int nThemaAdd = 0;
					if(nThemeSub != 0)
					{
						nThemaAdd = 1;
					}
					int nBlock = nThema + nThemaAdd;					
					
					int nHp = MyInfo.Instance.GetMonMgr().m_nMonLv[StageMain.m_nSelStage-1];
					int nGrade = MyInfo.Instance.GetMonMgr().m_nMonGrade[StageMain.m_nSelStage-1];
					int nGradeValue = MyInfo.Instance.GetMonMgr().m_nMonGradeValue[nGrade];
					int nType = MyInfo.Instance.GetMonMgr().m_nMonType[StageMain.m_nSelStage-1];
					int nTypeValue = MyInfo.Instance.GetMonMgr().m_nMonTypeValue[nType];
					int nClass = MyInfo.Instance.GetMonMgr().m_nMonClass[StageMain.m_nSelStage-1];
					int nClassValue = MyInfo.Instance.GetMonMgr().m_nMonClassValue[nClass];
	
					int nExpOpt1 = MyInfo.Instance.GetLvMgr().m_nCharExpOpt1;
					int nExpOpt2 = MyInfo.Instance.GetLvMgr().m_nCharExpOpt2;
					int nExpOpt3 = MyInfo.Instance.GetLvMgr().m_nCharExpOpt3;
					int nExpOpt4 = MyInfo.Instance.GetLvMgr().m_nCharExpOpt4;
					
					// Integer arithmetic, so nExpOpt2 must be nonzero and each division truncates.
					// Example: HP 5, block 2, opt1 3 gives 30. Grade value 10 gives 15. Type value
					// 4 with opt2 8 gives 2. With opt3 1, block squared gives 4. With opt4 2, type
					// times block gives 16. The total is 67, and class value 2 makes it 134, which
					// GetStageExp then adjusts by block.
					int nPreGetExp = ((nHp*nBlock*nExpOpt1) + ((nGradeValue+20)/2) + (nTypeValue*nTypeValue/nExpOpt2) + (nBlock*nBlock*nExpOpt3) + (nTypeValue*nBlock*nExpOpt4));    
					int nGetExp = nPreGetExp * nClassValue;
					nGetExp = MyInfo.Instance.GetStageExp(nGetExp,nBlock);
					
					m_nAddExp = nGetExp;
					
					// The pre-gain value is kept as the animation's starting point before the
					// stored experience grows.
					m_nViewExp = MyInfo.Instance.m_nExp;
					MyInfo.Instance.m_nExp = MyInfo.Instance.m_nExp + nGetExp;

					int nCheckMaxExp = MyInfo.Instance.GetCharMaxExp(MyInfo.Instance.GetLv());
					m_nViewMaxExp = nCheckMaxExp;
					m_nViewLv = MyInfo.Instance.GetLv();
					// At most one level is gained per win, by subtracting the current level's max
					// once. For example, 90 plus 40 against a max of 100 becomes 30 at the next
					// level.
					if(MyInfo.Instance.m_nExp >= nCheckMaxExp)
					{
						MyInfo.Instance.m_nExp = MyInfo.Instance.m_nExp - nCheckMaxExp;
						int nPreLv = MyInfo.Instance.GetLv();
						MyInfo.Instance.UpdateLv(nPreLv+1);
						m_IsLvUp = true;
					}
					MyInfo.Instance.UpdateExp(MyInfo.Instance.m_nExp);
					
					GameObject _GetExpObj = GameObject.Find("Label (ExpGet)");
					UILabel _GetExpLabel = _GetExpObj.GetComponent<UILabel>();
					_GetExpLabel.text = nGetExp.ToString();
					
					//최대 스테이지 적용
					int nSaveMax = MyInfo.Instance.SaveNowStage;
					// Unlocks only when the cleared stage is the newest one, and adds one to the
					// saved value. With a saved 7, clearing stage 7 saves 8, while replaying stage
					// 3 changes nothing.
					if(nSaveMax < StageMain.m_nSelStage + 1)
					{
						MyInfo.Instance.SaveNowStage = nSaveMax + 1;	
						MyInfo.Instance.m_nStage = nSaveMax + 1;
						MyInfo.Instance.m_IsMoveNavi = true;
						NativeHelper.Instance.TalkingDataLevel(MyInfo.Instance.SaveNowStage);
					}					
					
					//콤보 성공의 평균
					int nComboMaxNum = m_nComboGood / m_nTurnCount;
					
					int nCheckStar = 0;
					
					GameObject _StarLocation1 = GameObject.Find("Location-1");
					GameObject _StarLocation2 = GameObject.Find("Location-2");
					GameObject _StarLocation3 = GameObject.Find("Location-3");
					
					int nMaxStar3 = MyInfo.Instance.GetLvMgr().m_nMaxStar3;
					int nMaxStar2 = MyInfo.Instance.GetLvMgr().m_nMaxStar2;
					
					// The average at or above the 3-star threshold gives 3 stars, at or above the
					// 2-star threshold gives 2, and anything else gives 1, so a win always earns
					// at least one star.
					if(nComboMaxNum >= nMaxStar3)
					{
						nCheckStar = 3;
						m_ClearStarObj[0] = NGUITools.AddChild(_StarLocation1, m_ClearStarPref[0]);
						m_ClearStarObj[1] = NGUITools.AddChild(_StarLocation2, m_ClearStarPref[1]);
						m_ClearStarObj[2] = NGUITools.AddChild(_StarLocation3, m_ClearStarPref[2]);
					}
					else if(nComboMaxNum >= nMaxStar2 && nComboMaxNum <= nMaxStar3-1)
					{
						nCheckStar = 2;
						m_ClearStarObj[0] = NGUITools.AddChild(_StarLocation1, m_ClearStarPref[0]);
						m_ClearStarObj[1] = NGUITools.AddChild(_StarLocation2, m_ClearStarPref[1]);
					}
					else
					{
						nCheckStar = 1;
						m_ClearStarObj[0] = NGUITools.AddChild(_StarLocation1, m_ClearStarPref[0]);
					}
					
					// The star record uses the 1-based stage number.
					MyInfo.Instance.UpdateClearStar(StageMain.m_nSelStage, nCheckStar, false);
				}
				//목숨 잔기
				else
				{
					GameObject _CapsulObj = GameObject.Find("MagicStone (Chest)");
					_CapsulObj.SetActive(false);
					strRetry = MyInfo.Instance.GetPopupMgr().m_strRetry;
					SetAnimation("Animation (Char)", "Card-DeathChar", true);
					UpdateResult(1);
				}	
			}
			//미션실패
			else
			{
				GameObject _CapsulObj = GameObject.Find("MagicStone (Chest)");
				_CapsulObj.SetActive(false);
				strRetry = MyInfo.Instance.GetPopupMgr().m_strRetry;
				SetAnimation("Animation (Char)", "Card-DeathChar", true);
				UpdateResult(2);
			}
		}
				
		// The menu and retry buttons are wired for every outcome. The retry label shows the
		// next-stage text on a win and the retry text otherwise.
		GameObject _MenuObj = GameObject.Find("Button (Menu)");
		UIButtonMessage _MenuBtn = _MenuObj.AddComponent<UIButtonMessage>();
		_MenuBtn.target = gameObject;          
		_MenuBtn.trigger = UIButtonMessage.Trigger.OnClick;
		_MenuBtn.functionName = "OnMenu";		
		
		GameObject _Retry = GameObject.Find("Button (Retry)");
		UILabel _RetryLabel = _Retry.GetComponentInChildren<UILabel>();
		_RetryLabel.text = strRetry;
		UIButtonMessage _RetryBtn = _Retry.AddComponent<UIButtonMessage>();
		_RetryBtn.target = gameObject;          
		_RetryBtn.trigger = UIButtonMessage.Trigger.OnClick;
		_RetryBtn.functionName = "OnRetry";	
		
		GameObject _ShareBtnObj = GameObject.Find("Button (Share)");
		if(null != _ShareBtnObj)
		{
			UIButtonMessage _ShareBtn = _ShareBtnObj.AddComponent<UIButtonMessage>();
			_ShareBtn.target = gameObject;          
			_ShareBtn.trigger = UIButtonMessage.Trigger.OnClick;
			_ShareBtn.functionName = "OnShare";	
		}
	}
		
//----------------------------친구초대--------------------------------//
	private void OnShare()
	{
		// m_IsShare picks between the two share popups. Both must contain the reward and close
		// buttons looked up below. The instance is kept in m_SharePopup so either handler can
		// destroy it.
		GameObject _Popup = GameObject.Find("Popup");
		if(MyInfo.Instance.m_IsShare)
		{
			m_SharePopup = NGUITools.AddChild(_Popup, MyInfo.Instance.GetPopupMgr().m_SharePopupPref);			
		}
		else
		{
			m_SharePopup = NGUITools.AddChild(_Popup, MyInfo.Instance.GetPopupMgr().m_NoSharePopupPref);
		}
		
		GameObject _RewardsObj = GameObject.Find("Button (rewords)");
		UIButtonMessage _Rewards = _RewardsObj.AddComponent<UIButtonMessage>();
		_Rewards.target = gameObject;
		_Rewards.trigger = UIButtonMessage.Trigger.OnClick;
		_Rewards.functionName = "OnWechat";

		GameObject _ClosePopup = GameObject.Find("Btn (CloseWNotice)");
		UIButtonMessage _CloseMessage = _ClosePopup.AddComponent<UIButtonMessage>();
		_CloseMessage.target = gameObject;
		_CloseMessage.trigger = UIButtonMessage.Trigger.OnClick;
		_CloseMessage.functionName = "OnShareClose";
	}

	private void OnWechat()
	{
		// Closes the popup before asking NativeHelper to share.
		NGUITools.Destroy(m_SharePopup);
		NativeHelper.Instance.WechatShare();
	}
	
	private void OnShareClose()
	{
		// Closing only removes the popup; nothing else changes.
		NGUITools.Destroy(m_SharePopup);
	}
}
