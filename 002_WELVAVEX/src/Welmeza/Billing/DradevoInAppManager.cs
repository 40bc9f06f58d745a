/*
 * Static entry point for in-app billing: each method forwards its arguments to
 * DradevoInAppRequest, and results come back through the supplied callback instead of a return
 * value. The QueryInventory overloads first check the store's payment type and, for AGENCY, skip
 * the request entirely.
 */
using System.Collections.Generic;

namespace Welmeza.Billing
{
  public class DradevoInAppManager
  {
    // 인앱매니저 스타트업
    public static void StartSetup(string userKey, LDSystem.LDAction<bool, DradevoException> funcCallback)
    {
      DradevoInAppRequest.RequestStartSetup(userKey, funcCallback);
    }

    // 상품 정보 불러오기
    public static void QueryInventory(List<string> skus, LDSystem.LDAction<List<string>, DradevoException> funcCallback)
    {
      // For AGENCY stores the callback gets a null result and a null exception, so callers must
      // accept null inventory without an error.
      if (DradevoConfig.getStroe().getPaymentType() == PaymentType.AGENCY) {
        funcCallback.Invoke(null, null);
        return ;
      }

      DradevoInAppRequest.RequestQueryInventory(skus, funcCallback);
    }

    // 상품 정보 불러오기
    public static void QueryInventory(List<string> skus, LDSystem.LDAction<DradevoInventory, DradevoException> funcCallback)
    {
      if (DradevoConfig.getStroe().getPaymentType() == PaymentType.AGENCY) {
        funcCallback.Invoke(null, null);
        return ;
      }

      DradevoInAppRequest.RequestQueryInventory(skus, funcCallback);
    }

    // 구매하기
    [System.Obsolete("this method is deprecated!!!", true)]
    public static void BuyItem(string sku, int price, LDSystem.LDAction<string, DradevoException> funcCallback)
    {
      // The error flag on Obsolete makes any call to this overload fail to compile.
      DradevoInAppRequest.RequestBuyItem(sku, price, "inapp", string.Empty, funcCallback);
    }

    // 구매하기
    public static void BuyItem(string sku, int price, string itemInfo, LDSystem.LDAction<string, DradevoException> funcCallback)
    {
      // An empty recipient key marks an ordinary purchase; SendPresent uses the same request with
      // a real key.
      DradevoInAppRequest.RequestBuyItem(sku, price, itemInfo, string.Empty, funcCallback);
    }

    // 구매하기(선물)
    public static void SendPresent(string sku, int price, string itemName, string toUserKey, LDSystem.LDAction<string, DradevoException> funcCallback)
    {
      // itemName fills the itemInfo argument position here.
      DradevoInAppRequest.RequestBuyItem(sku, price, itemName, toUserKey, funcCallback);
    }

    // 구매중인 목록 불러오기
    public static void RestoreItems(LDSystem.LDAction<List<string>, DradevoException> funcCallback)
    {
      DradevoInAppRequest.RequestRestoreItems(funcCallback);
    }

    public static void SetPromotionItems(List<string> skus)
    {
      // Synchronous and callback-free, going through the DradevoManager singleton's plugin
      // manager.
      DradevoManager.Instance.PluginManager.SetPromotionItems(skus);
    }

    public static void GetPromotionItem(string userKey, LDSystem.LDAction<string, DradevoException> funCallback)
    {
      DradevoInAppRequest.RequestPromotionItem(userKey, funCallback);
    }
  }
}
