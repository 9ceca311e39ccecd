/*
 * Checks MyInfo's saved profile and rules: currencies and counts written to PlayerPrefs and read
 * back, the best-star rule, level and experience caps, and the heart refill. It also checks the
 * heart timer, upgrade prices, random rewards, stage data from the StageMgr and LvMgr tables, and
 * sound muting. Tests that need the stage tables call InStage, which opens stage 1 before
 * returning the profile.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

// the profile, through MyInfo on the stand-in PlayerPrefs and the stage's data tables
public class ProfileTests
{
	static MyInfo Info() { return MyInfo.Instance; }

	static MyInfo InStage()
	{
		Play.Start();
		Play.Do("stage 1");
		return MyInfo.Instance;
	}

	[Fact]
	public void CurrenciesAndCountsAreSavedAndReloaded()
	{
		Play.Start();
		Info().UpdateJewel(7);
		Info().UpdateHeart(3);
		Info().UpdateLifeItem(2);
		Info().UpdateItemCount(3, 4);
		Assert.Equal(7, Info().GetJewel());
		Assert.Equal(7, PlayerPrefs.GetInt("SaveJewelCnt"));
		Assert.Equal(3, Info().GetHeart());
		Assert.Equal(2, Info().SaveLifeItem);
		// Item counts are saved under a zero-based key: item 3 is ItemCnt2.
		Assert.Equal(4, PlayerPrefs.GetInt("ItemCnt2"));

		// Writing ItemCnt0 straight to PlayerPrefs and reloading shows that LoadItemCnt reads item
		// 1 from ItemCnt0 and keeps item 3.
		PlayerPrefs.SetInt("ItemCnt0", 9);
		Info().LoadItemCnt();
		Assert.Equal(9, Info().GetItemCount(1));
		Assert.Equal(4, Info().GetItemCount(3));
	}

	[Fact]
	public void ClearStarKeepsTheBestUnlessCleared()
	{
		Play.Start();
		// A lower star count for stage 5, stored at index 4, does not replace the best of 2;
		// passing true overwrites it with 1, and that value is what LoadClearStar reads back.
		Info().UpdateClearStar(5, 2, false);
		Info().UpdateClearStar(5, 1, false);
		Assert.Equal(2, Info().GetClearStar(4));
		Info().UpdateClearStar(5, 1, true);
		Assert.Equal(1, Info().GetClearStar(4));
		Info().m_nClearStar[4] = 0;
		Info().LoadClearStar();
		Assert.Equal(1, Info().m_nClearStar[4]);
	}

	[Fact]
	public void NewLevelRefillsHeartsAndTheCapKeepsMaxExp()
	{
		MyInfo info = InStage();
		// Rising to level 2 refills hearts from 1 to 5; setting the same level again leaves them
		// at 1.
		info.UpdateHeart(1);
		info.UpdateLv(2);
		Assert.Equal(5, info.GetHeart());
		Assert.Equal(2, info.GetLv());

		info.UpdateHeart(1);
		info.UpdateLv(2);
		Assert.Equal(1, info.GetHeart());

		// A level past m_nMaxLv is held at the max, and the experience is set to that level's max
		// exp.
		info.UpdateLv(info.m_nMaxLv + 1);
		Assert.Equal(info.m_nMaxLv, info.GetLv());
		Assert.Equal(info.GetCharMaxExp(info.m_nMaxLv), info.SaveCharExp);
	}

	[Fact]
	public void ExpStopsOnceMaxed()
	{
		MyInfo info = InStage();
		info.UpdateExp(30);
		Assert.Equal(30, info.SaveCharExp);
		// Once m_IsMax is set, further experience is ignored.
		info.m_IsMax = true;
		info.UpdateExp(40);
		Assert.Equal(30, info.SaveCharExp);
	}

	[Fact]
	public void LevelTablesComeFromLvMgr()
	{
		MyInfo info = InStage();
		LvMgr lv = info.GetLvMgr();
		// GetCharMaxExp is one-based over m_nMaxExp1To30, so level 5 reads index 4; the grade
		// comes from the level's band: 30 is in the first, 31 in the second, 0 in none.
		Assert.Equal(lv.m_nMaxExp1To30[4], info.GetCharMaxExp(5));
		Assert.Equal(lv.m_nLvGrade1To30, info.GetLvGrade(30));
		Assert.Equal(lv.m_nLvGrade31To60, info.GetLvGrade(31));
		Assert.Equal(0, info.GetLvGrade(0));
	}

	[Fact]
	public void StageExpShrinksAsTheLevelOutgrowsTheTheme()
	{
		MyInfo info = InStage();
		// For theme 1, level 5 gives the full 100, level 6 gives 80 and level 12 gives 0; theme 2
		// at level 12 still gives 20.
		info.UpdateLv(5);
		Assert.Equal(100, info.GetStageExp(100, 1));
		info.UpdateLv(6);
		Assert.Equal(80, info.GetStageExp(100, 1));
		info.UpdateLv(12);
		Assert.Equal(0, info.GetStageExp(100, 1));
		Assert.Equal(20, info.GetStageExp(100, 2));
	}

	[Fact]
	public void HeartTimeCountsFromTheSavedTime()
	{
		Play.Start();
		CultureInfo culture = CultureInfo.CurrentCulture;
		// The time is saved under the German culture and read back under the original one, so
		// saving and reading must not depend on the current culture's formats.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try { Info().SaveNowHeartTime(); }
		finally { CultureInfo.CurrentCulture = culture; }
		int seconds = Info().ShowNowHeartTime();
		Assert.InRange(seconds, 0, 2);
		Assert.Equal(DateTime.Today, new DateTime(Info().SaveTimeYear, Info().SaveTimeMonth, Info().SaveTimeDay));

		// saved at noon yesterday, then at midnight today
		DateTime yesterday = DateTime.Today.AddDays(-1);
		// Noon yesterday is stored as hour 12 with PM, and the elapsed seconds must match the real
		// span within 2 s; hour 12 with AM today is read as midnight.
		Info().SaveTimeYear = yesterday.Year;
		Info().SaveTimeMonth = yesterday.Month;
		Info().SaveTimeDay = yesterday.Day;
		Info().SaveTimeHour = 12;
		Info().SaveTimeMin = 0;
		Info().SaveTimeSec = 0;
		Info().SaveTimePM = "PM";
		Assert.InRange(Info().ShowNowHeartTime() - (DateTime.Now - yesterday.AddHours(12)).TotalSeconds, -2, 2);
		Info().SaveTimeYear = DateTime.Today.Year;
		Info().SaveTimeMonth = DateTime.Today.Month;
		Info().SaveTimeDay = DateTime.Today.Day;
		Info().SaveTimePM = "AM";
		Assert.InRange(Info().ShowNowHeartTime() - (DateTime.Now - DateTime.Today).TotalSeconds, -2, 2);

		// Clearing the saved time zeroes the hour and empties the AM/PM field.
		Info().InitNowHeartTime();
		Assert.Equal(0, Info().SaveTimeHour);
		Assert.Equal(string.Empty, Info().SaveTimePM);
	}

	[Fact]
	public void UpgradePriceGoesByLevelBandAndNeedsTheJewels()
	{
		Play.Start();
		Info().UpdateJewel(5);
		// Prices by attack level: 10 costs 5 jewels, which the 5 held cover; 15 costs 10 and is
		// refused; 50 has no price, shown as 0.
		Info().UpdateCharAtk(10);
		Assert.True(Info().IsUpgradeAtk());
		Assert.Equal(5, Info().GetUpgradeAtk());
		Info().UpdateCharAtk(15);
		Assert.False(Info().IsUpgradeAtk());
		Assert.Equal(10, Info().GetUpgradeAtk());
		Info().UpdateCharAtk(50);
		Assert.Equal(0, Info().GetUpgradeAtk());

		// HP 100 costs 10 jewels, so it is refused with 5 and allowed with 10; at HP 500 the
		// upgrade is refused.
		Info().UpdateCharHp(100);
		Assert.False(Info().IsUpgradeHp());
		Info().UpdateJewel(10);
		Assert.True(Info().IsUpgradeHp());
		Assert.Equal(10, Info().GetUpgradeHp());
		Info().UpdateCharHp(500);
		Assert.False(Info().IsUpgradeHp());
	}

	[Fact]
	public void ChanceRewardsStayInTheirRanges()
	{
		MyInfo info = InStage();
		// Over 300 draws, each random reward must stay in its range.
		for (int i = 0; i < 300; i++)
		{
			Assert.InRange(info.IsAddMagicStone(), 0, 2);
			Assert.InRange(info.GetAddItemType(), 1, 6);
			Assert.InRange(info.GetRouletteReward(), 1, 16);
			Assert.InRange(info.GetAddJewelCnt(5, 8), 1, 5);
		}
		info.UpdateLv(10);
		// At level 10, GetAddJewelCnt(1, 0) gives no jewels.
		Assert.Equal(0, info.GetAddJewelCnt(1, 0));

		StageMgr stage = info.GetStageMgr();
		// A ball chance of -1 never hits and 100 always does, checked over 50 draws.
		stage.m_nBallPer[0] = -1;
		stage.m_nBallPer[1] = 100;
		for (int i = 0; i < 50; i++)
		{
			Assert.False(info.IsBallPer(0));
			Assert.True(info.IsBallPer(1));
		}

		Assert.Equal(3, info.GetMonType(10));
		Assert.Equal(14, info.GetMonType(42));
		Assert.Equal(0, info.GetMonType(5));
	}

	[Fact]
	public void SoundSettingsMuteMusicAndEffectsApart()
	{
		MyInfo info = InStage();
		AudioSource bgm = GameObject.Find("BGM").GetComponent<AudioSource>();
		AudioSource effect = GameObject.Find("Sound (Success)").GetComponent<AudioSource>();

		// A flag of 1 mutes: music muted with effects on leaves the NGUI volume at 1, and the
		// reverse unmutes the music and sets the volume to 0.
		info.IsBGSound = 1;
		info.IsEffSound = 0;
		info.UpdateSound();
		Assert.True(bgm.mute);
		Assert.False(effect.mute);
		Assert.Equal(1f, NGUITools.soundVolume);

		info.IsBGSound = 0;
		info.IsEffSound = 1;
		info.UpdateSound();
		Assert.False(bgm.mute);
		Assert.True(effect.mute);
		Assert.Equal(0f, NGUITools.soundVolume);
	}
}
