// Stands in for the platform SDK's play-games service: sign-in succeeds while the platform session
// is open; until then every call reports not signed in. Signed in, score and progress reports are
// accepted, the achievement and leaderboard views close at once, and no quest exists here.
// Answers arrive on a later frame.
using System;

namespace Welmeza.PlayGameService
{
	public enum DataSource
	{
		ReadNetworkOnly
	}

	public enum ResponseStatus
	{
		Success,
		SuccessWithStale,
		NotAuthorized,
		InternalError
	}

	public enum QuestUiResult
	{
		UserCanceled,
		NotAuthorized
	}

	public enum QuestClaimMilestoneStatus
	{
		Success,
		NotAuthorized,
		MilestoneClaimFailed
	}

	public enum MilestoneState
	{
		NotCompleted,
		CompletedNotClaimed
	}

	public enum QuestState
	{
	}

	public interface IQuestMilestone
	{
		string Id { get; }
		string EventId { get; }
		string QuestId { get; }
		ulong CurrentCount { get; }
		ulong TargetCount { get; }
		byte[] CompletionRewardData { get; }
		MilestoneState State { get; }
	}

	public interface IQuest
	{
		string Id { get; }
		string Name { get; }
		string BannerUrl { get; }
		string IconUrl { get; }
		DateTime StartTime { get; }
		DateTime ExpirationTime { get; }
		DateTime? AcceptedTime { get; }
		IQuestMilestone Milestone { get; }
		QuestState State { get; }
	}

	public static class DradevoPlayGameService
	{
		internal const int iErrorNotSignedIn = -3;

		static bool bSignedIn;

		public static bool IsAuthenticated()
		{
			return bSignedIn && DradevoSessionManager.isOpened();
		}

		// callback(bool, DradevoException)
		public static void SignIn(Delegate callback)
		{
			DradevoDispatch.Post(() =>
			{
				bSignedIn = DradevoSessionManager.isOpened();
				AnswerSignedIn(callback);
			});
		}

		// callback(bool, DradevoException)
		public static void ReportScore(long score, string leaderboardId, Delegate callback)
		{
			PostSignedIn(callback);
		}

		// callback(bool, DradevoException)
		public static void ReportProgress(string achievementId, double progress, Delegate callback)
		{
			PostSignedIn(callback);
		}

		public static void IncrementEvent(string eventId, uint steps)
		{
		}

		// callback(bool, DradevoException)
		public static void ShowAchievementsUI(Delegate callback)
		{
			PostSignedIn(callback);
		}

		// callback(bool, DradevoException)
		public static void ShowLeaderboardUI(string leaderboardId, Delegate callback)
		{
			PostSignedIn(callback);
		}

		// callback(QuestUiResult, IQuest, IQuestMilestone)
		public static void ShowAllQuestsUI(Delegate callback)
		{
			DradevoDispatch.Post(() => DradevoDispatch.Call(callback, IsAuthenticated() ? QuestUiResult.UserCanceled : QuestUiResult.NotAuthorized, null, null));
		}

		// callback(ResponseStatus, IQuest)
		public static void Fetch(DataSource source, string questId, Delegate callback)
		{
			DradevoDispatch.Post(() => DradevoDispatch.Call(callback, IsAuthenticated() ? ResponseStatus.InternalError : ResponseStatus.NotAuthorized, null));
		}

		// callback(QuestClaimMilestoneStatus, IQuest, IQuestMilestone)
		public static void ClaimMilestone(IQuestMilestone milestone, Delegate callback)
		{
			DradevoDispatch.Post(() => DradevoDispatch.Call(callback, IsAuthenticated() ? QuestClaimMilestoneStatus.MilestoneClaimFailed : QuestClaimMilestoneStatus.NotAuthorized, null, null));
		}

		static void PostSignedIn(Delegate callback)
		{
			DradevoDispatch.Post(() => AnswerSignedIn(callback));
		}

		static void AnswerSignedIn(Delegate callback)
		{
			if (IsAuthenticated())
			{
				DradevoDispatch.Call(callback, true, null);
				return;
			}
			DradevoDispatch.Call(callback, false, new DradevoException(iErrorNotSignedIn, "not signed in"));
		}
	}
}
