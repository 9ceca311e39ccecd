/*
 * Plays stage 1, and stage 6 for bubbles, on the Stage-Basic scene to check the board. It covers
 * setup after the mission popup, taking balls of the condition colour, the board's reset, trap
 * balls, the turn's attacks and end, the mission types and the combo timer. Tests change
 * StageMgr's tables at run time to force chances and targets, and set the HP fields directly so
 * that changes are measurable.
 */
using UnityEngine;
using Xunit;

// a stage played through the Player's Stage-Basic scene
public class StageTests
{
	[Fact]
	public void StageStartSetsUpTheBoardAfterTheMissionPopup()
	{
		Play.Start();
		// Before Start is clicked the stage data is loaded but no ball exists: 5 turns, a mission
		// target of 3, 40 monster HP and 108 max HP.
		Play.Do("stage 1");
		Assert.Equal("5", Play.Label("Label (MaxTurns)"));
		Assert.Null(Board.Ball(0));
		Assert.Equal("/3", GameObject.Find("Main-1").GetComponentsInChildren<UILabel>()[1].text);
		Assert.Equal(40f, GameTypeNormalNBlock.m_fMonHp);
		Assert.Equal(108f, GameTypeNormalNBlock.m_fCharMaxHp);

		Play.Do("click Btn (Start)");
		for (int i = 0; i < Scenes.Balls; i++) Assert.NotNull(Board.Ball(i));
		Assert.True(GameTypeNormalNBlock.m_IsUpdate);
		Assert.Null(GameObject.Find("Btn (Start)"));
		Assert.Contains(Board.Condition(), Scenes.Colors);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RightColourIsTakenAndWrongColourHealsTheMonster()
	{
		Board.Open(1);
		string color = Board.Condition();
		Board.Paint(0, color);
		Board.Paint(1, color);
		Board.Paint(2, color == "Red" ? "Blue" : "Red");
		// Two balls of the condition colour raise the mission and the combo to 2, and the balls
		// stay on the board.
		Play.Do("click Ball-0", "click Ball-1");
		Assert.Equal("2", Board.Now("Main-1"));
		Assert.Equal("2", Play.Label("Label (Combo)"));
		Assert.NotNull(Board.Ball(0));

		GameTypeNormalNBlock.m_fMonHp = 20f;
		// A wrong colour heals the monster by 2, 20 to 22, ends the combo and leaves the mission
		// count alone.
		Play.Do("click Ball-2");
		Assert.Equal(22f, GameTypeNormalNBlock.m_fMonHp);
		Assert.Null(GameObject.Find("Label (Combo)"));
		Assert.Equal("2", Board.Now("Main-1"));
	}

	[Fact]
	public void BoardResetsWhenItsTimeRunsOutOrNoBallOfTheColourIsLeft()
	{
		Board.Open(1);
		GameObject first = Board.Ball(0);
		// The board keeps its balls at 5.5 s and is rebuilt by 6.5 s; repainting every ball of the
		// condition colour also rebuilds it within 0.1 s, with that colour present again.
		Play.Do("wait 5.5");
		Assert.True(first == Board.Ball(0));
		Play.Do("wait 1");
		Assert.True(first == null);

		first = Board.Ball(0);
		string color = Board.Condition();
		for (int i = 0; i < Scenes.Balls; i++) if (Board.Color(i) == color) Board.Paint(i, color == "Red" ? "Blue" : "Red");
		Play.Do("wait 0.1");
		Assert.True(first == null);
		Assert.True(Board.Count(Board.Condition()) > 0);
	}

	[Fact]
	public void TrapBallTakesEveryBallOfTheCondition()
	{
		Board.Open(1);
		// A ball chance of 100 turns the taken ball into a trap; resetting the chance to -1 stops
		// further traps.
		MyInfo.Instance.GetStageMgr().m_nBallPer[0] = 100;
		string color = Board.Condition();
		Board.Paint(0, color);
		Play.Do("click Ball-0");
		Assert.Equal("Trap", Board.Color(0));
		MyInfo.Instance.GetStageMgr().m_nBallPer[0] = -1;

		// Raising the target to 50 keeps the stage from ending; taking the trap then takes every
		// other ball of its colour within 0.5 s and counts them together with the trap, after
		// which ball 0 is no longer a trap.
		MyInfo.Instance.GetStageMgr().m_nMissionCnt1[0] = 50;
		System.Collections.Generic.List<GameObject> same = new System.Collections.Generic.List<GameObject>();
		for (int i = 1; i < Scenes.Balls; i++) if (Board.Color(i) == color) same.Add(Board.Ball(i));
		Play.Do("click Ball-0", "wait 0.5");
		Assert.All(same, b => Assert.True(b == null));
		Assert.Equal((1 + same.Count).ToString(), Board.Now("Main-1"));
		Assert.NotEqual("Trap", Board.Color(0));
	}

	[Fact]
	public void TurnEndsWithTheCharacterAndThenTheMonsterAttacking()
	{
		Board.Open(1);
		string color = Board.Condition();
		for (int i = 0; i < 4; i++) Board.Paint(i, color);
		// Four takes add an attack-plus mark; after 11.1 s the character hits for 14, and 2.5 s
		// later the monster hits for 5 to 7 and turn 2 begins.
		Play.Do("click Ball-0", "click Ball-1", "click Ball-2", "click Ball-3");
		Assert.Equal(1, GameObject.Find("AttackPlus-1").transform.childCount);

		Play.Do("wait 11.1");
		Assert.Equal(40f - 14f, GameTypeNormalNBlock.m_fMonHp);
		Play.Do("wait 2.5");
		Assert.InRange(GameTypeNormalNBlock.m_fCharHp, 108f - 7f, 108f - 5f);
		Assert.Equal("2", Play.Label("Label (Turns)"));
		Assert.True(GameTypeNormalNBlock.m_IsUpdate);

		// Another 54 s runs out the remaining turns: the turn label reaches 6, the stage ends and
		// the life popup opens.
		Play.Do("wait 54");
		Assert.Equal("6", Play.Label("Label (Turns)"));
		Assert.NotNull(GameObject.Find("Btn (CloseLife)"));
		Assert.True(GameTypeNormalNBlock.m_IsEnd);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EachMissionTypeCountsItsOwnThing()
	{
		Board.Open(1);
		StageMgr table = MyInfo.Instance.GetStageMgr();
		string color = Board.Condition();
		// Mission location 2 plus the colour's index in Scenes.Colors counts that colour; the buff
		// mission is given another colour's location, so it stays at 0.
		int own = 2 + System.Array.IndexOf(Scenes.Colors, color);
		table.m_nMissionLocation1[0] = own;
		table.m_nMissionCnt1[0] = 9;
		table.m_nBuffMission[0] = own == 2 ? 3 : 2;
		table.m_nBuffMissionCnt[0] = 9;
		Board.Paint(0, color);
		Board.Paint(1, color);
		Play.Do("click Ball-0", "click Ball-1");
		Assert.Equal("2", Board.Now("Main-1"));
		Assert.Equal("0", Board.Now("Buff-1"));

		// After the buff mission type changes, the next update recounts: type 1 shows 2, type 8
		// shows 1, type 7 shows 0.
		table.m_nBuffMission[0] = 1;
		Play.Do("wait 0.1");
		Assert.Equal("2", Board.Now("Buff-1"));
		table.m_nBuffMission[0] = 8;
		Play.Do("wait 0.1");
		Assert.Equal("1", Board.Now("Buff-1"));
		table.m_nBuffMission[0] = 7;
		Play.Do("wait 0.1");
		Assert.Equal("0", Board.Now("Buff-1"));

		// On stage 6, clicking the ball under a bubble counts toward the main mission.
		Board.Open(6);
		Play.Do("wait 5.1");
		Play.Do("click " + GameObject.Find("Sprite (Bubble)").transform.parent.name);
		Assert.Equal("1", Board.Now("Main-1"));
	}

	[Fact]
	public void ComboRunsOutAfterItsTime()
	{
		Board.Open(1);
		Board.Paint(0, Board.Condition());
		// The combo still holds 1.5 s after a take, and a second take renews it; it lapses by 2.1
		// s after that take, and a later take starts it again at 1.
		Play.Do("click Ball-0", "wait 1.5");
		Assert.Equal("1", Play.Label("Label (Combo)"));
		Board.Paint(1, Board.Condition());
		Play.Do("click Ball-1", "wait 1.5");
		Assert.Equal("2", Play.Label("Label (Combo)"));
		Play.Do("wait 0.6");
		Assert.Null(GameObject.Find("Label (Combo)"));
		Board.Paint(2, Board.Condition());
		Play.Do("click Ball-2");
		Assert.Equal("1", Play.Label("Label (Combo)"));
	}
}
