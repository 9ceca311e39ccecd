/*
 * Each test opens a board, drives it with scripted input commands, and after each step asserts
 * that the next tutorial popup object exists by name. Once the last popup is cleared, the test
 * checks that m_IsUpdate has turned from false to true and that Engine.Errors stays empty.
 */
using UnityEngine;
using Xunit;

// the drag tutorial (stage 3) and the normal tutorial (stage 12), step by step into play
public class TutorialTests
{
	/// <summary>
	/// Every ball is pressed in argument order before a single release, so one call traces one drag
	/// path; the 0.2 wait comes before the next popup check.
	/// </summary>
	static void Drag(params int[] balls)
	{
		foreach (int i in balls) Play.Do("press Ball-" + i);
		Play.Do("release", "wait 0.2");
	}

	static void Shown(string popup) { Assert.NotNull(GameObject.Find(popup)); }

	[Fact]
	public void DragTutorialLeadsStepByStepIntoPlay()
	{
		Board.Open(3);
		Shown("Tuto (Drag-1)");
		Drag(13, 14, 15, 9);
		Shown("Tuto (Drag-2)");
		Drag(0, 6, 12);
		Shown("Tuto (Drag-3)");
		Play.Do("click 0");
		Shown("Tuto (Drag-4)");
		Drag(2, 7, 8);
		Shown("Tuto (Drag-5)");
		Play.Do("click 2", "click 7", "click 8");
		Shown("Tuto (Drag-6)");
		Drag(3, 10, 17);
		// m_IsUpdate is still false while Drag-7 is showing and must become true only after that
		// popup is clicked.
		Assert.False(GameTypeNormalNBlock.m_IsUpdate);
		Play.Do("click Tuto (Drag-7)");
		Assert.True(GameTypeNormalNBlock.m_IsUpdate);

		// The 10.1 second wait comes before the Drag-8 popup is clicked.
		Play.Do("wait 10.1");
		Play.Do("click Tuto (Drag-8)", "wait 4");
		Shown("Tuto (Drag-9)");
		Assert.Equal("Staff", Board.Color(5));
		Play.Do("click Ball-5", "click Tuto (Drag-11)");
		Shown("Tuto (Drag-12)");
		Drag(0, 1, 2);
		Shown("Tuto (Drag-13)");
		Drag(3, 4, 11);
		Shown("Tuto (Drag-14)");
		Drag(6, 7, 8);
		Play.Do("click Tuto (Drag-15)");
		Assert.True(GameTypeNormalNBlock.m_IsUpdate);
		Assert.Null(GameObject.Find("Tuto (Drag-15)"));
		Assert.Equal("2", Play.Label("Label (Turns)"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void NormalTutorialLeadsStepByStepIntoPlay()
	{
		Board.Open(12);
		Shown("Tuto (Normal-1)");
		// The board's condition colour changes per step: Scenes.Colors index 3, then 1, then 2.
		Assert.Equal(Scenes.Colors[3], Board.Condition());
		Play.Do("press Ball-13");
		Assert.Equal(Scenes.Colors[3], Board.Color(13));
		Play.Do("press Ball-7", "press Ball-13", "press Ball-9");
		Shown("Tuto (Normal-2)");
		Assert.Equal(Scenes.Colors[1], Board.Condition());
		Play.Do("press Ball-0", "press Ball-1", "press Ball-2");
		Shown("Tuto (Normal-3)");
		Assert.Equal(Scenes.Colors[2], Board.Condition());
		// m_IsUpdate must still be false here; the final three presses both close Normal-3 and
		// turn it on.
		Assert.False(GameTypeNormalNBlock.m_IsUpdate);
		Play.Do("press Ball-4", "press Ball-5", "press Ball-11");
		Assert.Null(GameObject.Find("Tuto (Normal-3)"));
		Assert.True(GameTypeNormalNBlock.m_IsUpdate);
		Assert.Empty(Engine.Errors);
	}
}
