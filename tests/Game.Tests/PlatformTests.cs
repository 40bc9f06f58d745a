using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Welmeza.Billing;
using Xunit;

public class PlatformTests : IDisposable
{
	readonly string strRoot = Path.Combine(Path.GetTempPath(), "platform-tests-" + Guid.NewGuid().ToString("N"));

	public PlatformTests()
	{
		UnityHost.Init(strRoot);
	}

	public void Dispose()
	{
		UnityHost.Init(strRoot);
		Directory.Delete(strRoot, true);
	}

	// The cash shop's path: the product query must let the purchase go ahead, and the purchase
	// must come back on a later frame without a payment key and with the SDK's error.
	[Fact]
	public void CashShopPurchaseEndsUnpaid()
	{
		DradevoInventory kInventory = null;
		DradevoException kQueryError = new DradevoException(0, "not answered");
		DradevoInAppManager.QueryInventory(new List<string> { "diamond_60" }, (DradevoInventory inventory, DradevoException exception) =>
		{
			kInventory = inventory;
			kQueryError = exception;
		});
		UnityHost.RunFrame();
		Assert.NotNull(kInventory);
		Assert.Empty(kInventory.getInventory());
		Assert.Null(kQueryError);

		bool bAnswered = false;
		string strPaymentKey = "not answered";
		DradevoException kBuyError = null;
		DradevoInAppManager.BuyItem("diamond_60", 1200, "inapp", (paymentKey, exception) =>
		{
			bAnswered = true;
			strPaymentKey = paymentKey;
			kBuyError = exception;
		});
		Assert.False(bAnswered);
		UnityHost.RunFrame();
		Assert.True(bAnswered);
		Assert.Null(strPaymentKey);
		Assert.NotNull(kBuyError);
	}
}
