/*
 * Checks each of the six items during stage 1, or stage 6 for the obstacle clear, and the buy flow
 * when an item's count is 0. Open stores a count before the stage starts. Use clicks the item and
 * asserts that the count and its label drop to 1, so tests that call Use open with 2.
 */
using UnityEngine;
using Xunit;

// items 1-6 in play, and the buy popup when none is left
public class ItemTests
{
	static void Open(int stage, int item, int count)
	{
		Play.Start();
		MyInfo.Instance.UpdateItemCount(item, count);
		Play.Do("stage " + stage, "click Btn (Start)");
	}

	static void Use(int item)
	{
		Play.Do("click Item-" + item);
		Assert.Equal(1, MyInfo.Instance.GetItemCount(item));
		Assert.Equal("1", Play.Label("Label (Item-" + item + ")"));
	}

	[Fact]
	public void HealGivesSixtyPercentUpToTheMax()
	{
		Open(1, 1, 2);
		GameTypeNormalNBlock.m_fCharHp = 10f;
		Use(1);
		// 60% of the 108 max HP is 64.8 and the test expects 65 added; the second use, after 1.6
		// s, would reach 140 and is held at the 108 max.
		Assert.Equal(10f + 65f, GameTypeNormalNBlock.m_fCharHp);
		Play.Do("wait 1.6", "click Item-1");
		Assert.Equal(108f, GameTypeNormalNBlock.m_fCharHp);
	}

	[Fact]
	public void TurnItemAddsOneMoreTurn()
	{
		Open(1, 2, 2);
		Use(2);
		Assert.Equal("6", Play.Label("Label (MaxTurns)"));
	}

	[Fact]
	public void HitItemStrikesTheMonster()
	{
		Open(1, 3, 2);
		Use(3);
		// The hit lands after a delay: still 40 right after use, 8 after 0.6 s.
		Assert.Equal(40f, GameTypeNormalNBlock.m_fMonHp);
		Play.Do("wait 0.6");
		Assert.Equal(40f - 32f, GameTypeNormalNBlock.m_fMonHp);
	}

	[Fact]
	public void ShieldItemBlocksTheNextMonsterAttack()
	{
		Open(1, 4, 2);
		Use(4);
		// After 13.5 s the turn has passed to 2 and the HP is still the full 108, so the monster's
		// attack did no damage.
		Play.Do("wait 13.5");
		Assert.Equal("2", Play.Label("Label (Turns)"));
		Assert.Equal(108f, GameTypeNormalNBlock.m_fCharHp);
	}

	[Fact]
	public void TimeItemResetsTheTurnTimer()
	{
		Open(1, 5, 2);
		Play.Do("wait 4");
		// After 4 s the timer reads 7; a second after the reset it reads 10.
		Assert.Equal("7", Play.Label("Label (Time)"));
		Use(5);
		Play.Do("wait 1");
		Assert.Equal("10", Play.Label("Label (Time)"));
	}

	[Fact]
	public void ClearItemClearsTheObstacles()
	{
		Open(6, 6, 2);
		// Stage 6 shows its bubble obstacle after 5.1 s.
		Play.Do("wait 5.1");
		Assert.NotNull(GameObject.Find("Sprite (Bubble)"));
		Use(6);
		Play.Do("wait 0.6");
		Assert.Null(GameObject.Find("Sprite (Bubble)"));
	}

	[Fact]
	public void WithNoneLeftTheBuyPopupAsksTheHostWhoseRefusalShowsTheFailPopupAndCloseResumes()
	{
		Open(1, 3, 0);
		Play.Do("click Item-3");
		Assert.False(GameTypeNormalNBlock.m_IsUpdate);
		ItemMgr items = MyInfo.Instance.GetItemMgr();
		// The popup's name, description and price come from ItemMgr's arrays at index 2, one below
		// item number 3.
		Assert.Equal(items.m_strItemName[2], Play.Label("Label (ItemDesc-Name)"));
		Assert.Equal(items.m_strItemDesc[2], Play.Label("Label (ItemDesc)"));
		Assert.Equal(items.m_strItemPrice[2], Play.Label("Label (Count)"));

		// Buying sends one host call; the host's refusal leaves the count at 0, shows the fail
		// popup and turns updates back on.
		string output = Play.Do("click Btn (BuyItem)");
		Assert.Contains("ItemBuyMessageNormal3(ItemBuyMessageNormal3)", output);
		Assert.Equal(new[] { "ItemBuyMessageNormal3(ItemBuyMessageNormal3)" }, AndroidJavaObject.Calls);
		Assert.Equal(0, MyInfo.Instance.GetItemCount(3));
		Assert.NotNull(GameObject.Find("Popup (Fail)"));
		Assert.True(GameTypeNormalNBlock.m_IsUpdate);
		Play.Do("click Btn (OK)");
		Assert.Null(GameObject.Find("Popup (Fail)"));

		Play.Do("click Item-3", "click Btn (CloseBuyItem)");
		Assert.Null(GameObject.Find("Btn (CloseBuyItem)"));
		Assert.True(GameTypeNormalNBlock.m_IsUpdate);
	}
}
