/*
 * Plays stages 1, 4 and 5 through the Play and Board helpers to check what happens when missions
 * are met and when a stage ends. It covers buff missions that heal or raise the attack, the win
 * screen with its rewards and unlock, and the loss screen with its heart cost. It also covers the
 * life item and pausing. Each test starts the engine afresh through Board.Open or Play.Start, then
 * reads the game's static fields, the MyInfo profile and the scene's labels.
 */
using UnityEngine;
using Xunit;

// missions, the end of a stage, the saved life, pause and the debug keys
public class EndTests
{
	/// <summary>
	/// Takes the first count balls in index order by painting each one the current condition colour
	/// and clicking it; the condition is read again for every ball. A taken ball stays on the
	/// board, as StageTests asserts, so a later call takes ball 0 again.
	/// </summary>
	static void Take(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Board.Paint(i, Board.Condition());
			Play.Do("click Ball-" + i);
		}
	}

	[Fact]
	public void MissionLabelsCountAndAClearedBuffHeals()
	{
		Board.Open(5);
		GameTypeNormalNBlock.m_fCharHp = 50f;
		Take(1);
		// Stage 5's buff mission is met on the second take: one take shows 1, two show 2.
		Assert.Equal("1", Board.Now("Buff-1"));
		Take(1);
		Assert.Equal("2", Board.Now("Buff-1"));
		// Starting from 50 HP makes the heal visible: the cleared buff adds 20% of the 108 max HP,
		// 50 + 21.6 = 71.6, compared to 3 decimals.
		Assert.Equal(50f + 108f * 0.2f, GameTypeNormalNBlock.m_fCharHp, 3);
		Assert.True(GameObject.Find("Fx (HpBuff)") != null);
		Assert.NotNull(GameObject.Find("Fx (MissionClear)"));
	}

	[Fact]
	public void ClearedComboBuffRaisesTheAttack()
	{
		Board.Open(4);
		// Three takes on stage 4 clear its buff mission, shown as 2, and start the attack buff;
		// after 11.1 s the turn's attack has landed and the monster's 70 HP has dropped by 16.
		Take(3);
		Assert.Equal("2", Board.Now("Buff-1"));
		Assert.True(GameObject.Find("Fx (AtkBuff)") != null);
		Play.Do("wait 11.1");
		Assert.Equal(70f - 16f, GameTypeNormalNBlock.m_fMonHp);
	}

	[Fact]
	public void WinShowsExpLevelUpStarsAndUnlocksTheNextStage()
	{
		Board.Open(1);
		Take(3);
		// Stage 1's mission target is 3, so three takes meet it; after key A and 3 s the result
		// screen shows, and the captured output must hold the analytics SetLevel call for the
		// level-up.
		string output = Play.Do("key A", "wait 3");
		Assert.NotNull(GameObject.Find("Result-Win"));
		Assert.Null(GameObject.Find("Result-Lose"));
		Assert.Equal("54", Play.Label("Label (ExpGet)"));
		Assert.Equal(2, MyInfo.Instance.GetLv());
		Assert.Equal(4, MyInfo.Instance.SaveCharExp);
		Assert.Equal(2, MyInfo.Instance.SaveNowStage);
		Assert.Equal(1, MyInfo.Instance.GetClearStar(0));
		Assert.Contains("SetLevel", output);
		Assert.Equal("Next", GameObject.Find("Button (Retry)").GetComponentInChildren<UILabel>().text);
		Assert.Equal("2", Play.Label("Label (LV)"));
		Assert.Equal("4", Play.Label("Label (Exp Current)"));
		Assert.Empty(Engine.Errors);

		// The chest gives 0 to 2 rewards, counted as jewels plus items 1-6 gained; with none, the
		// chest's animation must be the empty one.
		int jewels = MyInfo.Instance.GetJewel();
		int items = 0;
		for (int i = 1; i <= 6; i++) items += MyInfo.Instance.GetItemCount(i);
		Play.Do("click MagicStone (Chest)");
		int gained = MyInfo.Instance.GetJewel() - jewels;
		for (int i = 1; i <= 6; i++) gained += MyInfo.Instance.GetItemCount(i);
		Assert.InRange(gained - items, 0, 2);
		Assert.True(gained > items || GameObject.Find("Item Show (Animation)").GetComponent<Animation>().playing == "MagicStone (Empty)");

		// On a win the Retry button reads Next and opens stage 2 in Stage-Basic.
		Play.Do("click Button (Retry)", "wait 0.1");
		Assert.Equal("Stage-Basic", Engine.LoadedLevel);
		Assert.Equal(2, StageMain.m_nSelStage);
		// Losing that stage and choosing the menu returns to Map, whose heart label must match the
		// profile.
		Play.Do("click Btn (Start)", "key B", "click Btn (CloseLife)", "click Button (Menu)");
		Assert.Equal("Map", Engine.LoadedLevel);
		Assert.Equal(MyInfo.Instance.GetHeart().ToString(), Play.Label("Label (Heart)"));
	}

	[Fact]
	public void RetryAfterALossCostsAHeartAndWithNoneGoesToTheMap()
	{
		Board.Open(1);
		// Key B ends the stage through HP, not through turns.
		Play.Do("key B");
		Assert.NotNull(GameObject.Find("Fail (Hp)"));
		Assert.Null(GameObject.Find("Fail (Turn)"));
		Play.Do("click Btn (CloseLife)");
		Assert.Null(GameObject.Find("Result-Win"));
		Assert.NotNull(GameObject.Find("Result-Lose (Mission)"));
		Assert.Equal("Retry", GameObject.Find("Button (Retry)").GetComponentInChildren<UILabel>().text);
		// Retry spends one of the 5 starting hearts, leaving 4.
		Play.Do("click Button (Retry)");
		Assert.Equal(4, MyInfo.Instance.GetHeart());
		Assert.Equal("Stage-Basic", Engine.LoadedLevel);

		// With no hearts left, the same loss-and-retry path lands on Map and the count stays at 0.
		MyInfo.Instance.UpdateHeart(0);
		Play.Do("wait 0.1", "key C", "click Btn (CloseLife)", "click Button (Retry)", "wait 0.1");
		Assert.Equal("Map", Engine.LoadedLevel);
		Assert.Equal(0, MyInfo.Instance.GetHeart());
	}

	[Fact]
	public void LifeItemContinuesAtEightyPercentAndCloseEnds()
	{
		Play.Start();
		// One life item in stock; after the loss the first-life flag is set and the buy label
		// shows the stock of 1.
		MyInfo.Instance.UpdateLifeItem(1);
		Play.Do("stage 1", "click Btn (Start)", "key D", "key B");
		Assert.Equal(1, MyInfo.Instance.SaveFirstLife);
		Assert.Equal("1", Play.Label("Label(Buy)"));
		// Using it restores 80% of the 108 max HP, 86.4, which the test expects as 86, and the
		// stage goes on.
		Play.Do("click Btn (LifeItem)");
		Assert.Equal(86f, GameTypeNormalNBlock.m_fCharHp);
		Assert.False(GameTypeNormalNBlock.m_IsEnd);
		Assert.Equal(0, MyInfo.Instance.GetLifeItem());

		// With the stock spent, a second loss leaves the button dead, and closing the popup ends
		// the stage without a win.
		string output = Play.Do("key B", "click Btn (LifeItem)");
		Assert.Contains("does not respond", output);
		Play.Do("click Btn (CloseLife)");
		Assert.NotNull(GameObject.Find("Button (Menu)"));
		Assert.Null(GameObject.Find("Result-Win"));
	}

	[Fact]
	public void EscapePausesEverythingUntilResume()
	{
		Board.Open(1);
		// Escape opens the pause popup; for the next 5 s the time label must not change and the
		// update flag stays off.
		Play.Do("wait 2", "key Escape");
		Assert.Contains("Popup: Popup (Pause)", Play.Do("show"));
		string time = Play.Label("Label (Time)");
		Play.Do("wait 5");
		Assert.Equal(time, Play.Label("Label (Time)"));
		Assert.False(GameTypeNormalNBlock.m_IsUpdate);

		// Resume closes it and turns updates back on, and 1.1 s later the timer has moved.
		Play.Do("click Btn (Resume)", "wait 1.1");
		Assert.DoesNotContain("Popup:", Play.Do("show"));
		Assert.True(GameTypeNormalNBlock.m_IsUpdate);
		Assert.NotEqual(time, Play.Label("Label (Time)"));
	}
}
