/*
 * Each test opens stage 6 or 9 through Board, drives it with Play.Do command lines such as "press
 * Ball-0" or "wait 0.2", and checks balls, mission counts and the obstacle lines that show prints.
 * Most tests hold a ball's GameObject from before a command and then test it against null to see
 * whether it was removed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// the drag stage (stage 6: bubbles and bugs; stage 9: leaves)
public class DragTests
{
	// the obstacles that show lists, as "Obstacle NAME: KIND"
	static string[] Obstacles()
	{
		return Play.Do("show").Split('\n').Where(line => line.StartsWith("Obstacle ")).ToArray();
	}

	static string Obstacle(string kind)
	{
		// "Obstacle " is 9 characters, so "Obstacle 12: Bug" gives "12"; First throws when no line
		// of that kind is shown.
		return Obstacles().Where(line => line.EndsWith(": " + kind)).Select(line => line.Substring(9, line.IndexOf(':') - 9)).First();
	}

	[Fact]
	public void DragTakesAdjacentBallsOfTheFirstColour()
	{
		Board.Open(6);
		Board.Paint(0, "Blue");
		Board.Paint(1, "Blue");
		Board.Paint(7, "Blue");
		Board.Paint(2, "Red");
		Board.Paint(5, "Blue");
		GameObject[] before = { Board.Ball(0), Board.Ball(1), Board.Ball(7), Board.Ball(2), Board.Ball(5) };
		// Balls 0, 1 and 7 are blue and linked (7 sits under 1 in a 6-wide board). Red ball 2 is
		// pressed next, so it and the later blue 5 must stay.
		Play.Do("press Ball-0", "press Ball-1", "press Ball-2", "press Ball-5", "press Ball-7", "release", "wait 0.2");
		Assert.True(before[0] == null && before[1] == null && before[2] == null);
		Assert.False(before[3] == null || before[4] == null);
		Assert.Equal("2", Board.Now("Buff-1"));

		GameObject lone = Board.Ball(3);
		// A press and release on a single ball must leave that ball in place.
		Play.Do("press Ball-3", "release", "wait 0.2");
		Assert.False(lone == null);
	}

	[Fact]
	public void FiveLeaveASpecialBallWhoseClickClearsTheObstacles()
	{
		Board.Open(6);
		for (int i = 0; i < 5; i++) Board.Paint(i, "Green");
		Play.Do("press Ball-0", "press Ball-1", "press Ball-2", "press Ball-3", "press Ball-4", "release", "wait 0.3");
		Assert.Equal("Staff", Board.Color(4));

		// Waits long enough that three obstacles are on the board before the special ball is
		// clicked.
		Play.Do("wait 7.2");
		Assert.Equal(3, Obstacles().Length);
		Play.Do("click Ball-4", "wait 0.6");
		Assert.Empty(Obstacles());
		Assert.NotEqual("Staff", Board.Color(4));
	}

	[Fact]
	public void BubbleBreaksInOneClickBugInTwoLeafInThree()
	{
		Board.Open(6);
		Play.Do("wait 7.2");
		string bubble = Obstacle("Bubble");
		string bug = Obstacle("Bug");
		Play.Do("click " + bubble);
		Assert.Equal(2, Obstacles().Length);
		Play.Do("click " + bug);
		Assert.Equal(2, Obstacles().Length);
		Play.Do("click " + bug);
		Assert.Single(Obstacles());

		// Opening stage 9 replaces the stage 6 board, so its leaf is counted alone.
		Board.Open(9);
		Play.Do("wait 6.1");
		string leaf = Obstacle("Leaf");
		Play.Do("click " + leaf, "click " + leaf);
		Assert.Single(Obstacles());
		Play.Do("click " + leaf);
		Assert.Empty(Obstacles());
		Assert.Empty(Engine.Errors);
	}
}
