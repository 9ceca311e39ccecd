/*
 * Runs the per-frame battle loop of the ball-matching stage and the obstacle blocks that fill its
 * board slots, along with the level stat preview, scene exits, particle cleanup and a step-by-step
 * drag tutorial. Update drives everything while m_IsUpdate is set: it spawns bubble, bug or leaf
 * blocks on timers, slides bugs and leaves toward their slots, reshuffles the balls, and ends the
 * turn by starting the character attack. A slot index is shared by m_ButtonPos, m_Ball, the block
 * arrays and m_nBlockColCnt, and each block's GameObject name holds that index so the destroy
 * handlers can find it again. m_listBlockPos and m_nBlockCount track which slots are taken, and
 * OnCharAttackFxFin clears the per-turn counters before the monster strikes back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class GameTypeNormalNBlock : MonoBehaviour
{
	/// <summary>
	/// Fills the four level-up labels: "Before" uses the grade of level-1 scaled by level-1, and
	/// "After" uses the grade of the current level scaled by the current level.
	/// </summary>
	public static void ShowCharLvNHp()
	{
		int levelCnt = MyInfo.Instance.GetLv() - 1;
		int level = MyInfo.Instance.GetLv();
		
		int attackGradePoint = MyInfo.Instance.GetLvGrade(levelCnt);
		int attackGradePointAfter = MyInfo.Instance.GetLvGrade(level);
		
		int calc1 = MyInfo.Instance.GetLvMgr().m_nCharAtkOpt1;
		int calc2 = MyInfo.Instance.GetLvMgr().m_nCharAtkOpt2;
		int calc3 = MyInfo.Instance.GetLvMgr().m_nCharAtkOpt3;
		
		// Integer maths, so each quotient is truncated; e.g. grade 100, levelCnt 2, opt1 10, opt2
		// 5, opt3 10 gives 100 - 10 + 200/5 + 200/10 = 150.
		int attackPoint = attackGradePoint -
			calc1 +
				(attackGradePoint * levelCnt / calc2) +
				(attackGradePoint * levelCnt / calc3);
		
		int attackPointAfter = attackGradePointAfter -
			calc1 +
				(attackGradePointAfter * level / calc2) +
				(attackGradePointAfter * level / calc3);
		
		
		float hpPoint1 = MyInfo.Instance.GetLvMgr().m_fCharHpOpt1;
		int hpPoint2 = MyInfo.Instance.GetLvMgr().m_nCharHpOpt2;
		int hpPoint3 = MyInfo.Instance.GetLvMgr().m_nCharHpOpt3;
		
		// Only the first term is float; the two quotients are int/int and truncate before being
		// added, e.g. grade 100, opt1 1.5, levelCnt 2, opt2 3, opt3 4 gives 150 + 66 + 50 = 266.
		float hpPoint = (attackGradePoint * hpPoint1) +
					    (attackGradePoint * levelCnt / hpPoint2) + 
					    (attackGradePoint * levelCnt / hpPoint3);
		
		
		float hpPointAfter = (attackGradePointAfter * hpPoint1) +
						     (attackGradePointAfter * level / hpPoint2) + 
						     (attackGradePointAfter * level / hpPoint3);
		
		
		// Labels are looked up by exact scene object name, so renaming them in the scene breaks
		// this lookup.
		GameObject attackLabelBefore = GameObject.Find("Label (Atk)-Before");
		UILabel atkLabelBeforeScript = attackLabelBefore.GetComponent<UILabel>();
		atkLabelBeforeScript.text = attackPoint.ToString();
		
		GameObject attackLabelAfter = GameObject.Find("Label (Atk)-After");
		UILabel atkLabelAfterScript = attackLabelAfter.GetComponent<UILabel>();
		atkLabelAfterScript.text = attackPointAfter.ToString();
		
		GameObject hpLabelBefore = GameObject.Find("Label (Hp)-Before");
		UILabel hpLabelBeforeScript = hpLabelBefore.GetComponent<UILabel>();
		hpLabelBeforeScript.text = hpPoint.ToString();
		
		GameObject hpLabelAfter = GameObject.Find("Label (Hp)-After");
		UILabel hpLabelAfterScript = hpLabelAfter.GetComponent<UILabel>();
		hpLabelAfterScript.text = hpPointAfter.ToString();
	}
	
	/// <summary>
	/// Each of the six item effect slots is destroyed only if it is set.
	/// </summary>
	void DelItemFx()
	{
		if(null != m_ItemFx1)
		{NGUITools.Destroy(m_ItemFx1);}
		if(null != m_ItemFx2)
		{NGUITools.Destroy(m_ItemFx2);}
		if(null != m_ItemFx3)
		{NGUITools.Destroy(m_ItemFx3);}
		if(null != m_ItemFx4)
		{NGUITools.Destroy(m_ItemFx4);}
		if(null != m_ItemFx5)
		{NGUITools.Destroy(m_ItemFx5);}
		if(null != m_ItemFx6)
		{NGUITools.Destroy(m_ItemFx6);}
	}
	
	/// <summary>
	/// Toggles only the renderer of the first child particle with this exact name on each ball, so
	/// the particle keeps simulating while hidden.
	/// </summary>
	void ShowBombParticle(bool IsShow)
	{
		for(int i = 0; i < m_Ball.Length; i++)
		{
			if(null != m_Ball[i])
			{
				ParticleSystem[] childParticle = m_Ball[i].GetComponentsInChildren<ParticleSystem>();
				
				for(int j = 0; j < childParticle.Length; j++)
				{
					if(childParticle[j].name.CompareTo("Particel (Sparkle)") == 0)
					{
						childParticle[j].renderer.enabled = IsShow;
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Silences all leftover effects before a scene change: the clear-star particles, ball
	/// sparkles, the level-up effect and item effects.
	/// </summary>
	void HideParticle()
	{
		for(int i = 0; i < m_ClearStarObj.Length; i++)
		{
			if(null != m_ClearStarObj[i])
			{
				// Only the first particle system under each star is deactivated.
				ParticleSystem childParticle = m_ClearStarObj[i].GetComponentInChildren<ParticleSystem>();
				if(null != childParticle)
				{
					childParticle.gameObject.SetActive(false);
				}
			}
		}
		
		ShowBombParticle(false);
		
		GameObject LevelUpRoot = GameObject.Find("Particle-Lvup");
		if(null != LevelUpRoot)
		{
			LevelUpRoot.SetActive(false);
		}
		
		DelItemFx();
	}
	
	void OnMenu()
	{
		HideParticle();
		
		// Resets the time scale so the next scene runs at normal speed whatever scale was in
		// effect.
		Time.timeScale = 1.0f;
		
		MyInfo.Instance.m_IsRestart = false;
		Application.LoadLevel("Map");
	}
	
	/// <summary>
	/// A win moves the play stage one ahead and returns to the map; a loss retries the same stage
	/// and costs one heart, or goes back to the map without restart when no hearts are left.
	/// </summary>
	void OnRetry()
	{
		HideParticle();
		
		Time.timeScale = 1.0f;
		MyInfo.Instance.m_IsRestart = true;
		if(m_IsWin)
		{
			MyInfo.Instance.m_nPlayStage = StageMain.m_nSelStage + 1;
			
			Application.LoadLevel("Map");
		}
		else
		{
			MyInfo.Instance.m_nPlayStage = StageMain.m_nSelStage;
			
				int heart = MyInfo.Instance.GetHeart();
				if(heart > 0)
				{
					MyInfo.Instance.UpdateHeart(heart - 1);
				
					Application.LoadLevel("Stage-Basic");
				}
				else
				{
					MyInfo.Instance.m_IsRestart = false;
					Application.LoadLevel("Map");
				}
		}
	}
	
	/// <summary>
	/// Runs every frame from Update, so once either side reaches zero HP the end popup is requested
	/// on every frame until m_IsEnd is set.
	/// </summary>
	void SetHP()
	{
		UISlider charSlider = m_CharHpObj.GetComponent<UISlider>();
		charSlider.value = m_fCharHp / m_fCharMaxHp;
		
		UISlider monSlider = m_MonHpObj.GetComponent<UISlider>();
		monSlider.value = m_fMonHp / m_fMonMaxHp;
		
		if(m_fCharHp <= 0 || m_fMonHp <= 0)
		{
			if(!m_IsEnd)
			{
				SaveLifePopup(false);
			}
		}
	}
	
	/// <summary>
	/// Places one bubble obstacle in a random empty slot; bubbles take a single hit, so the slot's
	/// hit counter starts at 1.
	/// </summary>
	void AddBubbleBlock()
	{
		if(m_nBlockCount >= m_ButtonPos.Length)
		{
			return;
		}
		
		int arrayPos = UnityEngine.Random.Range(0, m_ButtonPos.Length);
	
		bool IsFind = true;
		// Redraws random slots until a free one is found, or stops once the list of taken slots is
		// as long as the block array, in which case the last drawn slot is used.
		while(IsFind)
		{
			if(!m_listBlockPos.Contains(arrayPos))
			{
				IsFind = false;
			}
			else
			{
				if(m_BubbleBlock.Length <= m_listBlockPos.Count)
				{
					IsFind = false;
				}
				else
				{
					arrayPos = UnityEngine.Random.Range(0, m_ButtonPos.Length);
				}
			}
		}
	
		m_BubbleBlock[arrayPos] = NGUITools.AddChild(m_ButtonPos[arrayPos], m_BubbleBlockPref);
		// The slot index is stored as the object name; the destroy handlers parse it back with
		// Int32.Parse.
		m_BubbleBlock[arrayPos].name = arrayPos.ToString();
		m_listBlockPos.Add(arrayPos);
		
		m_nBlockColCnt[arrayPos] = 1;
		
		// Tapping the block sends OnBubbleBlockDestroy to this object with the block as argument.
		UIButtonMessage btnMsg = m_BubbleBlock[arrayPos].AddComponent<UIButtonMessage>();
		btnMsg.target = gameObject;
		btnMsg.functionName = "OnBubbleBlockDestroy";
		
		m_nBlockCount++;
		
		// On stage 3, if the item has never been used, the fifth bubble pauses the loop and shows
		// the item tutorial.
		if((StageMain.m_nSelStage == 3) &&
			(MyInfo.Instance.SaveUseItemDelObstacle == 0) &&
			(m_nBlockCount == 5))
		{
			m_IsUpdate = false;
			GameObject obj = GameObject.Find("Popup");
			m_TutoItemUse = NGUITools.AddChild(obj, m_TutoItemUsePref);
		}
	}
	
	/// <summary>
	/// Places a bug obstacle that needs two hits and crawls from a random start point to its slot.
	/// </summary>
	void AddBugBlock()
	{
		if(m_nBlockCount >= m_ButtonPos.Length)
		{
			return;
		}
		
		int arrayPos = UnityEngine.Random.Range(0, m_ButtonPos.Length);
		
		bool IsFind = true;
		while(IsFind)
		{
			if(!m_listBlockPos.Contains(arrayPos))
			{
				IsFind = false;
			}
			else
			{
				if(m_BugBlock.Length <= m_listBlockPos.Count)
				{
					IsFind = false;
				}
				else
				{
					arrayPos = UnityEngine.Random.Range(0, m_ButtonPos.Length);
				}
			}
		}

		m_BugBlock[arrayPos] = NGUITools.AddChild(m_ButtonPos[arrayPos], m_BugBlockPref);
		m_BugBlock[arrayPos].name = arrayPos.ToString();
		m_listBlockPos.Add(arrayPos);
		
		// Marks the slot as the bug's target; Update moves every entry that is not -1 toward
		// m_ButtonPos of this index.
		m_nRandomBugBlock[arrayPos] = arrayPos;

		m_nBlockColCnt[arrayPos] = 2;
		
		UIButtonMessage btnMsg = m_BugBlock[arrayPos].AddComponent<UIButtonMessage>();
		btnMsg.target = gameObject;
		btnMsg.functionName = "OnBugBlockDestroy";
		
		Transform BugTrans = m_BugBlock[arrayPos].transform;
		int nStartPos = UnityEngine.Random.Range(0, m_BugBlockStartPos.Length);
		BugTrans.localPosition = m_BugBlockStartPos[nStartPos].transform.localPosition;
		
		Vector3 direction = m_ButtonPos[arrayPos].transform.position - BugTrans.position;
		// Only the z and w parts of the look rotation are kept, so the bug turns in the screen
		// plane to face its slot.
		Quaternion rotate = Quaternion.LookRotation(direction, Vector3.back);
		rotate.x = 0;
		rotate.y = 0;
		BugTrans.transform.rotation = rotate;
		
		m_nBlockCount++;
	}
	
	/// <summary>
	/// Places a leaf obstacle that takes three hits; it returns at once when no leaf prefab is set.
	/// </summary>
	void AddLeafBlock()
	{
		if(null == m_LeafBlockPref)
		{
			return;
		}
		
		if(m_nBlockCount >= m_ButtonPos.Length)
		{
			return;
		}
		
		int arrayPos = UnityEngine.Random.Range(0, m_ButtonPos.Length);
		
		bool IsFind = true;
		while(IsFind)
		{
			if(!m_listBlockPos.Contains(arrayPos))
			{
				IsFind = false;
			}
			else
			{
				if(m_LeafBlock.Length <= m_listBlockPos.Count)
				{
					IsFind = false;
				}
				else
				{
					arrayPos = UnityEngine.Random.Range(0, m_ButtonPos.Length);
				}
			}
		}

		m_LeafBlock[arrayPos] = NGUITools.AddChild(m_ButtonPos[arrayPos], m_LeafBlockPref);
		m_LeafBlock[arrayPos].name = arrayPos.ToString();
		m_listBlockPos.Add(arrayPos);
		
		m_nRandomLeafBlock[arrayPos] = arrayPos;

		m_nBlockColCnt[arrayPos] = 3;
		
		UIButtonMessage btnMsg = m_LeafBlock[arrayPos].AddComponent<UIButtonMessage>();
		btnMsg.target = gameObject;
		btnMsg.functionName = "OnLeafBlockDestroy";
		
		Transform LeafTrans = m_LeafBlock[arrayPos].transform;
		int nStartPos = UnityEngine.Random.Range(0, m_LeafBlockStartPos.Length);
		// A missing start point leaves the leaf where AddChild placed it, on its slot.
		if(null != m_LeafBlockStartPos[nStartPos])
		{
			LeafTrans.localPosition = m_LeafBlockStartPos[nStartPos].transform.localPosition;
		}
		
		m_nBlockCount++;
	}

	/// <summary>
	/// Removes a bubble at once for gameplay but keeps the object for 0.5 s so its particles can
	/// play; the collider is disabled first so it cannot be tapped twice.
	/// </summary>
	void DestroyBubbleBlock(GameObject obj, bool IsItem)
	{
		int arrayPos = System.Int32.Parse(obj.name);
		UISprite sprObj = obj.GetComponentInChildren<UISprite>();
		if(null != sprObj)
		{
			sprObj.enabled = false;
		}
		
		BoxCollider boxObj = obj.GetComponent<BoxCollider>();
		boxObj.enabled = false;
		
		m_nBlockColCnt[arrayPos] = 0;
		
		Destroy(obj, 0.5f);
		
		m_listBlockPos.Remove(arrayPos);
		// The count is never allowed to go below zero.
		if(m_nBlockCount > 0)
		{
			m_nBlockCount--;
		}

		ParticleSystem[] childParticle = obj.GetComponentsInChildren<ParticleSystem>();
		for(int i = 0; i < childParticle.Length; i++)
		{
			// The removing effect always plays; any other child particle plays only when the block
			// was cleared by an item.
			if(childParticle[i].name.CompareTo("Particle (Removing)") == 0)
			{
				childParticle[i].Play();
			}
			else
			{
				if(IsItem)
				{
					childParticle[i].Play();
				}
			}
		}
		
		// Counts cleared blocks for the mission checks; OnCharAttackFxFin sets it back to zero
		// each turn.
		m_nMissionBlockCnt++;
	}
	
	/// <summary>
	/// Stage 3 tutorial handler: counts drags, shows the second hand hint when slot 2 is cleared
	/// and the third from the second drag on, and after the third drag swaps description 5 for 6.
	/// </summary>
	void OnBubbleBlockDestroyTuto3(GameObject obj)
	{
		m_nTutoDragCnt++;
		
		int blockPos = System.Int32.Parse(obj.name);
		
		m_HandObj1.SetActive(false);
		m_HandObj2.SetActive(false);
		m_HandObj3.SetActive(false);
		
		if(2 == blockPos)
		{
			m_HandObj2.SetActive(true);
		}
		
		if(2 <= m_nTutoDragCnt)
		{
			m_HandObj3.SetActive(true);
		}
		
		DestroyBubbleBlock(obj, false);
		
		ShowTutoGood();
		
		if(3 <= m_nTutoDragCnt)
		{
			NGUITools.Destroy(m_TutoDragDesc5);
			
			GameObject obj1 = GameObject.Find("Popup");
			m_TutoDragDesc6 = NGUITools.AddChild(obj1, m_TutoDragDescPref6);
		}
	}
	
	/// <summary>
	/// Tutorial handler for the first bubble: clears it and moves the tutorial text from step 3 to
	/// step 4.
	/// </summary>
	void OnBubbleBlockDestroyTuto(GameObject obj)
	{
		DestroyBubbleBlock(obj, false);
		
		NGUITools.Destroy(m_TutoDragDesc3);
		
		GameObject popupObj_Tutorial = GameObject.Find("Popup");
		m_TutoDragDesc4 = NGUITools.AddChild(popupObj_Tutorial, m_TutoDragDescPref4);
		
		ShowTutoGood();
	}
	
	void OnBubbleBlockDestroy(GameObject obj)
	{
		DestroyBubbleBlock(obj, false);
	}
	
	/// <summary>
	/// Removes a bug at once whatever hits remain, playing the full destroy animation and freeing
	/// its slot after 0.3 s.
	/// </summary>
	void AllDestroyBugBlock(GameObject obj)
	{
		int arrayPos = System.Int32.Parse(obj.name);
		
		UISprite[] sprObj = obj.GetComponentsInChildren<UISprite>();
		for(int i = 0; i < sprObj.Length; i++)
		{
			if(null != sprObj[i] && sprObj[i].name.CompareTo("Sprite (Bug-00)") == 0)
			{
				sprObj[i].enabled = false;
				break;
			}
		}
		
		Animation aniObj = obj.GetComponentInChildren<Animation>();
		aniObj.Play("Obstacle-Destroy(Bug)");
		
		BoxCollider boxObj = obj.GetComponent<BoxCollider>();
		boxObj.enabled = false;
		
		m_nBlockColCnt[arrayPos] = 0;
		
		Destroy(obj, 0.3f);
		
		m_listBlockPos.Remove(arrayPos);
		if(m_nBlockCount > 0)
		{
			m_nBlockCount--;
		}
	}
	
	/// <summary>
	/// Removes a leaf at once whatever hits remain, with no animation.
	/// </summary>
	void AllDestroyLeafBlock(GameObject obj)
	{
		int arrayPos = System.Int32.Parse(obj.name);
		
		BoxCollider boxObj = obj.GetComponent<BoxCollider>();
		boxObj.enabled = false;
		
		m_nBlockColCnt[arrayPos] = 0;
		
		Destroy(obj, 0.3f);
		
		m_listBlockPos.Remove(arrayPos);
		if(m_nBlockCount > 0)
		{
			m_nBlockCount--;
		}
	}
	
	/// <summary>
	/// First hit (counter 2) hides the bug sprite, plays the first-hit animation and leaves the
	/// block in place; the second hit (counter 1) frees the slot. A counter of 0 means it is
	/// already being destroyed, so nothing happens.
	/// </summary>
	void DestroyBugBlock(GameObject obj)
	{
		int arrayPos = System.Int32.Parse(obj.name);
		
		int colCnt = m_nBlockColCnt[arrayPos];
		
		if(2 == colCnt)
		{
			UISprite[] sprObj = obj.GetComponentsInChildren<UISprite>();
			for(int i = 0; i < sprObj.Length; i++)
			{
				if(null != sprObj[i] && sprObj[i].name.CompareTo("Sprite (Bug-00)") == 0)
				{
					sprObj[i].enabled = false;
					break;
				}
			}
			
			Animation aniObj = obj.GetComponentInChildren<Animation>();
			aniObj.Play("Obstacle-DestroyFIrst(Bug)");
			
			m_nBlockColCnt[arrayPos] = 1;
		}
		else if(1 == colCnt)
		{
			Animation aniObj = obj.GetComponentInChildren<Animation>();
			aniObj.Play("Obstacle-Destroy(Bug)");
			
			BoxCollider boxObj = obj.GetComponent<BoxCollider>();
			boxObj.enabled = false;
			
			m_nBlockColCnt[arrayPos] = 0;
			
			Destroy(obj, 0.3f);
			
			m_listBlockPos.Remove(arrayPos);
			if(m_nBlockCount > 0)
			{
				m_nBlockCount--;
			}
		}
	}
	
	void OnBugBlockDestroy(GameObject obj)
	{
		DestroyBugBlock(obj);
	}
	
	/// <summary>
	/// Leaves show no change on the first two hits; only the third hit, counter 3 to 2 to 1 to 0,
	/// frees the slot.
	/// </summary>
	void DestroyLeafBlock(GameObject obj)
	{
		int arrayPos = System.Int32.Parse(obj.name);
		
		int colCnt = m_nBlockColCnt[arrayPos];
		
		if(3 == colCnt)
		{
			m_nBlockColCnt[arrayPos] = 2;
		}
		else if(2 == colCnt)
		{
			m_nBlockColCnt[arrayPos] = 1;
		}
		else if(1 == colCnt)
		{
			BoxCollider boxObj = obj.GetComponent<BoxCollider>();
			boxObj.enabled = false;
			
			m_nBlockColCnt[arrayPos] = 0;
			
			Destroy(obj, 0.3f);
			
			m_listBlockPos.Remove(arrayPos);
			if(m_nBlockCount > 0)
			{
				m_nBlockCount--;
			}
		}
	}
	
	void OnLeafBlockDestroy(GameObject obj)
	{
		DestroyLeafBlock(obj);
	}
	
	/// <summary>
	/// Returns true if any two balls lie closer than 120 local units and share the same sprite
	/// name, meaning at least one match can be dragged.
	/// </summary>
	bool IsCheckDrag()
	{
		m_listColorBallObj.Clear();
		
		// Compares the first list entry with every later one, then drops the first and repeats;
		// for balls A, B, C it checks A-B, A-C, then B-C, and returns false once fewer than two
		// remain.
		m_listColorBallObj.AddRange(m_Ball);
		
		int arrayPos = 1;
		
		bool IsFind = true;
		while(IsFind)
		{
			float distance = Vector3.Distance(m_listColorBallObj[arrayPos].transform.localPosition, m_listColorBallObj[0].transform.localPosition);
		
			if(distance < 120)
			{
				UISprite ballSpr1 = m_listColorBallObj[0].GetComponent<UISprite>();
				UISprite ballSpr2 = m_listColorBallObj[arrayPos].GetComponent<UISprite>();
				
				if(ballSpr1.spriteName.CompareTo(ballSpr2.spriteName) == 0)
				{
					m_listColorBallObj.Clear();
					return true;
				}
			}
			
			arrayPos++;
			if(arrayPos == m_listColorBallObj.Count)
			{
				m_listColorBallObj.Remove(m_listColorBallObj[0]);
				if(m_listColorBallObj.Count < 2)
				{
					return false;
				}
				else
				{
					arrayPos = 1;
				}
			}
		}
		
		return false;
	}
	
	//원위치(오브젝트 원위치시키는 것)
	void ResetBall()
	{
		// Destroys balls still waiting to be removed or to attack, so none survive the rebuild.
		for(int i = 0; i < m_BallDestroy.Length; i++)
		{
			Destroy(m_BallDestroy[i]);
		}
		
		m_listDestroyBall.Clear();
		
		for(int i = 0; i < m_BallAttack.Length; i++)
		{
			Destroy(m_BallAttack[i]);
		}
		m_listAttackWait.Clear();
		
		DelBall();
		
		// Rebuilds every slot with a fresh ball.
		for(int i = 0; i < m_ButtonPos.Length; i++)
		{
			MakeBall(i, false, 0, false, false);
		}
		
		SetChangeColor(false, 0);
	}
	
	void Update()
	{
		// Escape only opens the pause menu while the loop is running.
		if(Input.GetKey(KeyCode.Escape))
		{
			if(m_IsUpdate)
			{
				OnPause();
			}
		}
		
		// A forces a win, B a loss and C a life-saving popup with 10 HP, as long as the stage has
		// not ended; D sets SaveFirstLife to 1. These keys are read before the m_IsEnd check so D
		// works at any time.
		if(Input.GetKeyUp(KeyCode.A))
		{
			if(!m_IsEnd)
			{
				m_fMonHp = 0.0f;
				SaveLifePopup(false);
			}
		}
		
		if(Input.GetKeyUp(KeyCode.B))
		{
			if(!m_IsEnd)
			{
				m_fCharHp = 0.0f;
				SaveLifePopup(false);
			}
		}
		
		if(Input.GetKeyUp(KeyCode.C))
		{
			if(!m_IsEnd)
			{
				m_fCharHp = 10.0f;
				SaveLifePopup(true);
			}
		}
		
		if(Input.GetKeyUp(KeyCode.D))
		{
			MyInfo.Instance.SaveFirstLife = 1;
		}
		
		if(m_IsEnd)
		{
			return;
		}
		
		SetHP();
		
		// Moves each live bug straight toward its slot by at most 0.05 world units per frame,
		// keeping its own depth.
		if((m_nBlockType == 2) || (m_nAddBlockType == 2))
		{
			for(int i = 0; i < m_nRandomBugBlock.Length; i++)
			{
				if(m_nRandomBugBlock[i] != -1)
				{
					if(null != m_BugBlock[i])
					{
						Vector3 vEnd = new Vector3(m_ButtonPos[m_nRandomBugBlock[i]].transform.position.x,
													m_ButtonPos[m_nRandomBugBlock[i]].transform.position.y,
													m_BugBlock[i].transform.position.z);
						m_BugBlock[i].transform.position = Vector3.MoveTowards(m_BugBlock[i].transform.position, vEnd, 0.05f);
					}
				}
			}
		}
		
		if((m_nBlockType == 3) || (m_nAddBlockType == 3))
		{
			for(int i = 0; i < m_nRandomLeafBlock.Length; i++)
			{
				if(m_nRandomLeafBlock[i] != -1)
				{
					if(null != m_LeafBlock[i])
					{
						Vector3 vEnd = new Vector3(m_ButtonPos[m_nRandomLeafBlock[i]].transform.position.x,
													m_ButtonPos[m_nRandomLeafBlock[i]].transform.position.y,
													m_LeafBlock[i].transform.position.z);

						m_LeafBlock[i].transform.position = Vector3.MoveTowards(m_LeafBlock[i].transform.position, vEnd, 0.05f);
					}
				}
			}
		}
		
		if(m_IsUpdate)
		{
			// Each mission flag is checked until it becomes true and then stays set.
			if(!m_IsCheckMissionA)
			{
				m_IsCheckMissionA = IsCheckMissionA();
			}
			
			if(!m_IsCheckMissionB)
			{
				m_IsCheckMissionB = IsCheckMissionB();
			}
			
			if(!m_IsCheckBuffMission)
			{
				m_IsCheckBuffMission = IsCheckBuffMission(true);
			}
			
			// In stages with no timed blocks, a board with no possible move is rebuilt.
			if(0 == m_fBlockTime)
			{
				bool IsCheck = IsCheckNothing();
				if(!IsCheck)
				{
					m_fChangeTime = 0f;
					
					ResetBall();
				}
			}

			SetAttackProgress();
					
			if(m_IsCorrect)
			{
				m_fComboTime += Time.deltaTime;
				if(m_fComboTime > m_fComboCheckTime)
				{
					m_fComboTime = 0f;
					m_nComboCount = 0;
					m_IsCorrect = false;
					
					Destroy(m_ComboEff);
				}
			}
			else
			{
				m_fComboTime = 0f;
			}
			
			if(0 != m_fBlockTime)
			{
				m_fBlockCheckTime += Time.deltaTime;
				
				// When the timer passes the interval it restarts, and m_nBlockMakeCnt blocks of
				// the main type are added; each add call does nothing once every slot is full.
				if(m_fBlockCheckTime >= m_fBlockTime)
				{
					m_fBlockCheckTime = 0f;
					
					for(int i = 0; i < m_nBlockMakeCnt; i++)
					{
						if(1 == m_nBlockType)
						{
							AddBubbleBlock();
						}
						else if(2 == m_nBlockType)
						{
							AddBugBlock();
						}
						else if(3 == m_nBlockType)
						{
							AddLeafBlock();
						}
					}
				}
			}
			
			// A second, independent spawner for an extra block type with its own interval and
			// count.
			if(0 != m_fAddBlockTime)
			{
				m_fAddBlockCheckTime += Time.deltaTime;
				
				if(m_fAddBlockCheckTime >= m_fAddBlockTime)
				{
					m_fAddBlockCheckTime = 0f;
					
					for(int i = 0; i < m_nAddBlockMakeCnt; i++)
					{
						if(1 == m_nAddBlockType)
						{
							AddBubbleBlock();
						}
						else if(2 == m_nAddBlockType)
						{
							AddBugBlock();
						}
						else if(3 == m_nAddBlockType)
						{
							AddLeafBlock();
						}
					}
				}
			}
			
			// Stages with no timed blocks also reshuffle the board after a per-stage interval; the
			// stage number is 1-based, so it is shifted down by one to index the table.
			if(0 == m_fBlockTime)
			{
				m_fChangeTime += Time.deltaTime;
				
				if(m_fChangeTime >= MyInfo.Instance.GetStageMgr().m_fChangeMaxTime[StageMain.m_nSelStage - 1])
				{
					m_fChangeTime = 0f;
					
					ResetBall();
				}
			}
			
			m_fTurnCheckTime += Time.deltaTime;

			m_fCheckTime += Time.deltaTime;
			// The turn time label updates once a second, and the progress bar every frame.
			if(m_fCheckTime >= 1.0f)
			{
				m_fCheckTime = 0f;
				
				SetTurnTime(m_fTurnMaxTime - m_fTurnCheckTime);
			}

			SetTurnProgress(m_fTurnMaxTime - m_fTurnCheckTime);

			// At turn end the loop stops and the attack starts; on stage 3 the first turn shows a
			// battle tutorial popup first, and OnTutoDescBattle starts the attack when it is
			// dismissed.
			if(m_fTurnMaxTime <= m_fTurnCheckTime)
			{
				m_fTurnCheckTime = 0;
				
				m_IsUpdate = false;
				
				if(StageMain.m_nSelStage == 3)
				{
					if(1 == m_nTurnCount)
					{
						GameObject obj = GameObject.Find("Popup");
						m_TutoDragDesc8 = NGUITools.AddChild(obj, m_TutoDragDescPref8);
						
						UIButtonMessage btnMsg = m_TutoDragDesc8.GetComponent<UIButtonMessage>();
						btnMsg.target = this.gameObject;
						btnMsg.functionName = "OnTutoDescBattle";
					}
					else
					{
						SetCharAttackFx();
					}
				}
				else
				{
					SetCharAttackFx();
				}
				
				ShowBombParticle(false);
				
				SetTurnTime(0);
				SetTurnProgress(0);
				
				m_fChangeTime = 0;
			}
		}

		if(Input.GetMouseButtonUp(0))
		{
			// A drag must select at least one ball, or two when timed blocks are on.
			int sCnt = 1;
			if(0 != m_fBlockTime)
			{
				sCnt = 2;
			}
			
			if(m_listSel.Count >= sCnt)
			{
				StartCoroutine("ReDragObj", 0.01f);
				
				// Each successful drag advances the tutorial by one step: the current text is
				// destroyed and the next one added under "Popup"; some steps hand control to a
				// button callback.
				if(m_IsDragTuto1 && !m_IsDragTuto2)
				{
					NGUITools.Destroy(m_TutoDragDesc1);
					
					GameObject obj = GameObject.Find("Popup");
					m_TutoDragDesc2 = NGUITools.AddChild(obj, m_TutoDragDescPref2);
					
					m_IsDragTuto1 = false;
					m_IsDragTuto2 = true;
					
					ShowTutoGood();
				}
				else if(m_IsDragTuto2 && !m_IsDragTuto3)
				{
					NGUITools.Destroy(m_TutoDragDesc2);
					GameObject obj = GameObject.Find("Popup");
					m_TutoDragDesc3 = NGUITools.AddChild(obj, m_TutoDragDescPref3);
					
					ShowTutoDrag2();
					
					ShowTutoGood();
				}
				else if(m_IsDragTuto3 && !m_IsDragTuto4)
				{
					NGUITools.Destroy(m_TutoDragDesc4);
					
					GameObject obj = GameObject.Find("Popup");
					m_TutoDragDesc5 = NGUITools.AddChild(obj, m_TutoDragDescPref5);
					
					ShowTutoDrag3();
					
					ShowTutoGood();
				}
				else if(m_IsDragTuto4 && !m_IsDragTuto5)
				{
					NGUITools.Destroy(m_TutoDragDesc6);
					
					ShowTutoGood();
					
					GameObject obj = GameObject.Find("Popup");
					m_TutoDragDesc7 = NGUITools.AddChild(obj, m_TutoDragDescPref7);
					
					UIButtonMessage btnMsg = m_TutoDragDesc7.GetComponent<UIButtonMessage>();
					btnMsg.target = this.gameObject;
					btnMsg.functionName = "OnTutoDragFin";
				}
				else if(m_IsDragTuto55 && m_IsDragTuto5 && !m_IsDragTuto6)
				{
					m_IsDragTuto6 = true;
					
					NGUITools.Destroy(m_TutoDragDesc12);
					
					GameObject obj = GameObject.Find("Popup");
					m_TutoDragDesc13 = NGUITools.AddChild(obj, m_TutoDragDescPref13);
				}
				else if(m_IsDragTuto6 && !m_IsDragTuto7)
				{
					m_IsDragTuto7 = true;
					
					NGUITools.Destroy(m_TutoDragDesc13);
					
					GameObject obj = GameObject.Find("Popup");
					m_TutoDragDesc14 = NGUITools.AddChild(obj, m_TutoDragDescPref14);
				}
				else if(m_IsDragTuto7 && !m_IsDragTuto8)
				{
					m_IsDragTuto8 = true;
					
					NGUITools.Destroy(m_TutoDragDesc14);

					GameObject obj = GameObject.Find("Popup");
					m_TutoDragDesc15 = NGUITools.AddChild(obj, m_TutoDragDescPref15);
					
					UIButtonMessage btnMsg = m_TutoDragDesc15.GetComponent<UIButtonMessage>();
					btnMsg.target = this.gameObject;
					btnMsg.functionName = "OnTutoDragSecondFin";
				}
			}
			else
			{
				// A too-short drag is cancelled: the eight direction sprites of every selected
				// ball are hidden and all selection lists are cleared.
				for(int i = 0; i < m_ButtonPos.Length; i++)
				{
					if(m_listSel.Contains(i))
					{
						if(null != m_Ball[i])
						{
							for(int j = 0; j < 8; j++)
							{
								ShowDirectSpr(m_Ball[i], false, j);
							}
						}
					}
				}
				m_listSel.Clear();
				m_listSelName.Clear();
				m_listCheckSel.Clear();
			}
		}
	}
	
	void OnTutoDragSecondFin()
	{
		NGUITools.Destroy(m_TutoDragDesc15);
		
		m_IsUpdate = true;
	}
	
	void OnTutoDescBattle()
	{
		NGUITools.Destroy(m_TutoDragDesc8);
		
		SetCharAttackFx();
	}
	
	/// <summary>
	/// Ends the first tutorial drag steps and restarts normal play from turn 1.
	/// </summary>
	void OnTutoDragFin()
	{
		m_IsDragTuto5 = true;
		
		NGUITools.Destroy(m_TutoDragDesc7);
		m_IsUpdate = true;
		
		m_IsEnd = false;
		
		m_nTurnCount = 1;
	}
	
	/// <summary>
	/// Selects every ball whose sprite name, before the first '-', equals the current colour, then
	/// presses them through RePressObj; -1 means no colour is set.
	/// </summary>
	void OnTrap(GameObject obj)
	{
		if(-1 == m_nColor)
		{
			return;
		}
		
		string color = m_strColor[m_nColor];
		for(int i = 0; i < m_ButtonPos.Length; i++)
		{
			UISprite sprObj = m_Ball[i].GetComponent<UISprite>();
			
			string[] stringResult = sprObj.spriteName.Split('-');
			
			if(stringResult[0].CompareTo(color) == 0)
			{
				m_listPressSel.Add(i);
			}
		}
		
		StartCoroutine("RePressObj", 0.001f);
		
		if(null != obj)
		{
			// The trap's slot index is the part of its name after the first '-'; that ball is
			// replaced by a new one.
			string[] stringResult = obj.name.Split('-');
			int index = System.Int32.Parse(stringResult[1]);
			
			NGUITools.Destroy(m_Ball[index]);
			
			m_Ball[index] = null;
			
			MakeBall(index, true, 0, false, false);
			
			SuccessSound();
		}
	}
	
	/// <summary>
	/// Runs after the character attack effect ends: clears attack, combo, buff and per-colour
	/// mission counters for the new turn, then lets the monster attack only if it still has HP.
	/// </summary>
	void OnCharAttackFxFin()
	{
		SetCharAttackWaitFx(false);
		SetStaffAttackWaitFx(false);
		
		m_IsEnergy = false;
		m_IsCharEnergy = false;
		
		NGUITools.Destroy(m_CharAttackFx);
		
		m_nAttackScore = 0;
		m_nAttackPoint = 0;
		m_nAttackStar = 0;
		m_fComboTime = 0f;
		m_nComboCount = 0;
		m_IsCorrect = false;

		Destroy(m_ComboEff);
		
		if(m_IsCheckBuffMission)
		{
			m_IsCheckBuffMission = false;
			
			Destroy(m_BuffMissionClear);
		}
		
		m_IsTrapSuccess = false;
		
		m_nMissionBallCnt = 0;
		
		m_nMissionBlueCnt = 0;
		m_nMissionGreenCnt = 0;
		m_nMissionRedCnt = 0;
		m_nMissionPurpleCnt = 0;
		m_nMissionYellowCnt = 0;
		
		m_nMissionBlockCnt = 0;
		
		if(m_fMonHp > 0)
		{
			SetMonAttackFx();
		}
	}
	
	/// <summary>
	/// Static so other scripts can refresh the turn label; it reads the static m_nTurnCount.
	/// </summary>
	public static void SetNowTurn()
	{
		GameObject nowTurnLabel = GameObject.Find("Label (Turns)");
		UILabel labelScript = nowTurnLabel.GetComponent<UILabel>();
		labelScript.text = m_nTurnCount.ToString();
	}
}
