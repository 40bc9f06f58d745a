using System;
using System.IO;
using TextInterpretor;
using UnityEngine;
using Xunit;

public class FrameworkTests : IDisposable
{
	readonly string strRoot = Path.Combine(Path.GetTempPath(), "framework-tests-" + Guid.NewGuid().ToString("N"));

	public FrameworkTests()
	{
		Directory.CreateDirectory(Path.Combine(strRoot, "Scenes"));
		UnityHost.Init(strRoot);
	}

	public void Dispose()
	{
		UnityHost.Init(strRoot);
		Directory.Delete(strRoot, true);
	}

	// One frame of fSeconds, then the modulator's update as GameManager.Update runs it.
	static void Step(TimeModulator kModulator, float fSeconds)
	{
		UnityHost.RunFrame(fSeconds);
		kModulator.Update();
	}

	[Fact]
	public void LabelTimerCountsDownEverySecondThenNotifiesOnceAndGoes()
	{
		TimeModulator kModulator = new TimeModulator();
		kModulator.Reset();
		int iNotified = 0;
		LDLabelTimeLayer kTimer = kModulator.CreateTimer<LDLabelTimeLayer>(strKey => iNotified++, "SetEnergyChargeTime", 3f);
		UILabel kLabel = new GameObject("ChargeTime").AddComponent<UILabel>();
		kTimer.SetLDLabelTimeLayer(kLabel, TimerLayer.FormatType.Format_MinuteSec);
		Assert.Equal("00:03", kLabel.text);

		Step(kModulator, 1f);
		Assert.Equal("00:02", kLabel.text);
		Step(kModulator, 1f);
		Assert.Equal("00:01", kLabel.text);
		Assert.Equal(0, iNotified);
		Assert.Same(kTimer, kModulator.GetModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetEnergyChargeTime"));

		Step(kModulator, 1f);
		Step(kModulator, 1f);
		Assert.Equal(1, iNotified);
		Assert.Null(kModulator.GetModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetEnergyChargeTime"));
	}

	[Fact]
	public void TimersRunOnRealTimeUnlessTiedToTheTimeScale()
	{
		TimeModulator kModulator = new TimeModulator();
		kModulator.Reset();
		int iRealTime = 0, iGameTime = 0;
		kModulator.CreateTimer(strKey => iRealTime++, "RealTime", 1f, true);
		kModulator.CreateTimer(strKey => iGameTime++, "GameTime", 1f, true, true);

		Time.timeScale = 0f;
		Step(kModulator, 1f);
		Step(kModulator, 1f);
		Assert.Equal(2, iRealTime);
		Assert.Equal(0, iGameTime);

		Time.timeScale = 1f;
		Step(kModulator, 1f);
		Assert.Equal(3, iRealTime);
		Assert.Equal(1, iGameTime);
	}

	[Fact]
	public void ATimerReplacesOneUnderItsKeyWhileGroupTimersAddUp()
	{
		TimeModulator kModulator = new TimeModulator();
		kModulator.Reset();
		int iTimer = 0, iGroup = 0;
		kModulator.CreateTimer(strKey => iTimer++, "MailTimer", 1f);
		kModulator.CreateTimer(strKey => iTimer += 10, "MailTimer", 1f);
		kModulator.CreateTimerToGroup(strKey => iGroup++, "BATTLE_START", 1f);
		kModulator.CreateTimerToGroup(strKey => iGroup++, "BATTLE_START", 1f);

		Step(kModulator, 1f);
		Assert.Equal(10, iTimer);
		Assert.Equal(2, iGroup);
	}

	[Fact]
	public void StringParserFillsValuesInOrderOrByIndexAndBreaksLines()
	{
		Assert.Equal("3 Medal", LDStringParser.Format("%d% %s%", 3, "Medal"));
		Assert.Equal("Cost: 120 / Time: 5\n", LDStringParser.Format("Cost: %s{o:1}% / Time: %s{o:0}%%n%", "5", "120"));
		Assert.Equal("LV. 7", LDStringParser.Format("%s{u}%. %s%", "lv", 7));
		Assert.Equal("No command here", LDStringParser.Format("No command here"));
	}

	[Fact]
	public void SingletonCreatesTheRegisteredParserOnceAndInitializesIt()
	{
		Assert.False(Singleton<StringParser>.HasReferences());

		LDStringParser.Format("%s%", "a");
		StringParser kParser = Singleton<StringParser>.instance;
		LDStringParser.Format("%s%", "b");

		Assert.True(Singleton<StringParser>.HasReferences());
		Assert.IsType<LDStringParser>(kParser);
		Assert.Same(kParser, Singleton<StringParser>.instance);
		Assert.Equal(typeof(LDSentenceProcessor).ToString(), kParser.GetDefaultSentenceProcessorKey());
		Assert.Single(Array.FindAll(UnityHost.Roots(), go => go.GetComponent<StringParser>() != null));
	}

	[Fact]
	public void WrapContentFillsRowsFromTheListAndHidesRowsPastItsEnd()
	{
		GameObject goScroll = new GameObject("ScrollView");
		goScroll.SetActive(false);
		goScroll.AddComponent<UIPanel>();
		goScroll.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		GameObject goWrap = new GameObject("Wrap");
		goWrap.transform.parent = goScroll.transform;
		EFUIWrapContent kWrap = goWrap.AddComponent<EFUIWrapContent>();
		for (int i = 0; i < 5; i++)
		{
			GameObject goRow = new GameObject("Row" + i);
			goRow.transform.parent = goWrap.transform;
			goRow.transform.localPosition = new Vector3(0f, -100f * i, 0f);
			GameObject goLabel = new GameObject("Label");
			goLabel.transform.parent = goRow.transform;
			goLabel.AddComponent<UILabel>();
		}
		EFUIWrapContent_Sample_Grid kSample = goScroll.AddComponent<EFUIWrapContent_Sample_Grid>();
		kSample.ArrData = new string[] { "a", "b", "c" };
		kSample.WrapContent = kWrap;
		goScroll.SetActive(true);

		UnityHost.RunFrame();

		// Downward rows have indexes 0, -1, -2...; the sample reads them back as list positions.
		Assert.Equal("a", goWrap.transform.GetChild(0).GetComponentInChildren<UILabel>().text);
		Assert.Equal("c", goWrap.transform.GetChild(2).name);
		Assert.False(goWrap.transform.GetChild(3).gameObject.activeSelf);
		Assert.False(goWrap.transform.GetChild(4).gameObject.activeSelf);
		Assert.Equal(-2, kWrap.GetRealindex(goWrap.transform.GetChild(2)));
	}

#if GAME_MANAGER_BUILDS
	// Waits for GameManager.cs to leave the not-compiling-yet block (it needs NetDataManager); then drop
	// the #if.
	[Fact]
	public void GameManagerIsCreatedOnceOnFirstUseAndInitialized()
	{
		GameManager kManager = Singleton<GameManager>.instance;

		Assert.Same(kManager, Singleton<GameManager>.instance);
		Assert.Single(Array.FindAll(UnityHost.Roots(), go => go.GetComponent<GameManager>() != null));
		Assert.True(GameManager.bLive);
		Assert.NotNull(kManager.timeModulator.GetModulateLayer(TimeModulator.LayerType.Layer_Scale, "InGame_Projectile"));
	}
#endif
}
