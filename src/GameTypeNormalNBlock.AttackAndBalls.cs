/*
 * Runs one battle of a color-tapping game: the board of balls, the player's and the monster's
 * attack animations, and a scripted tutorial. A successful tap (RunePress) or drag (ReDragObj,
 * RePressObj) goes through ResetDragObj, which counts missions, raises combo and attack points,
 * and hands the slot to MakeBall for a new ball. An attack runs as a chain of NGUI tween
 * callbacks: SetCharAttackFx → OnCharAttackAni → SetAttackScore for the player, and SetMonAttackFx
 * → OnMonAttackAni → SetAttackScore → OnMonAttackFxFin for the monster, which closes the turn.
 * Callbacks are bound by string through callWhenFinished and UIButtonMessage.functionName, so
 * renaming a handler silently breaks the chain. Every per-slot array shares the index of
 * m_ButtonPos.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 일반 + 매즐(주식) 하는 곳
public partial class GameTypeNormalNBlock : MonoBehaviour {
	#region 닿았을때 공격
	/// <summary>
	/// Bound by name as the finish callback of the monster attack tween made in SetMonAttackFx, so
	/// it runs once per monster attack and ends that turn. The wait effects and energy flags are
	/// cleared so ResetDragObj can light the staff effect again next turn.
	/// </summary>
	void OnMonAttackFxFin() {
		SetCharAttackWaitFx(false);
		SetStaffAttackWaitFx(false);
		m_IsEnergy = false;
		m_IsCharEnergy = false;
		NGUITools.Destroy(m_MonAttackFx);

		// Read later by OnMonAttackAni and SetAttackScore: while it is false, the character's hit
		// label shows "0" and m_fCharHp is not reduced.
		m_IsMonAttack = true;
		// On stage 3, turn 1, a tutorial popup is shown instead of setting m_IsUpdate, so
		// RunePress and OnSpicalPress keep ignoring taps until the tutorial sets it.
		if(3 == StageMain.m_nSelStage) {
			if(1 == m_nTurnCount) {
				GameObject popup = GameObject.Find("Popup");
				m_TutoDragDesc9 = NGUITools.AddChild(popup, m_TutoDragDescPref9);
				ShowTutoDrag4();
			}
			else {
				m_IsUpdate = true;
			}
		}
		else {
			m_IsUpdate = true;
		}

		ShowBombParticle(true);
		NGUITools.Destroy(m_AttackWait);

		// The count moves past the max only after the last allowed turn has played. With a max of
		// 10, the tenth monster attack raises it to 11, and the popup opens if the game has not
		// already ended.
		++m_nTurnCount;

		SetNowTurn();
		if(m_nTurnCount > m_nMaxTurnCount && !m_IsEnd) {
			SaveLifePopup(true);
		}

		// Stars left from this turn are destroyed, then the ColorCondition animation replays if
		// that object and its Animation exist.
		InitStar();
		GameObject obj = GameObject.Find("ColorCondition");
		if(null != obj) {
			Animation anim = obj.GetComponent<Animation>();
			if(null != anim) {
				anim.Play();
			}
		}
	}

	/// <summary>
	/// IsChar picks the Animation on the found object itself; otherwise it takes the first one in
	/// its children. There are no null checks, so the named object and its Animation must exist in
	/// the scene.
	/// </summary>
	void SetAnimation(string strObj, string strAni, bool IsChar) {
		if(IsChar) {
			GameObject obj = GameObject.Find(strObj);
			Animation anim = obj.GetComponent<Animation>();
			anim.Play(strAni);	
		}
		else {
			GameObject obj = GameObject.Find(strObj);
			Animation anim = obj.GetComponentInChildren<Animation>();
			anim.Play(strAni);
		}
	}
	
	/// <summary>
	/// Bound by name to the shooting particle's TweenTransform in SetCharAttackFx, so it fires when
	/// the shot reaches "Target Position". The damage label it spawns is what lowers m_fMonHp by
	/// m_nAttackScore. It also removes the attack-plus ball and circle made for attack stars.
	/// </summary>
	void OnCharAttackAni() {
		SetAnimation("Animation (Mon)", "Card-Hit(Mob)", false);
		SetAttackScore("Fx-Attack (Mob)", m_nAttackScore.ToString(), false);

		GameObject.Destroy(m_AttackPlusBall);
		GameObject.Destroy(m_AttackPlusCircle);
	}

	/// <summary>
	/// Reached when the monster's shot arrives back at "Start Position". Damage is passed on only
	/// once m_IsMonAttack is set; before that the label shows "0".
	/// </summary>
	void OnMonAttackAni() {
		SetAnimation("Animation (Char)", "Card-Hit", true);
		if(m_IsMonAttack) {
			SetAttackScore("Fx-Attack (Char)", m_nMonAttack.ToString(), true);
		}
		else {
			SetAttackScore("Fx-Attack (Char)", "0", true);
		}
	}

	void OnCharAttackScoreFin() {
		NGUITools.Destroy(m_AttackScore);
	}

	void OnMonAttackScoreFin() {
		NGUITools.Destroy(m_AttackScore);
	}

	/// <summary>
	/// HP changes at the moment the label is spawned, not when its tween finishes. If
	/// m_AttackScorePref is null it returns before any HP change, so neither side takes damage.
	/// m_AttackScore holds only the latest label, which is the one the Fin callbacks destroy.
	/// </summary>
	void SetAttackScore(string strParent, string strScore, bool IsChar) {
		if(null == m_AttackScorePref) {
			return;
		}

		GameObject parent = GameObject.Find(strParent);
		m_AttackScore = NGUITools.AddChild(parent, m_AttackScorePref);

		// The added TweenScale works only as a timer: on finish it calls OnCharAttackScoreFin or
		// OnMonAttackScoreFin on this object.
		TweenScale tween = m_AttackScore.AddComponent<TweenScale>();
		tween.eventReceiver = gameObject;
		if(IsChar) {
			tween.callWhenFinished = "OnCharAttackScoreFin";
			if(m_IsMonAttack) {
				m_fCharHp -= m_nMonAttack;				
			}
		}
		else {
			tween.callWhenFinished = "OnMonAttackScoreFin";
			m_fMonHp -= m_nAttackScore;
		}

		UILabel label = m_AttackScore.GetComponent<UILabel>();
		label.text = strScore;
	}

	/// <summary>
	/// The beam, ice and thunder callbacks do the same thing; each branch of SetCharAttackFx binds
	/// its own name.
	/// </summary>
	void OnCharAttackBeamFxFin() {
		NGUITools.Destroy(m_CharAttackAddFx);
	}

	void OnCharAttackIceFxFin() {
		NGUITools.Destroy(m_CharAttackAddFx);
	}

	void OnCharAttackThunderFxFin() {
		NGUITools.Destroy(m_CharAttackAddFx);
	}

	/// <summary>
	/// Starts the player's attack unless the game has ended. m_nTheme is 1-based, so theme 1 uses
	/// m_AttackBGPref[0].
	/// </summary>
	void SetCharAttackFx() {
		if(m_IsEnd) {
			return;
		}

		// 공격할 때 스크린에 어두운 효과 넣기
		GameObject parent = GameObject.Find("Turn Screen Location");
		m_AttackWait = NGUITools.AddChild(parent, LoadBundle.Instance.m_AttackBGPref[m_nTheme -1]);
				
		SetAnimation("Animation (Char)", "Card-Attack", true);
		
		SetCharAttackWaitFx(false);
		SetStaffAttackWaitFx(false);
		m_IsEnergy = false;
		m_IsCharEnergy = false;

		GameObject location = null;
		// The combo tier reached this turn picks the effect: 0 or 1 gives beam, 2 gives ice, 3 or
		// more gives thunder. GoodEff caps the tier at m_GoodObjPref.Length.
		if( (0 == m_nComboGoodEff) || (1 == m_nComboGoodEff) ) {
			location = GameObject.Find("Location (Beam)");
			m_CharAttackAddFx = NGUITools.AddChild(location, m_CharAttackAddFxPref[0]);

			TweenScale tween = m_CharAttackAddFx.GetComponent<TweenScale>();
			tween.eventReceiver = gameObject;
			tween.callWhenFinished = "OnCharAttackBeamFxFin";
		}
		else if(2 == m_nComboGoodEff) {
			location = GameObject.Find("Location (Ice)");
			m_CharAttackAddFx = NGUITools.AddChild(location, m_CharAttackAddFxPref[1]);

			TweenScale tween = m_CharAttackAddFx.GetComponent<TweenScale>();
			tween.eventReceiver = gameObject;
			tween.callWhenFinished = "OnCharAttackIceFxFin";
		}
		else {
			location = GameObject.Find("Location (Thunder)");
			m_CharAttackAddFx = NGUITools.AddChild(location, m_CharAttackAddFxPref[2]);

			TweenScale tween = m_CharAttackAddFx.GetComponent<TweenScale>();
			tween.eventReceiver = gameObject;
			tween.callWhenFinished = "OnCharAttackThunderFxFin";
		}
		// The tier resets so the next turn starts from beam. The tier recorded by GoodEff in
		// m_nCheckComboGood is added to the running m_nComboGood total.
		m_nComboGoodEff = 0;
		m_nComboGood += m_nCheckComboGood;

		GameObject fxParent = GameObject.Find("Fx-Attack (Char)");
		m_CharAttackFx = NGUITools.AddChild(fxParent, m_CharAttackFxPref);
		
		// A 1.5 s TweenScale used as a timer that calls OnCharAttackFxFin when it ends.
		TweenScale objTween = m_CharAttackFx.AddComponent<TweenScale>();
		objTween.eventReceiver = gameObject;
		objTween.callWhenFinished = "OnCharAttackFxFin";
		objTween.duration = 1.5f;

		// The shot flies from "Start Position" to "Target Position". SetMonAttackFx reuses the
		// same two markers in reverse.
		GameObject particle = GameObject.Find("Particle (CharShoot)");
		TweenTransform tt = particle.GetComponent<TweenTransform>();

		GameObject startObj = GameObject.Find("Start Position");
		tt.from = startObj.transform;

		GameObject targetObj = GameObject.Find("Target Position");
		tt.to = targetObj.transform;
	
		tt.eventReceiver = gameObject;
		tt.callWhenFinished = "OnCharAttackAni";

		// Each star slot i plays "Attack-Plus (Use)-(i+1)" and is destroyed in a stagger: i=0
		// after 1 s, i=1 after 1.5 s, i=2 after 2 s. Destroy is also called on empty slots.
		for(int i=0; i<m_AttackPlus.Length; ++i) {
			if(null != m_AttackPlus[i]) {
				Animation anim = m_AttackPlus[i].GetComponent<Animation>();
				string strAni = string.Format("Attack-Plus (Use)-{0:N0}", i+1);
				anim.Play(strAni);
			}
			float fDestroyTime = (0.5f*i) + 1;
			GameObject.Destroy(m_AttackPlus[i], fDestroyTime);
		}

		// With at least one attack star, a glow circle appears under "BallLight" and a ball tweens
		// from "AttackFxEndPos" to the target. OnCharAttackAni destroys both.
		if(0 < m_nAttackStar) {
			GameObject light = GameObject.Find("BallLight");
			m_AttackPlusCircle = NGUITools.AddChild(light, m_AttackPlusCirclePref);

				// 공격 강화 공
				GameObject startPos = GameObject.Find("AttackFxEndPos");
				m_AttackPlusBall = NGUITools.AddChild(startPos, m_AttackPlusBallPref);

				TweenTransform tweenTransform = m_AttackPlusBall.AddComponent<TweenTransform>();
				
				tweenTransform.from = startPos.transform;
				tweenTransform.to = targetObj.transform;
		}
	}

	// 버프 미션 이펙트
	void SetCharAttackWaitFx(bool IsShow) {
		// The buff type is stored per stage with a 0-based index, while m_nSelStage is 1-based.
		// Type 1 picks the HP buff effect; any other value picks the attack buff effect.
		int nBuffType = MyInfo.Instance.GetStageMgr().m_nBuffType[StageMain.m_nSelStage - 1];
		GameObject fx = (1 == nBuffType) ? m_CharHpBuffFx : m_CharAtkBuffFx;
		if(null != fx) {
			fx.SetActive(IsShow);
		}
	}

	// 공격 별이 찼을 때 지팡이 이펙트
	void SetStaffAttackWaitFx(bool IsShow) {
		if(null != m_StaffAttackWaitFx) {
			m_StaffAttackWaitFx.SetActive(IsShow);
		}
	}

	/// <summary>
	/// Destroys any star objects still alive. Destroy is deferred by Unity, so the slots stay
	/// non-null until the end of the frame.
	/// </summary>
	void InitStar() {
		for(int i=0; i<m_AttackPlus.Length; ++i) {
			if(null != m_AttackPlus[i]) {
				GameObject.Destroy(m_AttackPlus[i]);
			}
		}
	}

	/// <summary>
	/// Mirrors SetCharAttackFx for the monster. Its 1.8 s timer tween calls OnMonAttackFxFin, which
	/// ends the turn.
	/// </summary>
	void SetMonAttackFx() {
		if(m_IsEnd) {
			return;
		}

		SetAnimation("Animation (Mon)", "Card-Attack(Mob)",false);

		SetCharAttackWaitFx(false);
		SetStaffAttackWaitFx(false);
		m_IsEnergy = false;
		m_IsCharEnergy = false;

		GameObject parent = GameObject.Find("Fx-Attack (Mob)");
		m_MonAttackFx = NGUITools.AddChild(parent, m_MonAttackFxPref);
		
		TweenScale objTween = m_MonAttackFx.AddComponent<TweenScale>();
		objTween.eventReceiver = gameObject;
		objTween.callWhenFinished = "OnMonAttackFxFin";
		objTween.duration = 1.8f;

		GameObject particle = GameObject.Find("Particle (MonShoot)");
		TweenTransform tt = particle.GetComponent<TweenTransform>();

		GameObject targetObj = GameObject.Find("Target Position");
		tt.from = targetObj.transform;

		GameObject startObj = GameObject.Find("Start Position");
		tt.to = startObj.transform;

		tt.eventReceiver = gameObject;
		tt.callWhenFinished = "OnMonAttackAni";
	}
	#endregion

	#region 시간 타이머
	/// <summary>
	/// Remaining seconds are shown rounded up by truncating and adding one: 2.3 → 3, 0.2 → 1. An
	/// exact 2.0 also shows 3. Zero or negative shows "0".
	/// </summary>
	void SetTurnTime(float fTime) {
		UILabel label = m_TimeLabelObj.GetComponent<UILabel>();
		if(0 >= fTime) {
			label.text = "0";
		}
		else {
			int nTime = (int)(fTime) + 1;
			label.text = nTime.ToString();
		}
	}
	#endregion

	#region 게임 시작할 때 준비
	/// <summary>
	/// Sizes every per-slot array to m_ButtonPos.Length so one index addresses a slot everywhere.
	/// -1 marks "no random bug/leaf block chosen". It must run before MakeBall or any board scan
	/// touches these arrays.
	/// </summary>
	void GameStart() {
		m_Ball = new GameObject[m_ButtonPos.Length];
		m_BallDestroy = new GameObject[m_ButtonPos.Length];
		m_BallAttack = new GameObject[m_ButtonPos.Length];
		m_BubbleBlock = new GameObject[m_ButtonPos.Length];
		m_BugBlock = new GameObject[m_ButtonPos.Length];
		m_LeafBlock = new GameObject[m_ButtonPos.Length];

		m_nBlockColCnt = new int[m_ButtonPos.Length];
		m_nRandomBugBlock = new int[m_ButtonPos.Length];
		m_nRandomLeafBlock = new int[m_ButtonPos.Length];

		for(int i=0; i<m_ButtonPos.Length; ++i) {
			m_nBlockColCnt[i] = 0;
			m_nRandomBugBlock[i] = -1;
			m_nRandomLeafBlock[i] = -1;
		}
	}
	#endregion

	#region 공격력 게이지
	// 위에 올려져 있는 색 체크
	int IsCheckColor() {
		int[] nCheckColorCnt = new int[m_strColor.Length];

		for(int j=0; j<m_Ball.Length; ++j) {
			if(null != m_Ball[j]) {
				UISprite sprite = m_Ball[j].GetComponentInChildren<UISprite>();
				if(null != sprite) {
					string[] strName = sprite.spriteName.Split('-');
					string str = strName[0];

					for(int i=0; i<m_strColor.Length; ++i) {
						if(0 == str.CompareTo(m_strColor[i])) {
							nCheckColorCnt[i]++;
						}
					}
				}
			}
		}

		int nDiv = 0;
		int nColor = 0;
		if(nCheckColorCnt[0] > nCheckColorCnt[1]) {
			nDiv = nCheckColorCnt[0];
		}
		else {
			nDiv = nCheckColorCnt[1];
			nColor = 1;
		}

		for(int i=2; i<m_strColor.Length; ++i) {
			if(nDiv <= nCheckColorCnt[i]) {
				nDiv = nCheckColorCnt[i];
				nColor = i;
			}
		}
		return nColor;
	}

	// 색 이름의 인덱스
	int GetCheckColor(string strColor) {
		for(int i=0; i<m_strColor.Length; ++i) {
			if(0 == strColor.CompareTo(m_strColor[i])) {
				return i;
			}
		}
		return -1;
	}

	// 그 색의 공 개수
	int IsCheckColorNum(int nColor) {
		int nCount = 0;
		for(int j=0; j<m_Ball.Length; ++j) {
			if(null != m_Ball[j] && 0 <= nColor) {
				UISprite sprite = m_Ball[j].GetComponentInChildren<UISprite>();
				string[] strName = sprite.spriteName.Split('-');
				if(0 == strName[0].CompareTo(m_strColor[nColor])) {
					nCount++;
				}
			}
		}
		return nCount;
	}

	// 조건 색 공이 남아 있는가
	bool IsCheckNothing() {
		return 0 < IsCheckColorNum(m_nColor);
	}

	// 조건 색 바꾸기
	void SetChangeColor(bool IsTuto, int nColor) {
		if(IsTuto) {
			m_nColor = nColor;
		}
		else {
			m_nColor = IsCheckColor();
		}

		GameObject obj = GameObject.Find("ColorCondition");
		for(int i=obj.transform.childCount-1; i>=0; --i) {
			NGUITools.Destroy(obj.transform.GetChild(i).gameObject);
		}
		NGUITools.AddChild(obj, m_Color[m_nColor]);
	}
	#endregion

	#region 특수버튼 눌렀을 때
	/// <summary>
	/// When not called for an item, the pressed special ball is destroyed and its slot nulled
	/// first. That way MakeBall skips its Staff/Trap guard and creates a fresh plain ball. After
	/// that every bubble, bug and leaf block is cleared, and the slot counters, block list and
	/// block timers are reset to their GameStart values.
	/// </summary>
	void UpdateSpicalPress(int nIdx, bool IsItem) {
		if(!IsItem) {
			NGUITools.Destroy(m_Ball[nIdx]);
			m_Ball[nIdx] = null;
			MakeBall(nIdx, true, 0, false, false);
			DestroyBallFx(nIdx);
		}

		for(int i=0; i<m_BubbleBlock.Length; ++i) {
			if(null != m_BubbleBlock[i]) {		
				DestroyBubbleBlock(m_BubbleBlock[i], true);
			}
		}
		for(int i=0; i<m_BugBlock.Length; ++i) {
			if(null != m_BugBlock[i]) {
				AllDestroyBugBlock(m_BugBlock[i]);			
			}
		}

		for(int i=0; i<m_LeafBlock.Length; ++i) {
			if(null != m_LeafBlock[i]) {
				AllDestroyLeafBlock(m_LeafBlock[i]);
			}
		}

		for(int i=0; i<m_ButtonPos.Length; ++i) {
			m_nBlockColCnt[i] = 0;
			m_nRandomBugBlock[i] = -1;
			m_nRandomLeafBlock[i] = -1;
		}

		m_nBlockCount = 0;
		m_listBlockPos.Clear();
		m_fBlockCheckTime = 0;
		m_fAddBlockCheckTime = 0;
	}

	/// <summary>
	/// The slot index comes from the "Ball-n" name that MakeBall assigns. The tutorial then
	/// replaces the popup and wires its button to OnSecondTuto.
	/// </summary>
	void OnSpicalPressTuto(GameObject _obj) {
		string[] strIdx = _obj.name.Split('-');
		int i = int.Parse(strIdx[1]);
		UpdateSpicalPress(i, false);

		NGUITools.Destroy(m_TutoDragDesc9);

		GameObject popup = GameObject.Find("Popup");
		m_TutoDragDesc11 = NGUITools.AddChild(popup, m_TutoDragDescPref11);
		UIButtonMessage buttonMessage = m_TutoDragDesc11.GetComponent<UIButtonMessage>();
		buttonMessage.target = gameObject;
		buttonMessage.functionName = "OnSecondTuto";
	}

	void OnSecondTuto() {
		NGUITools.Destroy(m_TutoDragDesc11);
		
		GameObject popup = GameObject.Find("Popup");
		m_TutoDragDesc12 = NGUITools.AddChild(popup, m_TutoDragDescPref12);

		m_IsDragTuto55 = true;
	}

	/// <summary>
	/// Ignored while m_IsUpdate is false, i.e. during attack animations and tutorial pauses.
	/// </summary>
	void OnSpicalPress(GameObject _obj) {
		if(!m_IsUpdate) {
			return;
		}
		string[] strIdx = _obj.name.Split('-');
		int i = int.Parse(strIdx[1]);
		UpdateSpicalPress(i, false);
	}
	#endregion

	#region 블럭 만들기
	/// <summary>
	/// Recolors an existing ball in place by swapping its sprite name, and replays its animation
	/// when IsParticle is 0.
	/// </summary>
	void RdMakeBall(int nIndex, string strColor) {
		UISprite sprite = m_Ball[nIndex].GetComponent<UISprite>();
		sprite.spriteName = strColor;

		if(0 == MyInfo.Instance.IsParticle) {
			Animation anim = m_Ball[nIndex].GetComponent<Animation>();
			anim.enabled = true;
			anim.Play();
		}
	}

	/// <summary>
	/// Staff and Trap balls already in the slot are kept: the method returns before creating or
	/// recoloring anything.
	/// </summary>
	void MakeBall(int nIdx, bool IsCheck, int nSpical, bool IsTrap, bool IsDontDel) {
		if(null != m_Ball[nIdx]) {
			UISprite sprite = m_Ball[nIdx].GetComponent<UISprite>();
			string[] strArraySpr = sprite.spriteName.Split('-');
			string strSpr = strArraySpr[0];
			if(0 == strSpr.CompareTo("Staff") || 0 == strSpr.CompareTo("Trap")) {
				return;
			}
		}

		// 게임 시작하자마자 체크
		int nIndex = Random.Range(0, m_strColor.Length);
		if(m_fBlockTime == 0.0f && IsCheck) {
			if(1 == IsCheckColorNum(m_nColor)) {
				nIndex = m_nColor + 1;
				if(m_strColor.Length <= nIndex) {
					nIndex = m_nColor - 2;					
				}
			}
		}

		GameObject balls = GameObject.Find("Balls");

		// 특수 아이템이 선택되면
		if(0 != nSpical) {
			if(5 == nSpical) {
				if(m_IsUpdate) {
					IsDontDel = false;
					NGUITools.Destroy(m_Ball[nIdx]);
					m_Ball[nIdx] = null;
					m_Ball[nIdx] = NGUITools.AddChild(balls, m_SpicalBallPref[0]);
					
					m_nComboCount++;
					ComboEff();
					GoodEff();
					
					m_nComboCount++;
					ComboEff();
					GoodEff();

					m_nAttackPoint += 2;
					SetAttackProgress();
				}
				else {
					RdMakeBall(nIdx, m_strColor[nIndex]);
					nSpical = 0;
				}
			}
			else if(6 == nSpical) {
				if(m_IsUpdate) {
					IsDontDel = false;
					NGUITools.Destroy(m_Ball[nIdx]);
					m_Ball[nIdx] = null;
					m_Ball[nIdx] = NGUITools.AddChild(balls, m_SpicalBallPref[1]);
					
					m_nComboCount++;
					ComboEff();
					GoodEff();
					
					m_nComboCount++;
					ComboEff();
					GoodEff();
					m_nComboCount++;
					ComboEff();
					GoodEff();

					m_nAttackPoint += 3;
					SetAttackProgress();
				}
				else {
					RdMakeBall(nIdx, m_strColor[nIndex]);
					nSpical = 0;
				}
			}
			else {
				if(m_IsUpdate) {
					IsDontDel = false;
					NGUITools.Destroy(m_Ball[nIdx]);
					m_Ball[nIdx] = null;
					m_Ball[nIdx] = NGUITools.AddChild(balls, m_SpicalBallPref[2]);
					
					m_nComboCount++;
					ComboEff();
					GoodEff();
					
					m_nComboCount++;
					ComboEff();
					GoodEff();
					
					m_nComboCount++;
					ComboEff();
					GoodEff();
					
					m_nComboCount++;
					ComboEff();
					GoodEff();

					m_nAttackPoint += 4;
					SetAttackProgress();
				}
				else {
					RdMakeBall(nIdx, m_strColor[nIndex]);
					nSpical = 0;
				}
			}
		}
		else if(IsTrap) {
			IsDontDel = false;
			NGUITools.Destroy(m_Ball[nIdx]);
			m_Ball[nIdx] = null;
			m_Ball[nIdx] = NGUITools.AddChild(balls, m_TrapBallPref);

			if(0 == MyInfo.Instance.IsParticle) {
				ParticleSystem particle = m_Ball[nIdx].GetComponentInChildren<ParticleSystem>();
				particle.Play();
			}
		}
		else if(IsDontDel) { // 보조 아이템의 공 안 생성
			RdMakeBall(nIdx, m_strColor[nIndex]);
		}
		else {
			m_Ball[nIdx] = NGUITools.AddChild(balls, m_ButtonPref[nIndex]);
		}
		
		// RunePress and the other handlers parse this name with Split('-')[1] to find the slot.
		m_Ball[nIdx].name = "Ball-" + nIdx;

		// 매즐 공 스프라이트 비활성화
		if(m_fBlockTime != 0.0f) {
			for(int i=0; i<8; ++i) {
				ShowDirectSpr(m_Ball[nIdx], false, i);
			}
		}
 
		// A recolored ball already has its UIButtonMessage and position, so wiring is skipped.
		if(IsDontDel) {
			return;
		}

		// Specials respond to clicks via OnSpicalPress. In tap mode, a click calls OnTrap or
		// RunePress. In block mode, the OnPress trigger calls OnPress.
		UIButtonMessage buttonMessage = m_Ball[nIdx].AddComponent<UIButtonMessage>();
		buttonMessage.target = gameObject;

		if(0 != nSpical) {
			buttonMessage.trigger = UIButtonMessage.Trigger.OnClick;
			buttonMessage.functionName = "OnSpicalPress";
		}
		else {
			if(m_fBlockTime == 0.0f) {
				buttonMessage.trigger = UIButtonMessage.Trigger.OnClick;
				if(IsTrap) {
					buttonMessage.functionName = "OnTrap";
				}
				else {
					buttonMessage.functionName = "RunePress";
				}
			}
			else {
				buttonMessage.trigger = UIButtonMessage.Trigger.OnPress;
				buttonMessage.functionName = "OnPress";
			}
		}

		// The ball takes the slot's local x/y position, with z set to 0.
		Transform trans = m_Ball[nIdx].transform;
		if(null != m_ButtonPos[nIdx]) {
			trans.localPosition = new Vector3(m_ButtonPos[nIdx].transform.localPosition.x, m_ButtonPos[nIdx].transform.localPosition.y);
		}
	}
	#endregion

	#region 공 제거
	/// <summary>
	/// Removes every ball except Staff and Trap, but stops at the first empty slot, leaving later
	/// slots untouched.
	/// </summary>
	void DelBall() {
		for(int i=0; i<m_ButtonPos.Length; ++i) {
			if(null == m_Ball[i]) {
				return;
			}
			UISprite objSpr = m_Ball[i].GetComponent<UISprite>();
			string[] strArraySpr = objSpr.spriteName.Split('-');
			string strSpr = strArraySpr[0];
			if(0 == strSpr.CompareTo("Staff") || 0 == strSpr.CompareTo("Trap")) {					
			}
			else {
				GameObject.Destroy(m_Ball[i]);
				m_Ball[i] = null;
			}
		}
	}

	/// <summary>
	/// Plays a 0.5 s burst under the slot's button.
	/// </summary>
	void DestroyBallFx(int nIdx) {
		m_BallDestroy[nIdx] = NGUITools.AddChild(m_ButtonPos[nIdx], m_BallDestroyPref);
		GameObject.Destroy(m_BallDestroy[nIdx], 0.5f);
	}

	/// <summary>
	/// Keeps a single combo label by destroying the previous one before showing the current count.
	/// </summary>
	void ComboEff() {
		GameObject.Destroy(m_ComboEff);
		m_ComboEff = NGUITools.AddChild(gameObject, m_ComboEffPref);
		UILabel label = m_ComboEff.GetComponentInChildren<UILabel>();
		if(null != label) {
			label.text = m_nComboCount.ToString();
		}
	}

	// 콤보 5개마다 한 단계: 공격 이펙트와 별
	void GoodEff() {
		// The tier is combo/5, capped at the prefab count. With 3 prefabs, combo 10 → 2 and combo
		// 20 → 4 → 3. A popup appears only when the tier rises above this turn's best, which
		// SetCharAttackFx resets to 0.
		int nGood = m_nComboCount / 5;
		if(nGood > m_GoodObjPref.Length) {
			nGood = m_GoodObjPref.Length;
		}
		if(nGood > m_nComboGoodEff) {
			m_nComboGoodEff = nGood;
			m_GoodObj = NGUITools.AddChild(gameObject, m_GoodObjPref[nGood - 1]);
			GameObject.Destroy(m_GoodObj, 1.0f);
		}
		m_nCheckComboGood = m_nComboGoodEff;
	}

	void SuccessSound() {
		if(null != m_SuccessBtnSound) {
			m_SuccessBtnSound.Play();
		}
	}
	#endregion

	#region 공 가져가기
	/// <summary>
	/// Handles one correctly taken ball. Mission counts go up by the sprite's color prefix, the
	/// combo rises and its timer restarts, and one attack point is added. With any attack star
	/// pending, the staff effect turns on once per turn.
	/// </summary>
	void ResetDragObj(int nIdx, int nSpical, bool IsPress) {
		UISprite sprite = m_Ball[nIdx].GetComponent<UISprite>();
		string str = sprite.spriteName.Split('-')[0];

		m_nMissionBallCnt++;
		if(0 == str.CompareTo("Blue")) {
			m_nMissionBlueCnt++;
		}
		else if(0 == str.CompareTo("Green")) {
			m_nMissionGreenCnt++;
		}
		else if(0 == str.CompareTo("Red")) {
			m_nMissionRedCnt++;
		}
		else if(0 == str.CompareTo("Purple")) {
			m_nMissionPurpleCnt++;
		}
		else if(0 == str.CompareTo("Yellow")) {
			m_nMissionYellowCnt++;
		}

		m_nComboCount++;
		m_fComboTime = 0f;
		m_IsCorrect = true;
		ComboEff();
		GoodEff();

		m_nAttackPoint++;
		if(0 < m_nAttackStar && !m_IsEnergy) {
			m_IsEnergy = true;
			SetStaffAttackWaitFx(true);
		}

		DestroyBallFx(nIdx);

		// A trap can replace the ball only in tap mode, while updating, and for a plain ball, when
		// IsBallPer allows it for this stage. A plain tap-less take destroys the ball so MakeBall
		// builds a new one. A press keeps it to be recolored unless it turned into a trap. A
		// special keeps it for MakeBall to replace.
		bool IsTrap = m_IsUpdate && 0 == m_fBlockTime && 0 == nSpical && MyInfo.Instance.IsBallPer(StageMain.m_nSelStage - 1);
		if(!IsPress && !IsTrap && 0 == nSpical) {
			NGUITools.Destroy(m_Ball[nIdx]);
			m_Ball[nIdx] = null;
		}
		MakeBall(nIdx, true, nSpical, IsTrap, IsPress && !IsTrap);
	}
	#endregion

	#region 두번 누르기
	/// <summary>
	/// Takes one queued index per call, then waits delayTime and restarts itself by name. Remove
	/// drops the first matching value. On an empty list it plays the success sound, and
	/// StopAllCoroutines stops every coroutine on this component, including this one at its yield.
	/// </summary>
	IEnumerator RePressObj(float delayTime) {
		if(m_listPressSel.Count == 0) {
			m_listPressSel.Clear();
			SuccessSound();
			StopAllCoroutines();
		}
		else {
			int nDelIndex = m_listPressSel[0];
			ResetDragObj(nDelIndex, 0, false);
			m_listPressSel.Remove(nDelIndex);
		}
		yield return new WaitForSeconds(delayTime);
		StartCoroutine("RePressObj", delayTime);
	}
	#endregion

	#region 드래그
	/// <summary>
	/// Same self-restarting chain for drags. If the queue first holds 5 or more and no special is
	/// set, its length is stored; the last ball then gets that value. Example: dragging 6 balls
	/// removes 5 plainly and turns the sixth into a special 6 ball. When the list empties, the
	/// selection state is cleared, and ResetBall runs if IsCheckDrag is false.
	/// </summary>
	IEnumerator ReDragObj(float delayTime) {
		if(m_listSel.Count == 0) {
			StopAllCoroutines();
			m_listSel.Clear();
			m_listSelName.Clear();
			m_listCheckSel.Clear();
			m_nSpical = 0;
			SuccessSound();
			
			if(!IsCheckDrag()) {
				ResetBall();
			}
		}
		else {
			int nSpical = 0;
			int nDelIndex = m_listSel[0];

			if(5 <= m_listSel.Count && 0 == m_nSpical) {
				m_nSpical = m_listSel.Count;
			}

			if(1 == m_listSel.Count && 0 != m_nSpical) {
				nSpical = m_nSpical;
			}
			
			ResetDragObj(nDelIndex, nSpical, false);
			m_listSel.Remove(nDelIndex);
		}
		yield return new WaitForSeconds(delayTime);
		StartCoroutine("ReDragObj", delayTime);
	}
	#endregion

	#region 튜토리얼 때	
	/// <summary>
	/// Shows the tutorial "good" popup for 1 s.
	/// </summary>
	void ShowTutoGood() {
		GameObject popup = GameObject.Find("Popup");
		m_TutoGood = NGUITools.AddChild(popup, m_TutoGoodPref);
		GameObject.Destroy(m_TutoGood, 1.0f);
	}

	/// <summary>
	/// Shows the tutorial "bad" popup for 1 s.
	/// </summary>
	void ShowTutoBad() {
		GameObject popup = GameObject.Find("Popup");
		m_TutoBad = NGUITools.AddChild(popup, m_TutoBadPref);
		GameObject.Destroy(m_TutoBad, 1.0f);
	}

	/// <summary>
	/// Restarts the monster's HP-up effect for 1 s.
	/// </summary>
	void SetMonHPUpFx() {
		NGUITools.Destroy(m_MonHPUpFx);
		GameObject parent = GameObject.Find("Animation (Mon)");
		m_MonHPUpFx = NGUITools.AddChild(parent, m_MonHPUpFxPref);
		GameObject.Destroy(m_MonHPUpFx, 1.0f);
	}

	// 틀린 색: 몬스터 체력 5% 회복, 콤보 끊기
	void RunePressFail(int nIndex) {
		// The heal is rounded: with a max of 1000, HP rises by 50, then is clamped to the max. A
		// fail marker also shows under the slot for 1 s.
		m_fMonHp += Mathf.Round(m_fMonMaxHp * 0.05f);
		if(m_fMonMaxHp < m_fMonHp) {
			m_fMonHp = m_fMonMaxHp;
		}
		SetMonHPUpFx();
		m_ButtonFail[nIndex] = NGUITools.AddChild(m_ButtonPos[nIndex], m_ButtonFailPref);
		GameObject.Destroy(m_ButtonFail[nIndex], 1.0f);

		m_IsCorrect = false;
		m_nComboCount = 0;
		GameObject.Destroy(m_ComboEff);
	}

	/// <summary>
	/// Click handler for plain balls in tap mode. A ball matching the condition color is taken as a
	/// press, so it is recolored in place; anything else heals the monster and breaks the combo.
	/// </summary>
	void RunePress(GameObject _obj) {
		if(!m_IsUpdate) {
			return;
		}
		string[] strIdx = _obj.name.Split('-');
		int nIndex = int.Parse(strIdx[1]);
		UISprite sprite = _obj.GetComponentInChildren<UISprite>();
		if(null != sprite) {
			string[] strName = sprite.spriteName.Split('-');
			int nBallColor = GetCheckColor(strName[0]);

			if(m_nColor == nBallColor) {
				ResetDragObj(nIndex, 0, true);
				SuccessSound();
			}
			else {
				RunePressFail(nIndex);
			}
		}
	}

	/// <summary>
	/// The same logic as RunePress with tutorial feedback, but without the m_IsUpdate gate.
	/// </summary>
	void RunePressTuto(GameObject _obj) {
		string[] strIdx = _obj.name.Split('-');
		int nIndex = int.Parse(strIdx[1]);
		UISprite sprite = _obj.GetComponentInChildren<UISprite>();
		if(null != sprite) {
			string[] strName = sprite.spriteName.Split('-');
			int nBallColor = GetCheckColor(strName[0]);

			if(m_nColor == nBallColor) {
				ResetDragObj(nIndex, 0, true);
				SuccessSound();
				ShowTutoGood();
			}
			else {
				RunePressFail(nIndex);
				ShowTutoBad();
			}
		}
	}

	/// <summary>
	/// RunePressTuto1 through 9 form a chain: each one acts only if the previous step's flag is
	/// set, and wrong colors are ignored without a penalty. After a success, the ball is rebound to
	/// RunePressTuto so it behaves like an ordinary tutorial ball.
	/// </summary>
	void RunePressTuto1(GameObject _obj) {
		string[] strIdx = _obj.name.Split('-');
		int i = int.Parse(strIdx[1]);
		UISprite sprite = _obj.GetComponentInChildren<UISprite>();
		if(null != sprite) {
			string[] strName = sprite.spriteName.Split('-');
			int nBallColor = GetCheckColor(strName[0]);

			if(m_nColor == nBallColor) {
				ResetDragObj(i, 0, true);
				SuccessSound();
				if(null != m_HandObj1) {
					m_HandObj1.SetActive(false);
				}
				if(null != m_HandObj2) {
					m_HandObj2.SetActive(true);
				}
				m_IsNormalTuto1 = true;
				ShowTutoGood();

				UIButtonMessage buttonMessage = m_Ball[i].GetComponent<UIButtonMessage>();
				buttonMessage.functionName = "RunePressTuto";
			}
		}
	}

	void RunePressTuto2(GameObject _obj) {
		string[] strIdx = _obj.name.Split('-');
		int i = int.Parse(strIdx[1]);
		UISprite sprite = _obj.GetComponentInChildren<UISprite>();
		if(null != sprite) {
			string[] strName = sprite.spriteName.Split('-');
			int nBallColor = GetCheckColor(strName[0]);

			if(m_nColor == nBallColor && m_IsNormalTuto1) {
				ResetDragObj(i, 0, true);
				SuccessSound();

				if(null != m_HandObj2) {
					m_HandObj2.SetActive(false);
				}
				if(null != m_HandObj3) {
					m_HandObj3.SetActive(true);
				}
				m_IsNormalTuto2 = true;
				ShowTutoGood();

				UIButtonMessage buttonMessage = m_Ball[i].GetComponent<UIButtonMessage>();
				buttonMessage.functionName = "RunePressTuto";
			}
		}
	}

	void RunePressTuto3(GameObject _obj) {
		string[] strIdx = _obj.name.Split('-');
		int i = int.Parse(strIdx[1]);
		UISprite sprite = _obj.GetComponentInChildren<UISprite>();
		if(null != sprite) {
			string[] strName = sprite.spriteName.Split('-');
			int nBallColor = GetCheckColor(strName[0]);

			if(m_nColor == nBallColor && m_IsNormalTuto2) {
				ResetDragObj(i, 0, true);
				SuccessSound();

				NGUITools.Destroy(m_TutoNormalDesc);
				// The target switches to color 1. The second description and its hands
				// "Hand-B1..3" are created only once, with B2 and B3 hidden until their steps.
				SetChangeColor(true, 1);

				GameObject popup = GameObject.Find("Popup");
				if(null == m_TutoNormalDesc2) {
					m_TutoNormalDesc2 = NGUITools.AddChild(popup, m_TutoNormalDesc2Pref);
					m_HandObj4 = GameObject.Find("Hand-B1");
					m_HandObj5 = GameObject.Find("Hand-B2");
					m_HandObj6 = GameObject.Find("Hand-B3");
					m_HandObj5.SetActive(false);
					m_HandObj6.SetActive(false);
				}

				m_IsNormalTuto3 = true;
				ShowTutoGood();

				UIButtonMessage buttonMessage = m_Ball[i].GetComponent<UIButtonMessage>();
				buttonMessage.functionName = "RunePressTuto";
			}
		}
	}

	void RunePressTuto4(GameObject _obj) {
		string[] strIdx = _obj.name.Split('-');
		int i = int.Parse(strIdx[1]);
		UISprite sprite = _obj.GetComponentInChildren<UISprite>();
		if(null != sprite) {
			string[] strName = sprite.spriteName.Split('-');
			int nBallColor = GetCheckColor(strName[0]);

			if(m_nColor == nBallColor && m_IsNormalTuto3) {
				ResetDragObj(i, 0, true);
				SuccessSound();
				if(null != m_HandObj4) {
					m_HandObj4.SetActive(false);
				}
				if(null != m_HandObj5) {
					m_HandObj5.SetActive(true);
				}
				m_IsNormalTuto4 = true;
				ShowTutoGood();

				UIButtonMessage buttonMessage = m_Ball[i].GetComponent<UIButtonMessage>();
				buttonMessage.functionName = "RunePressTuto";
			}
		}
	}

	void RunePressTuto5(GameObject _obj) {
		string[] strIdx = _obj.name.Split('-');
		int i = int.Parse(strIdx[1]);
		UISprite sprite = _obj.GetComponentInChildren<UISprite>();
		if(null != sprite) {
			string[] strName = sprite.spriteName.Split('-');
			int nBallColor = GetCheckColor(strName[0]);

			if(m_nColor == nBallColor && m_IsNormalTuto4) {
				ResetDragObj(i, 0, true);
				SuccessSound();
				if(null != m_HandObj5) {
					m_HandObj5.SetActive(false);
				}
				if(null != m_HandObj6) {
					m_HandObj6.SetActive(true);
				}
				m_IsNormalTuto5 = true;
				ShowTutoGood();

				UIButtonMessage buttonMessage = m_Ball[i].GetComponent<UIButtonMessage>();
				buttonMessage.functionName = "RunePressTuto";
			}
		}
	}

	void RunePressTuto6(GameObject _obj) {
		string[] strIdx = _obj.name.Split('-');
		int i = int.Parse(strIdx[1]);
		UISprite sprite = _obj.GetComponentInChildren<UISprite>();
		if(null != sprite) {
			string[] strName = sprite.spriteName.Split('-');
			int nBallColor = GetCheckColor(strName[0]);

			if(m_nColor == nBallColor && m_IsNormalTuto5) {
				ResetDragObj(i, 0, true);
				SuccessSound();

				NGUITools.Destroy(m_TutoNormalDesc2);
				// The target switches to color 2. The third description and "Hand-C1..3" are
				// created once, in the same way as step 3.
				SetChangeColor(true, 2);

				GameObject popup = GameObject.Find("Popup");
				if(null == m_TutoNormalDesc3) {
					m_TutoNormalDesc3 = NGUITools.AddChild(popup, m_TutoNormalDesc3Pref);
					m_HandObj7 = GameObject.Find("Hand-C1");
					m_HandObj8 = GameObject.Find("Hand-C2");
					m_HandObj9 = GameObject.Find("Hand-C3");
					m_HandObj8.SetActive(false);
					m_HandObj9.SetActive(false);
				}
				m_IsNormalTuto6 = true;
				ShowTutoGood();

				UIButtonMessage buttonMessage = m_Ball[i].GetComponent<UIButtonMessage>();
				buttonMessage.functionName = "RunePressTuto";
			}
		}
	}

	void RunePressTuto7(GameObject _obj) {
		string[] strIdx = _obj.name.Split('-');
		int i = int.Parse(strIdx[1]);
		UISprite sprite = _obj.GetComponentInChildren<UISprite>();
		if(null != sprite) {
			string[] strName = sprite.spriteName.Split('-');
			int nBallColor = GetCheckColor(strName[0]);

			if(m_nColor == nBallColor && m_IsNormalTuto6) {
				ResetDragObj(i, 0, true);
				SuccessSound();
				if(null != m_HandObj7) {
					m_HandObj7.SetActive(false);
				}
				if(null != m_HandObj8) {
					m_HandObj8.SetActive(true);
				}
				m_IsNormalTuto7 = true;
				ShowTutoGood();

				UIButtonMessage buttonMessage = m_Ball[i].GetComponent<UIButtonMessage>();
				buttonMessage.functionName = "RunePressTuto";
			}
		}
	}

	void RunePressTuto8(GameObject _obj) {
		string[] strIdx = _obj.name.Split('-');
		int i = int.Parse(strIdx[1]);
		UISprite sprite = _obj.GetComponentInChildren<UISprite>();
		if(null != sprite) {
			string[] strName = sprite.spriteName.Split('-');
			int nBallColor = GetCheckColor(strName[0]);

			if(m_nColor == nBallColor && m_IsNormalTuto7) {
				ResetDragObj(i, 0, true);
				SuccessSound();
				if(null != m_HandObj8) {
					m_HandObj8.SetActive(false);
				}
				if(null != m_HandObj9) {
					m_HandObj9.SetActive(true);
				}
				m_IsNormalTuto8 = true;
				ShowTutoGood();

				UIButtonMessage buttonMessage = m_Ball[i].GetComponent<UIButtonMessage>();
				buttonMessage.functionName = "RunePressTuto";
			}
		}
	}

	// 마지막 단계: 튜토리얼 끝, 게임 시작
	void RunePressTuto9(GameObject _obj) {
		string[] strIdx = _obj.name.Split('-');
		int i = int.Parse(strIdx[1]);
		UISprite sprite = _obj.GetComponentInChildren<UISprite>();
		if(null != sprite) {
			string[] strName = sprite.spriteName.Split('-');
			int nBallColor = GetCheckColor(strName[0]);

			if(m_nColor == nBallColor && m_IsNormalTuto8) {
				ResetDragObj(i, 0, true);
				SuccessSound();
				if(null != m_HandObj9) {
					m_HandObj9.SetActive(false);
				}
				NGUITools.Destroy(m_TutoNormalDesc3);
				ShowTutoGood();

				UIButtonMessage buttonMessage = m_Ball[i].GetComponent<UIButtonMessage>();
				buttonMessage.functionName = "RunePressTuto";

				// Enables input, clears the end flag and sets the turn count to 1, so the normal
				// turn flow in OnMonAttackFxFin starts from here.
				m_IsUpdate = true;
				m_IsEnd = false;
				m_nTurnCount = 1;
			}
		}
	}
	#endregion
}
