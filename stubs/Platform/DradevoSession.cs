// Stands in for the platform SDK's sign-in: every log-in opens a guest session whose user key and
// tokens are made from the device id (SystemInfo.deviceUniqueIdentifier), the profile is that
// guest, log-out closes the session, and the click-wrap, EULA and main views answer
// accepted/closed. Answers arrive on a later frame. SessionState, AuthType and the profile view
// type are the game's enums, so they come in as System.Enum and go back by member name.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Welmeza;

public class DradevoException : Exception
{
	readonly int iErrorCode;

	public DradevoException(int errorCode, string errorMessage) : base(errorMessage)
	{
		iErrorCode = errorCode;
	}

	public int getErrorCode()
	{
		return iErrorCode;
	}

	public string getErrorMessage()
	{
		return Message;
	}

	public override string ToString()
	{
		return "DradevoException(" + iErrorCode + ", " + Message + ")";
	}
}

// Callback object of the SDK's native helpers; the game only names it.
public class DradevoRequest
{
}

public class DradevoUser
{
	public enum FriendStatus
	{
	}

	static readonly DradevoUser kInstance = new DradevoUser();

	public static DradevoUser Instance
	{
		get { return kInstance; }
	}

	public LocalUser LocalUser { get; internal set; }

	// Services linked to the account: the guest's own once its profile is loaded.
	public List<string> Services { get; internal set; }
}

public static class DradevoSessionManager
{
	internal const int iErrorSessionClosed = -2;

	static bool bOpened;
	static bool bLoggedIn;

	public static bool isOpened()
	{
		return bOpened;
	}

	public static bool isAlreadyLogin()
	{
		return bLoggedIn;
	}

	public static bool hasAccount()
	{
		return bLoggedIn;
	}

	public static string getAccessToken()
	{
		return bOpened ? "guest-access-" + GuestHash().Substring(0, 32) : string.Empty;
	}

	public static string getRefreshToken()
	{
		return bOpened ? "guest-refresh-" + GuestHash().Substring(32) : string.Empty;
	}

	// Any auth type signs in the device's guest account; callback(SessionState, DradevoException).
	public static void Login(Enum authType, Delegate callback)
	{
		object kOpen = DradevoDispatch.EnumValue(callback, 0, "OPEN");
		DradevoDispatch.Post(() =>
		{
			bOpened = true;
			bLoggedIn = true;
			DradevoDispatch.Call(callback, kOpen, null);
		});
	}

	// callback(SessionState, DradevoException) with CLOSED.
	public static void Logout(Delegate callback)
	{
		object kClosed = DradevoDispatch.EnumValue(callback, 0, "CLOSED");
		DradevoDispatch.Post(() =>
		{
			bOpened = false;
			DradevoUser.Instance.LocalUser = null;
			DradevoUser.Instance.Services = null;
			DradevoDispatch.Call(callback, kClosed, null);
		});
	}

	// callback(bool, DradevoException): loads the guest's profile into DradevoUser.Instance.
	public static void GetProfile(Delegate callback)
	{
		DradevoDispatch.Post(() =>
		{
			if (!bOpened)
			{
				DradevoDispatch.Call(callback, false, new DradevoException(iErrorSessionClosed, "session is not open"));
				return;
			}
			DradevoUser.Instance.LocalUser = new LocalUser(GuestUserKey());
			DradevoUser.Instance.Services = new List<string> { "GUEST" };
			DradevoDispatch.Call(callback, true, null);
		});
	}

	// The terms are accepted: callback(bool, DradevoException) with true.
	public static void ShowClickWrap(Delegate callback)
	{
		DradevoDispatch.Post(callback, true, null);
	}

	// For callers that pass a parameterless anonymous method.
	public static void ShowClickWrap(Action<bool, DradevoException> callback)
	{
		ShowClickWrap((Delegate)callback);
	}

	// The main view closes at once and reports it as the SDK's native event.
	public static void ShowDradevoMain()
	{
		DradevoManager.RaiseNativeEvent("OnClosedMain");
	}

	public static void ShowEULA()
	{
	}

	public static void ShowViewByType(Enum viewType)
	{
	}

	public static void HideDradevoStart()
	{
	}

	static string GuestHash()
	{
		byte[] arHash = SHA256.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier));
		return Convert.ToHexString(arHash).ToLowerInvariant();
	}

	static int GuestUserKey()
	{
		int iKey = Convert.ToInt32(GuestHash().Substring(0, 7), 16);
		return iKey == 0 ? 1 : iKey;
	}
}

namespace Welmeza
{
	public class LocalUser
	{
		public readonly int userKey;

		internal LocalUser(int iUserKey)
		{
			userKey = iUserKey;
		}
	}
}
