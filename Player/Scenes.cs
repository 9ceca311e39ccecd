// The game's scenes as the Player builds them: the objects, components and inspector values that the scripts
// look up, blank placeholders for art, and plain placeholder values in the data tables for all 60 stages.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
	/// <summary>
	/// Every per-stage table has this length, and index i holds stage i + 1.
	/// </summary>
	public const int Stages = 60;
	/// <summary>
	/// Also used as every stage's button count in m_ButtonPosCnt and as the child count of each
	/// stage location.
	/// </summary>
	public const int Balls = 18;     // 6 columns, 3 rows
	/// <summary>
	/// The order fixes each colour's index in m_ButtonPref and m_Color, so index 2 is the Red ball
	/// and the Red condition.
	/// </summary>
	public static readonly string[] Colors = { "Blue", "Green", "Red", "Purple", "Yellow" };

	/// <summary>
	/// Prints the header even for a name with no case, which then builds nothing.
	/// </summary>
	public static void Build(string name)
	{
		Console.WriteLine("== scene " + name);
		switch (name)
		{
			case "PlayMovie": Obj("PlayMovie").AddComponent<PlayMovie>(); break;
			case "CI": BuildCI(); break;
			case "Map": BuildMap(); break;
			case "Stage-Basic": BuildStage(); break;
			case "Intro": BuildIntro(); break;
			case "WebServer": BuildWebServer(); break;
		}
	}

	// ---------- helpers ----------
	static GameObject Obj(string name, GameObject parent = null)
	{
		// MakingAssets is true only while the object is constructed, and only when the parent is
		// an asset. A child of a prefab is therefore made as an asset, while scene parents or no
		// parent give a scene object. Resetting it at once keeps later objects unaffected.
		Engine.MakingAssets = parent != null && Engine.IsAsset(parent);
		GameObject go = new GameObject(name);
		Engine.MakingAssets = false;
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static UILabel Label(string name, GameObject parent, string text)
	{
		UILabel label = Obj(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static GameObject Button(string name, GameObject parent, string functionName = null)
	{
		GameObject go = Obj(name, parent);
		// Without functionName no UIButtonMessage is added, so Player's click reports such an
		// object as not responding.
		if (functionName != null) go.AddComponent<UIButtonMessage>().functionName = functionName;
		return go;
	}

	// a prefab: not in the scene; its children and components are copied when it is instantiated
	static GameObject Prefab(string name, params string[] children)
	{
		// Children are made through Obj with the prefab as parent, so they become assets along
		// with it.
		GameObject go = Engine.Prefab(name);
		foreach (string child in children) Obj(child, go);
		return go;
	}

	static GameObject[] Prefabs(string name, int count)
	{
		GameObject[] list = new GameObject[count];
		// Names are numbered from 1: Prefabs("Star", 3) gives Star-1, Star-2 and Star-3.
		for (int i = 0; i < count; i++) list[i] = Prefab(name + "-" + (i + 1));
		return list;
	}

	static void Camera() { Obj("Camera").AddComponent<Camera>(); }

	/// <summary>
	/// The object takes the component's type name: Manager&lt;StageMgr&gt;() makes "StageMgr"
	/// holding a StageMgr.
	/// </summary>
	static T Manager<T>() where T : Component, new() { return Obj(typeof(T).Name).AddComponent<T>(); }

	/// <summary>
	/// value receives the 1-based stage number. Table(s =&gt; 30 + 10 * s) holds 40 at index 0
	/// (stage 1) and 630 at index 59 (stage 60).
	/// </summary>
	static int[] Table(Func<int, int> value)
	{
		int[] table = new int[Stages];
		for (int i = 0; i < Stages; i++) table[i] = value(i + 1);
		return table;
	}

	// the resources that scripts look into: each theme's turn screen holds the attack shots and their path
	public static void AddResources()
	{
		// Five themes, registered under keys "UpdatesRes/Turn Screen-theme1" to "UpdatesRes/Turn
		// Screen-theme5".
		for (int i = 1; i <= 5; i++)
		{
			GameObject screen = Prefab("Turn Screen-theme" + i, "Start Position", "Target Position");
			// The CharShoot tween keeps the tweener's default duration of 1 second.
			Obj("Particle (CharShoot)", screen).AddComponent<TweenTransform>();
			Obj("Particle (MonShoot)", screen).AddComponent<TweenTransform>().duration = 2.5f;   // the monster shoots after the character
			Engine.AddResource("UpdatesRes/Turn Screen-theme" + i, screen);
		}
	}

	// ---------- scenes ----------
	static void BuildCI()
	{
		Camera();
		Obj("Logo").AddComponent<Logo>();
		// Logo and Camera are made on every load of CI. LoadBundle is skipped while one already
		// exists, so a repeat load does not add a second one.
		if (Object.FindObjectOfType(typeof(LoadBundle)) != null) return;
		LoadBundle bundle = Obj("LoadBundle").AddComponent<LoadBundle>();
		// Only the array lengths are set here, and every entry is null.
		bundle.m_MonTypePref = new GameObject[15];
		bundle.m_MonFacePref = new GameObject[15];
		bundle.m_BGPref = new GameObject[5];
		bundle.m_AttackBGPref = new GameObject[5];
	}

	static void BuildIntro()
	{
		Camera();
		GameObject root = Obj("UI Root (2D)");
		Obj("Intro").AddComponent<Intro>();
		GameObject start = Button("Btn (Start)", root, "OnMain");
		// Find returns the Intro object made just above, so OnMain goes to it and not to the
		// button itself.
		start.GetComponent<UIButtonMessage>().target = GameObject.Find("Intro");
	}

	static void BuildWebServer()
	{
		WebServer server = Obj("WebServer").AddComponent<WebServer>();
		// Both arrays hold ten null entries.
		server.strShowText = new string[10];
		server.strCheck = new string[10];
	}

	/// <summary>
	/// Builds the objects that Map and Stage-Basic share. NativeHelper is added only when none
	/// exists yet.
	/// </summary>
	static void Common()
	{
		Camera();
		Obj("UI Root (2D)");
		Obj("Popup");
		Obj("BGM").AddComponent<AudioSource>();
		Obj("CMBillingObj").AddComponent<CMBilling>();
		if (Object.FindObjectOfType(typeof(NativeHelper)) == null) Obj("NativeHelper").AddComponent<NativeHelper>();
		// PopupMgr is created first, then Popups fills its prefab fields.
		Popups(Manager<PopupMgr>());
	}

	static void BuildMap()
	{
		Common();
		// With a null parent these labels are scene roots.
		Label("Label (Jewel)", null, "0");
		Label("Label (Heart)", null, "0");
		for (int i = 1; i <= 6; i++) Label("Label (Item-" + i + ")", null, "0");
		// StageMain is added after the jewel, heart and item labels exist.
		Obj("StageMain").AddComponent<StageMain>();
	}

	static void Popups(PopupMgr mgr)
	{
		// Each field gets its own prefab, even where names repeat, as with the two BuyMagicStone
		// popups.
		mgr.m_SuccessPopupPref = Prefab("Popup (Success)", "Btn (OK)");
		mgr.m_FailPopupPref = Prefab("Popup (Fail)", "Btn (OK)");
		mgr.m_ShareSuccessPopupPref = Prefab("Popup (ShareSuccess)", "Btn (OK)");
		mgr.m_IosWaitPref = Prefab("Popup (Wait)");
		mgr.m_BuyMagicStonePopupPref = Prefab("Popup (BuyMagicStone)", "Btn (CloseBuyMagicStone)", "Btn (BuyMagicStone)-2");
		mgr.m_BuyMagicStonePopupIosPref = Prefab("Popup (BuyMagicStone)", "Btn (CloseBuyMagicStone)", "Btn (BuyMagicStone)-2");
		mgr.m_ReviewPref = Prefab("Popup (Review)", "Btn (CloseRating)", "Btn (Rating)");
		mgr.m_centLifePopupPref = LifePopup("Popup (FirstLife)");
		mgr.m_SharePopupPref = Prefab("Popup (Share)", "Button (rewords)", "Btn (CloseWNotice)");
		mgr.m_NoSharePopupPref = Prefab("Popup (NoShare)", "Button (rewords)", "Btn (CloseWNotice)");
		mgr.m_strRetry = "Retry";
		mgr.m_strNext = "Next";
	}

	static GameObject LifePopup(string name)
	{
		// Each call makes a separate prefab; it is called three times.
		GameObject popup = Prefab(name, "Btn (CloseLife)", "Btn (Life)", "Fail (Hp)", "Fail (Mission)", "Fail (Turn)");
		Obj("Btn (LifeItem)", popup).AddComponent<UIImageButton>();
		Label("Label(Buy)", popup, "0");
		return popup;
	}

	// ---------- the stage ----------
	static void BuildStage()
	{
		// The GameTypeNormalNBlock object is made here, but its component is added only after all
		// the scene objects below exist.
		Common();
		Tables();

		GameObject game = Obj("GameTypeNormalNBlock");
		Obj("Animation (Mon)").AddComponent<Animation>();
		Obj("Animation (Char)").AddComponent<Animation>();
		Obj("ColorCondition").AddComponent<Animation>();
		Obj("Balls");
		GameObject main = Obj("Main-1");
		Label("Label (MissionNow)", main, "0");
		Obj("Main-2");
		GameObject buff = Obj("Buff-1");
		Label("Label (MissionNow)", buff, "0");
		Label("Label (MaxTurns)", null, "0");
		Label("Label (Turns)", null, "1");
		for (int i = 1; i <= 6; i++)
		{
			// For i = 1 to 6, Bug-i sits at x -100 and Leaf-i at x 500, with y going 0, -40 and on
			// down to -200.
			Label("Label (Item-" + i + ")", Obj("Item-" + i), "0");
			Obj("Location (Item-" + i + ")");
			Obj("Bug-" + i).transform.localPosition = new Vector3(-100f, 40f - 40f * i);
			Obj("Leaf-" + i).transform.localPosition = new Vector3(500f, 40f - 40f * i);
		}
		for (int i = 1; i <= 5; i++) Obj("AttackPlus-" + i);
		foreach (string name in new[] { "Check Location (Main)", "Check Location (Buff)", "Turn Screen Location", "Location (Beam)", "Location (Ice)",
			"Location (Thunder)", "Fx-Attack (Char)", "Fx-Attack (Mob)", "BallLight", "AttackFxEndPos" })
			Obj(name);

		// One location per stage, each made inactive after its 18 children are added.
		GameObject[] locations = new GameObject[Stages];
		for (int s = 0; s < Stages; s++)
		{
			locations[s] = Obj("Location (Stage-" + (s + 1) + ")");
			for (int i = 0; i < Balls; i++)
				Obj(string.Format("Child-{0:D2}", i + 1), locations[s]).transform.localPosition = new Vector3(80f * (i % 6), -80f * (i / 6));
			locations[s].SetActive(false);
		}

		GameTypeNormalNBlock g = game.AddComponent<GameTypeNormalNBlock>();
		g.m_ButtonLocation = locations;
		// Every stage gets Balls (18) button positions.
		g.m_ButtonPosCnt = Table(s => Balls);
		g.m_CharHpObj = Obj("Progress Bar (CharHp)");
		g.m_CharHpObj.AddComponent<UISlider>();
		g.m_MonHpObj = Obj("Progress Bar (MonHp)");
		g.m_MonHpObj.AddComponent<UISlider>();
		g.m_TimeLabelObj = Obj("Label (Time)");
		g.m_TimeLabelObj.AddComponent<UILabel>();
		g.m_TimeProgressObj = Obj("Progress Bar (Time)");
		g.m_TimeProgressObj.AddComponent<UISlider>();
		g.m_AttackProgressObj = Obj("Progress Bar (Attack)");
		g.m_AttackProgressObj.AddComponent<UISlider>();
		g.m_StaffAttackWaitFx = Obj("Fx (Staff)");
		g.m_CharAtkBuffFx = Obj("Fx (AtkBuff)");
		g.m_CharHpBuffFx = Obj("Fx (HpBuff)");
		// The three effects start inactive.
		g.m_StaffAttackWaitFx.SetActive(false);
		g.m_CharAtkBuffFx.SetActive(false);
		g.m_CharHpBuffFx.SetActive(false);
		g.m_SuccessBtnSound = Obj("Sound (Success)").AddComponent<AudioSource>();
		StagePrefabs(g);
	}

	static void Tables()
	{
		StageMgr stage = Manager<StageMgr>();
		// The list of main missions leaves out 7.
		int[] mainMissions = { 1, 2, 3, 4, 5, 6, 8 };
		stage.m_nTurnCnt = Table(s => 5);
		stage.m_fChangeMaxTime = new float[Stages];
		stage.m_nBuffOpt = new float[Stages];
		for (int i = 0; i < Stages; i++) { stage.m_fChangeMaxTime[i] = 6f; stage.m_nBuffOpt[i] = 0.2f; }
		// blocks (7) only where bubbles come: stages 3 and 6
		stage.m_nMissionLocation1 = Table(s => (s == 3 || s == 6) ? 7 : mainMissions[(s - 1) % mainMissions.Length]);
		stage.m_nMissionCnt1 = Table(s => 3);
		// Gives 1 for stages 2, 10, 18 and so on, and 0 for every other stage.
		stage.m_nMissionLocation2 = Table(s => s % 8 == 2 ? 1 : 0);
		stage.m_nMissionCnt2 = Table(s => 4);
		// Stage 1 takes index 3, which is 4; stage 5 takes index 0, which is 1.
		stage.m_nBuffMission = Table(s => (s == 3 || s == 6) ? 1 : mainMissions[(s + 2) % mainMissions.Length]);
		stage.m_nBuffMissionCnt = Table(s => 2);
		// Alternates 1 for odd stages and 0 for even ones.
		stage.m_nBuffType = Table(s => s % 2);
		stage.m_nMaxAttackPoint = Table(s => 4);
		// 10 for stages 1 and 2, and -1 for every other stage.
		stage.m_nBallPer = Table(s => (s == 1 || s == 2) ? 10 : -1);
		// (s - 1) / 4 gives four stages per entry over the 15 entries: stages 1 to 4 get 0, 5 to 8
		// get 1, and 57 to 60 get 42.
		stage.m_nMonImgType = Table(s => new[] { 0, 1, 2, 10, 11, 12, 20, 21, 22, 30, 31, 32, 40, 41, 42 }[(s - 1) / 4]);

		MonsterMgr mon = Manager<MonsterMgr>();
		// Stage 1 has hp 40, attack 6 and level 1; stage 60 has hp 630, attack 65 and level 6 (1 +
		// 60 / 12).
		mon.m_nMonHp = Table(s => 30 + 10 * s);
		mon.m_nMonAttack = Table(s => 5 + s);
		mon.m_nMonLv = Table(s => 1 + s / 12);
		// Grade (s % 3) and type ((s / 3) % 3) always fall in 0 to 2, and class in 0 to 1,
		// matching the lengths of the three value arrays below.
		mon.m_nMonGrade = Table(s => s % 3);
		mon.m_nMonType = Table(s => (s / 3) % 3);
		mon.m_nMonClass = Table(s => s % 2);
		mon.m_nMonGradeValue = new[] { 10, 20, 30 };
		mon.m_nMonTypeValue = new[] { 2, 4, 6 };
		mon.m_nMonClassValue = new[] { 1, 2 };

		LvMgr lv = Manager<LvMgr>();
		lv.m_nLvGrade1To30 = 10;
		lv.m_nLvGrade31To60 = 20;
		lv.m_nLvGrade61To90 = 30;
		lv.m_nLvGrade91To100 = 40;
		lv.m_nMaxExp1To30 = new int[30];
		lv.m_nMaxExp31To60 = new int[30];
		lv.m_nMaxExp61To90 = new int[30];
		lv.m_nMaxExp91To100 = new int[10];
		// Level 1 needs 50 and level 30 needs 775 (50 + 25 * 29).
		for (int i = 0; i < 30; i++) lv.m_nMaxExp1To30[i] = 50 + 25 * i;
		lv.m_nCharAtkOpt1 = 5;
		lv.m_nCharAtkOpt2 = 2;
		lv.m_nCharAtkOpt3 = 3;
		lv.m_fCharHpOpt1 = 10f;
		lv.m_nCharHpOpt2 = 2;
		lv.m_nCharHpOpt3 = 3;
		lv.m_nCharExpOpt1 = 2;
		lv.m_nCharExpOpt2 = 2;
		lv.m_nCharExpOpt3 = 1;
		lv.m_nCharExpOpt4 = 1;
		lv.m_fAttackOpt1 = 0.1f;
		lv.m_fAttackOpt2 = 0.2f;
		lv.m_fAttackOpt3 = 0.3f;
		lv.m_fAttackOpt4 = 0.4f;
		lv.m_fAttackOpt5 = 0.5f;
		lv.m_nMaxStar3 = 2;
		lv.m_nMaxStar2 = 1;

		ItemMgr item = Manager<ItemMgr>();
		// The six item arrays share one order, so index 5 is Clear in name, description and both
		// prices. It matches the six item labels and the six popup and effect prefabs.
		item.m_strItemName = new[] { "Heal", "Turn", "Hit", "Shield", "Time", "Clear" };
		item.m_strItemDesc = new[] { "Heals 60% hp", "One more turn", "A direct hit", "Blocks the next attack", "Resets the timers", "Clears all obstacles" };
		item.m_strItemPrice = new[] { "6", "4", "6", "4", "4", "0.01" };
		item.m_nItemPriceIos = new[] { 6, 4, 6, 4, 4, 1 };
		item.m_ItemPopupPref = Prefabs("Item (Popup)", 6);
		item.m_ItemFxPref = Prefabs("Fx (Item)", 6);

		MissionMgr mission = Manager<MissionMgr>();
		// Eight entries each; every mission and mark prefab holds a "Label (Mission)" child with
		// empty text.
		mission.m_MissionObjPref = new GameObject[8];
		mission.m_MissionMarkPref = new GameObject[8];
		for (int i = 0; i < 8; i++)
		{
			Label("Label (Mission)", mission.m_MissionObjPref[i] = Prefab("Mission-" + (i + 1)), "");
			Label("Label (Mission)", mission.m_MissionMarkPref[i] = Prefab("MissionMark-" + (i + 1)), "");
		}

		TypeMgr type = Manager<TypeMgr>();
		type.m_GameTypeMarkObj = new GameObject[0];
	}

	static GameObject Ball(string color, string sprite)
	{
		// Makes the prefab "Button-Blue" with sprite "Blue-00" for Blue. It also gets eight
		// disabled sprite children, direct0 to direct7.
		GameObject ball = Prefab("Button-" + color);
		ball.AddComponent<UISprite>().spriteName = sprite;
		ball.AddComponent<Animation>();
		for (int d = 0; d < 8; d++) Obj("direct" + d, ball).AddComponent<UISprite>().enabled = false;
		return ball;
	}

	static void StagePrefabs(GameTypeNormalNBlock g)
	{
		GameObject[] balls = new GameObject[Colors.Length];
		GameObject[] colors = new GameObject[Colors.Length];
		for (int i = 0; i < Colors.Length; i++)
		{
			balls[i] = Ball(Colors[i], Colors[i] + "-00");
			Label("Label (Color)", colors[i] = Prefab("Condition-" + Colors[i]), Colors[i]);
		}
		g.m_ButtonPref = balls;
		g.m_Color = colors;
		g.m_AttackWaitFx = new GameObject[0];
		// Public fields named m_ButtonPref (12 characters), m_AttackWaitFx (14) or m_Color (7)
		// followed by exactly three more characters share the same arrays as the base fields.
		foreach (System.Reflection.FieldInfo f in typeof(GameTypeNormalNBlock).GetFields())
		{
			if (f.Name.StartsWith("m_ButtonPref") && f.Name.Length == 15) f.SetValue(g, balls);
			else if (f.Name.StartsWith("m_AttackWaitFx") && f.Name.Length == 17) f.SetValue(g, new GameObject[0]);
			else if (f.Name.StartsWith("m_Color") && f.Name.Length == 10) f.SetValue(g, colors);
		}
		// drag stages: 3 bubbles (the tutorial), 6 bubbles and bugs, 9 leaves
		g.m_fBlockTime113 = 8f; g.m_nBlockCnt113 = 1; g.m_nBlockType113 = 1;
		// These numbered variants take their own timers, counts and block types.
		g.m_fBlockTime123 = 5f; g.m_nBlockCnt123 = 2; g.m_nBlockType123 = 1;
		g.m_fAddBlockTime123 = 7f; g.m_nAddBlockCnt123 = 1; g.m_nAddBlockType123 = 2;
		g.m_fBlockTime133 = 6f; g.m_nBlockCnt133 = 1; g.m_nBlockType133 = 3;
		// Twelve more variants each get time 6, count 1 and type 1, set by field name through
		// reflection.
		foreach (string n in new[] { "211", "222", "233", "311", "322", "333", "421", "432", "443", "513", "531", "542" })
		{
			typeof(GameTypeNormalNBlock).GetField("m_fBlockTime" + n).SetValue(g, 6f);
			typeof(GameTypeNormalNBlock).GetField("m_nBlockCnt" + n).SetValue(g, 1);
			typeof(GameTypeNormalNBlock).GetField("m_nBlockType" + n).SetValue(g, 1);
		}

		g.m_SpicalBallPref = new[] { Ball("Staff5", "Staff-05"), Ball("Staff6", "Staff-06"), Ball("Staff7", "Staff-07") };
		g.m_TrapBallPref = Ball("Trap", "Trap-00");
		Obj("Particle", g.m_TrapBallPref).AddComponent<ParticleSystem>();

		// All three block kinds carry a BoxCollider; Player's show reads its enabled flag to list
		// live obstacles.
		g.m_BubbleBlockPref = Prefab("Block (Bubble)");
		g.m_BubbleBlockPref.AddComponent<BoxCollider>();
		Obj("Sprite (Bubble)", g.m_BubbleBlockPref).AddComponent<UISprite>();
		Obj("Particle (Removing)", g.m_BubbleBlockPref).AddComponent<ParticleSystem>();
		g.m_BugBlockPref = Prefab("Block (Bug)");
		g.m_BugBlockPref.AddComponent<BoxCollider>();
		g.m_BugBlockPref.AddComponent<Animation>();
		Obj("Sprite (Bug-00)", g.m_BugBlockPref).AddComponent<UISprite>();
		g.m_LeafBlockPref = Prefab("Block (Leaf)");
		g.m_LeafBlockPref.AddComponent<BoxCollider>();

		g.m_MissionPopupPref = Prefab("Popup (Mission)");
		// No function name is given, so this start button has no UIButtonMessage.
		Button("Btn (Start)", g.m_MissionPopupPref);
		g.m_PausePopupPref = Prefab("Popup (Pause)", "Btn (Resume)");
		g.m_BuyItemPref = BuyItemPopup();
		// Every popup field gets a separate prefab, even where the two versions look alike.
		g.m_BuyItemIosPref = BuyItemPopup();
		g.m_SaveLifePref = LifePopup("Popup (Life)");
		g.m_SaveLifeIosPref = LifePopup("Popup (Life)");
		g.m_ResultPopupPref = ResultPopup();
		g.m_ResultPopupPrefIos = ResultPopup();
		g.m_ClearStarPref = Prefabs("Star", 3);
		g.m_LvUpPref = Prefab("Fx (LvUp)");

		g.m_AttackScorePref = Prefab("Label (AttackScore)");
		g.m_AttackScorePref.AddComponent<UILabel>();
		g.m_CharAttackAddFxPref = Prefabs("Fx (CharAttackAdd)", 3);
		foreach (GameObject fx in g.m_CharAttackAddFxPref) fx.AddComponent<TweenScale>();
		g.m_CharAttackFxPref = Prefab("Fx (CharAttack)");
		g.m_MonAttackFxPref = Prefab("Fx (MonAttack)");
		g.m_AttackPlusPref = Prefab("Fx (AttackPlus)");
		g.m_AttackPlusPref.AddComponent<Animation>();
		Obj("Particle", g.m_AttackPlusPref).AddComponent<ParticleSystem>();
		g.m_AttackPlusBallPref = Prefab("Fx (AttackPlusBall)");
		g.m_AttackPlusCirclePref = Prefab("Fx (AttackPlusCircle)");
		g.m_MissionClearPref = Prefab("Fx (MissionClear)");
		g.m_ComboEffPref = Prefab("Fx (Combo)");
		Label("Label (Combo)", g.m_ComboEffPref, "0");
		g.m_GoodObjPref = new[] { Prefab("Fx (Good)"), Prefab("Fx (Great)"), Prefab("Fx (Excellent)") };
		g.m_BallDestroyPref = Prefab("Fx (BallDestroy)");
		g.m_ButtonFailPref = Prefab("Fx (ButtonFail)");
		g.m_MonHPUpFxPref = Prefab("Fx (MonHpUp)");
		g.m_TutoGoodPref = Prefab("Tuto (Good)");
		g.m_TutoBadPref = Prefab("Tuto (Bad)");
		g.m_TutoItemUsePref = Prefab("Tuto (ItemUse)");
		g.m_TutoNormalDescPref = Prefab("Tuto (Normal-1)", "Hand-A1", "Hand-A2", "Hand-A3");
		g.m_TutoNormalDesc2Pref = Prefab("Tuto (Normal-2)", "Hand-B1", "Hand-B2", "Hand-B3");
		g.m_TutoNormalDesc3Pref = Prefab("Tuto (Normal-3)", "Hand-C1", "Hand-C2", "Hand-C3");
		// The list skips 10, and only Drag-5 gets the three hands.
		foreach (int i in new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 11, 12, 13, 14, 15 })
		{
			GameObject desc = i == 5 ? Prefab("Tuto (Drag-5)", "Hand-A1", "Hand-A2", "Hand-A3") : Prefab("Tuto (Drag-" + i + ")");
			// These four prefabs get a UIButtonMessage with no functionName set.
			if (i == 7 || i == 8 || i == 11 || i == 15) desc.AddComponent<UIButtonMessage>();
			// Each one fills the field "m_TutoDragDescPref" + i by reflection.
			typeof(GameTypeNormalNBlock).GetField("m_TutoDragDescPref" + i).SetValue(g, desc);
		}
		g.m_TutoPopupPref = new GameObject[0];
		g.m_NoneItemFx = new GameObject[0];
	}

	static GameObject BuyItemPopup()
	{
		GameObject popup = Prefab("Popup (BuyItem)", "Btn (CloseBuyItem)", "Btn (BuyItem)", "Item Location");
		Label("Label (ItemDesc-Name)", popup, "");
		Label("Label (ItemDesc)", popup, "");
		Label("Label (Count)", popup, "");
		return popup;
	}

	/// <summary>
	/// Made twice, once for each result popup field.
	/// </summary>
	static GameObject ResultPopup()
	{
		GameObject popup = Prefab("Popup (Result)", "Mission Location", "MonsterCard",
			"Location-1", "Location-2", "Location-3", "Button (Menu)", "Button (Share)", "Card", "Center");
		// The three outcome children each carry a "Label (Result)" with its outcome as text.
		Label("Label (Result)", Obj("Result-Win", popup), "Win");
		Label("Label (Result)", Obj("Result-Lose", popup), "Lose");
		Label("Label (Result)", Obj("Result-Lose (Mission)", popup), "Lose (Mission)");
		Obj("Level", popup).AddComponent<TweenScale>();
		Button("MagicStone (Chest)", popup, "OnMagicStoneNum");
		Obj("Item Show (Animation)", popup).AddComponent<Animation>();
		Label("Label", Obj("Button (Retry)", popup), "");
		Obj("Progress Bar (ResultExp)", popup).AddComponent<UISlider>();
		// All eleven result labels start with the text "0".
		foreach (string name in new[] { "Label (MagicStoneNum)", "Label (LV)", "Label (Exp Max)", "Label (Exp Current)", "Label (Exp Slash)",
			"Label (ResultLv-Max)", "Label (ExpGet)", "Label (Atk)-Before", "Label (Atk)-After", "Label (Hp)-Before", "Label (Hp)-After" })
			Label(name, popup, "0");
		return popup;
	}
}
