using System;
using System.IO;
using UnityEngine;
using Xunit;

public class NguiTests : IDisposable
{
	readonly string strRoot = Path.Combine(Path.GetTempPath(), "ngui-tests-" + Guid.NewGuid().ToString("N"));

	public NguiTests()
	{
		Directory.CreateDirectory(strRoot);
		UnityHost.Init(strRoot);
	}

	public void Dispose()
	{
		UnityHost.Init(strRoot);
		Directory.Delete(strRoot, true);
	}

	static void RunFrames(int iCount)
	{
		for (int i = 0; i < iCount; i++)
		{
			UnityHost.RunFrame();
		}
	}

	static GameObject Child(GameObject goParent, string strName)
	{
		GameObject go = new GameObject(strName);
		go.transform.parent = goParent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	[Fact]
	public void DescBoxLinesSlideInThenTheirFinishedHandlersSendThemOutAfterTheHold()
	{
		GameObject goBox = new GameObject("DescBox");
		goBox.SetActive(false);
		IntroInGameUIDescBox kBox = goBox.AddComponent<IntroInGameUIDescBox>();
		kBox.DescLabel = Child(goBox, "Desc").AddComponent<UILabel>();
		kBox.DescBoxBG = Child(goBox, "BG").AddComponent<UISprite>();
		kBox.TopLine = Child(goBox, "Top");
		kBox.BottomLine = Child(goBox, "Bottom");
		kBox.TopLine.transform.localPosition = new Vector3(0f, 50f, 0f);
		kBox.BottomLine.transform.localPosition = new Vector3(0f, -50f, 0f);
		goBox.SetActive(true);

		kBox.SetDescBox("Next wave");
		Assert.Equal(1300f, kBox.TopLine.transform.localPosition.x);

		// 0.67 s: the half-second slide is over and the lines hold; the text is still fading in.
		RunFrames(20);
		Assert.Equal(0f, kBox.TopLine.transform.localPosition.x, 3);
		Assert.Equal(-50f, kBox.BottomLine.transform.localPosition.y, 3);
		Assert.InRange(kBox.DescLabel.alpha, 0.01f, 0.99f);

		// 1.67 s: the handlers added to onFinished started the exit slide after a 0.5 s hold.
		RunFrames(30);
		Assert.Equal(-1300f, kBox.TopLine.transform.localPosition.x, 3);
		Assert.Equal(1300f, kBox.BottomLine.transform.localPosition.x, 3);
		Assert.Equal(1f, kBox.DescLabel.alpha);
		Assert.Equal("Next wave", kBox.DescLabel.text);
	}

	[Fact]
	public void WrapContentRowsAreFilledByTheSampleAndRefilledWhenDraggedPastTheView()
	{
		GameObject goScroll = new GameObject("ScrollView");
		goScroll.SetActive(false);
		goScroll.AddComponent<UIPanel>();
		UIScrollView kScroll = goScroll.AddComponent<UIScrollView>();
		kScroll.movement = UIScrollView.Movement.Vertical;
		GameObject goWrap = Child(goScroll, "Wrap");
		UIWrapContent kWrap = goWrap.AddComponent<UIWrapContent>();
		for (int i = 0; i < 4; i++)
		{
			GameObject goRow = Child(goWrap, "Row" + i);
			goRow.transform.localPosition = new Vector3(0f, -100f * i, 0f);
			goRow.AddComponent<UIDragScrollView>();
			Child(goRow, "Label").AddComponent<UILabel>();
		}
		UIWrapContent_Sample_NonGrid kSample = goScroll.AddComponent<UIWrapContent_Sample_NonGrid>();
		kSample.ArrData = new string[] { "a", "b", "c", "d", "e", "f", "g", "h" };
		kSample.ScrollView = kScroll;
		kSample.WrapContent = kWrap;
		goScroll.SetActive(true);

		UnityHost.RunFrame();
		Assert.Equal("a", goWrap.transform.GetChild(0).GetComponentInChildren<UILabel>().text);
		Assert.Equal("d", goWrap.transform.GetChild(3).name);

		// Dragging the content 250 up leaves the first row above the view: it moves below the last
		// one and the sample fills it with the fifth entry.
		GameObject goRow0 = goWrap.transform.GetChild(0).gameObject;
		goRow0.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		goRow0.SendMessage("OnDrag", new Vector2(0f, 250f), SendMessageOptions.DontRequireReceiver);
		Assert.Equal(-400f, goRow0.transform.localPosition.y, 3);
		Assert.Equal("e", goRow0.GetComponentInChildren<UILabel>().text);
		Assert.Equal("e", goRow0.name);
		Assert.Equal("b", goWrap.transform.GetChild(1).name);
	}

#if MAIL_WRITE_PANEL_BUILDS
	// Kept out until MailWritePanel leaves the not-compiling-yet block (it needs BasePanel and
	// GameManager); then drop the #if.
	[Fact]
	public void MailWritePanelCountsTypedCharactersAndItsSubmitCutsTheText()
	{
		GameObject goPanel = new GameObject("MailWritePanel");
		goPanel.SetActive(false);
		MailWritePanel kPanel = goPanel.AddComponent<MailWritePanel>();
		kPanel.ContextInput = Child(goPanel, "ContextInput").AddComponent<UIInput>();
		kPanel.CountLabel = Child(goPanel, "CountLabel").AddComponent<UILabel>();
		goPanel.SetActive(true);
		kPanel.Init(UI_PANEL.MAIL_WRITE_PANEL, null);

		kPanel.ContextInput.value = "Hello there";
		Assert.Equal("11 / 45", kPanel.CountLabel.text);

		// The scene wires the input's submit to the panel's OnSubmit by name.
		EventDelegate kSubmit = new EventDelegate();
		kSubmit.Set(kPanel, "OnSubmit");
		kPanel.ContextInput.onSubmit.Add(kSubmit);
		kPanel.ContextInput.value = new string('x', 50);
		kPanel.ContextInput.Submit();
		Assert.Equal(45, kPanel.ContextInput.value.Length);
		Assert.Equal("45 / 45", kPanel.CountLabel.text);
	}
#endif
}
