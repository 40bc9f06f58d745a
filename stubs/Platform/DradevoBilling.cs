// Stands in for the platform SDK's billing: setup succeeds, the inventory and the restore list are
// empty, and every purchase, gift and promotion answers unpaid (a DradevoException) on a later
// frame. Only a test may make them answer paid, through TestPaymentKey, which is internal to this
// assembly and visible to the test project alone.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game.Tests")]

namespace Welmeza.Billing
{
	public static class DradevoInAppRequest
	{
		internal const int iErrorUnpaid = -1;

		// Set only by tests: the payment key that purchases and promotions then answer with.
		internal static string TestPaymentKey { get; set; }

		// callback(bool, DradevoException)
		public static void RequestStartSetup(string userKey, Delegate callback)
		{
			DradevoDispatch.Post(callback, true, null);
		}

		// callback(List<string>, DradevoException) or callback(DradevoInventory, DradevoException)
		public static void RequestQueryInventory(List<string> skus, Delegate callback)
		{
			object kInventory = null;
			if (callback != null)
			{
				Type kType = DradevoDispatch.ParameterType(callback, 0);
				kInventory = kType == typeof(DradevoInventory) ? new DradevoInventory() : new List<string>();
			}
			DradevoDispatch.Post(callback, kInventory, null);
		}

		// callback(string paymentKey, DradevoException)
		public static void RequestBuyItem(string sku, int price, string itemInfo, string toUserKey, Delegate callback)
		{
			AnswerPayment(callback, "purchase of " + sku);
		}

		// callback(string paymentKey, DradevoException)
		public static void RequestPromotionItem(string userKey, Delegate callback)
		{
			AnswerPayment(callback, "promotion");
		}

		// callback(List<string> paymentKeys, DradevoException)
		public static void RequestRestoreItems(Delegate callback)
		{
			DradevoDispatch.Post(callback, new List<string>(), null);
		}

		static void AnswerPayment(Delegate callback, string strWhat)
		{
			string strKey = TestPaymentKey;
			if (strKey != null)
			{
				DradevoDispatch.Post(callback, strKey, null);
				return;
			}
			DradevoDispatch.Post(callback, null, new DradevoException(iErrorUnpaid, "unpaid: no store payment for " + strWhat));
		}
	}

	public static class DradevoConfig
	{
		static readonly DradevoStore kStore = new DradevoStore();

		public static DradevoStore getStroe()
		{
			return kStore;
		}
	}

	// Payments go through the store, not an agency.
	public class DradevoStore
	{
		public DradevoPaymentType getPaymentType()
		{
			return new DradevoPaymentType("STORE");
		}
	}

	// The game's PaymentType is declared above this assembly, so the store's payment type compares
	// with it by member name.
	public struct DradevoPaymentType
	{
		readonly string strName;

		internal DradevoPaymentType(string strPaymentName)
		{
			strName = strPaymentName;
		}

		public static bool operator ==(DradevoPaymentType kType, Enum kGamePaymentType)
		{
			return kGamePaymentType != null && kType.strName == kGamePaymentType.ToString();
		}

		public static bool operator !=(DradevoPaymentType kType, Enum kGamePaymentType)
		{
			return !(kType == kGamePaymentType);
		}

		public override bool Equals(object obj)
		{
			return obj is Enum kEnum && this == kEnum;
		}

		public override int GetHashCode()
		{
			return strName.GetHashCode();
		}
	}

	public class DradevoInventory
	{
		readonly List<DradevoInAppItem> ltItems = new List<DradevoInAppItem>();

		public List<DradevoInAppItem> getInventory()
		{
			return ltItems;
		}
	}

	public class DradevoInAppItem
	{
	}
}
