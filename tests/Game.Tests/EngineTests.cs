using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one world per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EngineTests : IDisposable
{
	readonly string strRoot = Path.Combine(Path.GetTempPath(), "engine-tests-" + Guid.NewGuid().ToString("N"));

	public EngineTests()
	{
		Directory.CreateDirectory(Path.Combine(strRoot, "Scenes"));
		UnityHost.Init(strRoot);
	}

	public void Dispose()
	{
		UnityHost.Init(strRoot);
		Directory.Delete(strRoot, true);
	}

	[Fact]
	public void ScriptGetsAwakeWhenAddedStartInItsFirstFrameAndUpdateAfter()
	{
		GameObject goParent = new GameObject("Parent");
		goParent.transform.localScale = new Vector3(2f, 2f, 2f);
		GameObject goEffect = new GameObject("Effect");
		goEffect.transform.parent = goParent.transform;
		goEffect.transform.localScale = Vector3.one;
		GameObject goParticle = new GameObject("Particle");
		goParticle.transform.parent = goEffect.transform;
		ParticleSystem kParticle = goParticle.AddComponent<ParticleSystem>();
		kParticle.startSize = 1f;

		// Awake keeps the baseline size at once; Start, which applies the parent's scale, waits for the frame.
		goEffect.AddComponent<EFXScaler>();
		kParticle.startSize = 5f;
		Assert.Equal(5f, kParticle.startSize);

		UnityHost.RunFrame();
		Assert.Equal(2f, kParticle.startSize);

		// Update follows a change of the parent's scale.
		goParent.transform.localScale = new Vector3(3f, 3f, 3f);
		UnityHost.RunFrame();
		Assert.Equal(3f, kParticle.startSize);
	}

	[Fact]
	public void UnparentedEffectKeepsItsAuthoredScaleOverItsFrames()
	{
		GameObject goEffect = new GameObject("Effect");
		GameObject goParticle = new GameObject("Particle");
		goParticle.transform.parent = goEffect.transform;
		goEffect.transform.localScale = new Vector3(2f, 2f, 2f);
		ParticleSystem kParticle = goParticle.AddComponent<ParticleSystem>();
		kParticle.startSize = 1f;
		goEffect.AddComponent<EFXScaler>();

		// The effect's own scale of 2 sizes its particles once; they are not scaled by it again.
		UnityHost.RunFrame();
		UnityHost.RunFrame();
		Assert.Equal(1f, kParticle.startSize);
		Assert.Equal(Vector3.one, goParticle.transform.localScale);
		Assert.Equal(new Vector3(2f, 2f, 2f), goEffect.transform.localScale);
	}

	[Fact]
	public void BootSceneLoadsStartSceneKeepingOnlyWhatIsNotDestroyedOnLoad()
	{
		File.WriteAllText(Path.Combine(strRoot, "Scenes", "Boot.scene"), "Boot: EmptyStart\n\tChild\n");
		File.WriteAllText(Path.Combine(strRoot, "Scenes", "Start.scene"), "# the start scene\nTitle\n\t!Hidden\n");
		UnityHost.LoadScene("Boot");
		GameObject goBoot = GameObject.Find("Boot");
		GameObject goKept = new GameObject("Kept");
		UnityEngine.Object.DontDestroyOnLoad(goKept);

		UnityHost.RunFrame();

		Assert.Equal("Start", Application.loadedLevelName);
		Assert.True(goBoot == null);
		Assert.True(goKept != null);
		Assert.NotNull(GameObject.Find("Title"));
		Assert.Null(GameObject.Find("Title/Hidden"));
		Assert.NotNull(UnityHost.Find("Title/Hidden"));
	}

	[Fact]
	public void CoroutineWaitingForSecondsResumesOnlyAfterThatTime()
	{
		GameObject go = new GameObject("Intro");
		MobileMoviePlayer kPlayer = go.AddComponent<MobileMoviePlayer>();
		kPlayer.bPlayAutomatically = false;
		kPlayer.strMoviePath = "intro.mp4";
		bool bFinished = false;
		kPlayer.kCallback_Finished = k => bFinished = true;
		go.AddComponent<TestPlayCode_Mobile>();

		// Start (first frame, at 0.1 s) waits 3 seconds, then the movie's two end-of-frame waits end one frame later.
		for (int i = 0; i < 31; ++i)
			UnityHost.RunFrame(0.1f);
		Assert.False(bFinished);
		UnityHost.RunFrame(0.1f);
		Assert.True(bFinished);
	}
}
