/*
 * Base types for the game's HTTP protocol. Request objects carry the session key and transaction
 * id, and they derive their endpoint name from the enclosing type. They also store the loading
 * mode and the reply callback that the network layer uses. Replies carry a result, server time and
 * notification collections.
 */
namespace WELVAVEX
{
	public class ReqBase
	{
		public string appSessionKey; //Unique ID By Login or SignUp
		public long tid;
		protected string url;
		protected System.Action<string> callback;
		protected int iLoading;

		public ReqBase()
		{
			// ReflectedType gives the enclosing class of a nested request, so EFGuideSetStep.Req
			// yields "EFGuideSetStep"; a trailing "Req" is then removed.
			url = GetType().ReflectedType.Name;
            appSessionKey = Singleton<GameManager>.instance.NetdataManager.GetSessionKey();            
            
			string substring = url.Substring(url.Length - 3, 3);
			if (substring == "Req") url = url.Substring(0, url.Length - 3);
		}
		
		public string GetURL(){ return url; }
		public void SetLoading( int iNewLoading ){ iLoading = iNewLoading; }
		public int GetLoading(){ return iLoading; }
		public void SetCallBack( System.Action<string> CallBack ){ callback = CallBack; }
		public System.Action<string> GetCallBack(){ return callback; }
	}

	public class AckBase
	{
		public string result;
		public System.DateTime time;
		public long tid;

		/// <summary>
		/// Unlike the other notify collections, this field has no initializer.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, long> gameNotify;
		public System.Collections.Generic.Dictionary<string, int> dqNotify = new System.Collections.Generic.Dictionary<string, int>();
		public System.Collections.Generic.List<int> acNotify = new System.Collections.Generic.List<int>();

		public System.Collections.Generic.List<FNty> fbNotify = new System.Collections.Generic.List<FNty>();
		public class FNty
		{
			public long uid;
			public string nick;
			public int idx;
		}
	}

	/// <summary>
	/// Adds a clan id to the base request fields.
	/// </summary>
	public class ReqClan : WELVAVEX.ReqBase
	{
		public long clanGid;
	}

}
