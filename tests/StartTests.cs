/*
 * Checks the start of the game: the movie and logo scenes, the asset bundle and the intro. It also
 * checks the first profile, loading a saved profile into the map, restarting a stage, and the
 * Player's reports for commands it cannot carry out. Each test begins with Play.Start, which
 * resets the engine and runs the first scene for 2.5 s, ending on Map.
 */
using System;
using UnityEngine;
using Xunit;

// start and loading, through the Player's scenes and commands
public class StartTests
{
	[Fact]
	public void MoviePlaysThenCILoads()
	{
		Play.Start();
		// The movie scene plays the video full screen and then loads CI.
		string output = Play.Do("load PlayMovie");
		Assert.Contains("PlayFullScreenMovie ixravan.mp4", output);
		Assert.Equal("CI", Engine.LoadedLevel);
	}

	[Fact]
	public void LogoWaitsForTimeAndBundleThenLoadsMap()
	{
		Play.Start();
		// CI waits 2 s before loading Map, and stays on CI while the bundle is marked not done.
		Play.Do("load CI", "wait 1");
		Assert.Equal("CI", Engine.LoadedLevel);
		Play.Do("wait 1");
		Assert.Equal("Map", Engine.LoadedLevel);

		// no bundle done: the logo stays
		Play.Do("load CI");
		LoadBundle.Instance.m_IsDone = false;
		Play.Do("wait 3");
		Assert.Equal("CI", Engine.LoadedLevel);
	}

	[Fact]
	public void BundleFillsEveryPrefabSlot()
	{
		Play.Start();
		LoadBundle bundle = LoadBundle.Instance;
		// Every prefab slot must be filled, with face 14 named as expected.
		Assert.True(bundle.m_IsDone);
		Assert.NotNull(bundle.m_IntroPref);
		Assert.NotNull(bundle.m_MapPref);
		Assert.All(bundle.m_MonTypePref, p => Assert.NotNull(p));
		Assert.All(bundle.m_MonFacePref, p => Assert.NotNull(p));
		Assert.All(bundle.m_BGPref, p => Assert.NotNull(p));
		Assert.All(bundle.m_AttackBGPref, p => Assert.NotNull(p));
		Assert.Equal("Face (Devil)-2", bundle.m_MonFacePref[14].name);
	}

	[Fact]
	public void IntroFitsTheCameraShowsTheIntroAndItsButtonLoadsMap()
	{
		Play.Start();
		// At a width of 240 the intro's camera size is 2; the width is restored to 480 even if
		// loading fails.
		Screen.width = 240;
		try { Play.Do("load Intro"); }
		finally { Screen.width = 480; }
		Assert.Equal(2f, GameObject.Find("Camera").GetComponent<Camera>().orthographicSize);
		Assert.Equal("UI Root (2D)", GameObject.Find("Intro").transform.parent.name);

		Play.Do("click Btn (Start)");
		Assert.Equal("Map", Engine.LoadedLevel);
	}

	[Fact]
	public void FirstStartGivesLevelOneAndFiveHearts()
	{
		Play.Start();
		Assert.Equal("Map", Engine.LoadedLevel);
		Assert.Equal(1, MyInfo.Instance.GetLv());
		Assert.Equal("5", Play.Label("Label (Heart)"));
		Assert.Equal("0", Play.Label("Label (Jewel)"));
	}

	[Fact]
	public void MapLoadsTheSavedProfileAndRefreshesItsLabels()
	{
		Play.Start();
		// Values written to PlayerPrefs before loading Map are read into the profile and labels,
		// and ItemCnt5 is item 6; StageMain.UpdateJewel refreshes the jewel label after a change.
		PlayerPrefs.SetInt("SaveJewelCnt", 12);
		PlayerPrefs.SetInt("SaveHeartCnt", 2);
		PlayerPrefs.SetInt("CharLevel", 4);
		PlayerPrefs.SetInt("ItemCnt5", 3);
		Play.Do("load Map");
		Assert.Equal(4, MyInfo.Instance.GetLv());
		Assert.Equal("12", Play.Label("Label (Jewel)"));
		Assert.Equal("2", Play.Label("Label (Heart)"));
		Assert.Equal("3", Play.Label("Label (Item-6)"));

		MyInfo.Instance.UpdateJewel(20);
		StageMain.UpdateJewel();
		Assert.Equal("20", Play.Label("Label (Jewel)"));
	}

	[Fact]
	public void RestartOpensThePlayStageAndStageCommandOpensAnother()
	{
		Play.Start();
		// With m_IsRestart set, Map goes straight to stage m_nPlayStage; with it cleared, the
		// stage command picks the stage.
		MyInfo.Instance.m_IsRestart = true;
		MyInfo.Instance.m_nPlayStage = 4;
		Play.Do("load Map", "wait 0.1");
		Assert.Equal("Stage-Basic", Engine.LoadedLevel);
		Assert.Equal(4, StageMain.m_nSelStage);

		MyInfo.Instance.m_IsRestart = false;
		Play.Do("stage 7");
		Assert.Equal(7, StageMain.m_nSelStage);
		Assert.Equal("Stage-Basic", Engine.LoadedLevel);
	}

	[Fact]
	public void CommandsNamingNothingAreReportedAndPlayGoesOn()
	{
		Play.Start();
		// Each bad command is reported and skipped: an unknown name, scene, key or command, or a
		// stage outside 1 to 60. Play stays on Map with no engine error.
		string output = Play.Do("click Nothing Here", "press Nobody", "load Nowhere", "key Q", "jump", "stage 99");
		Assert.Contains("click: nothing named Nothing Here", output);
		Assert.Contains("press: nothing named Nobody", output);
		Assert.Contains("load: no scene Nowhere", output);
		Assert.Contains("key: no key Q", output);
		Assert.Contains("unknown command: jump", output);
		Assert.Contains("stage: 1 to 60", output);
		Assert.Equal("Map", Engine.LoadedLevel);
		Assert.Empty(Engine.Errors);
	}
}
