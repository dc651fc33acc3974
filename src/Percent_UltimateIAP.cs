/*
 * Runs in-app purchases through the billing client and grants the bought items only after a
 * receipt server confirms them. Start connects the client once. BuyProduct subscribes a finish
 * handler, fills uuid and starts the purchase. A successful finish starts PostReceipt, which posts
 * the purchase data and, on an exact "true" reply, calls inappResult to set the saved flags, hide
 * the matching lobby buttons and report the purchase. Restore reads ownership of the no-ads and
 * double-coin products from the client and applies it only when the player taps Ok. The lobby and
 * the saved data are reached through their static instances.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System;
using System.Collections.Generic;


public class Percent_UltimateIAP : MonoBehaviour
{
    [SerializeField]
    string Url = "https://api.receipts.example/v3/receipt/validation";
    [SerializeField]
    string DevUrl = "https://dev.receipts.example/v3/receipt/validation";
    [SerializeField]
    string gameID = "YOUR_GAME_ID";
    [SerializeField]
    string uuid = "0000";

    /// <summary>
    /// Connects billing once, when this lasting object starts; the result is logged below.
    /// </summary>
    void Start()
    {
        UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
        UM_InAppPurchaseManager.Client.Connect();
    }

   /// <summary>
   /// Only the no-ads and double-coin products are checked here; the upgrade products are not
   /// restored. The flags are written inside the Ok action, so a popup closed through the dismiss
   /// listener shows the message but grants nothing.
   /// </summary>
   public void Restore()
    {
        MNP.ShowPreloader("SYSTEM", "LOADING");
        bool IsPurchased1 = UM_InAppPurchaseManager.Client.IsProductPurchased("whitehole_noads");
        bool IsPurchased2 = UM_InAppPurchaseManager.Client.IsProductPurchased("whitehole_coinx2");
        if (IsPurchased1 || IsPurchased2)
        {
            MNP.HidePreloader();
            MNPopup popup = new MNPopup("SYSTEM", "Restore Complete");
            popup.AddAction("Ok", () => {
                if (IsPurchased1)
                {
                    C_Data.instance.NoAds = true;
                    UI_Lobby.instance.noAdsImage.SetActive(false);
                    UI_Lobby.instance.noAdsText.SetActive(false);
                }
                // Double coin also grants no ads, the same as in inappResult; owning both products
                // just sets the same flags twice.
                if (IsPurchased2)
                {
                    C_Data.instance.NoAds = true;
                    C_Data.instance.CoinDouble = true;
                    UI_Lobby.instance.noAdsImage.SetActive(false);
                    UI_Lobby.instance.noAdsText.SetActive(false);
                    UI_Lobby.instance.coinDouble.SetActive(false);
                }
                Debug.Log("Get Item");
            });
            popup.AddDismissListener(() =>
            {
                Debug.Log("dismiss listener");
            });
            popup.Show();
        }
        else
        {
            MNP.HidePreloader();
            MNPopup popup = new MNPopup("SYSTEM", "You don't have Restore Items");
            popup.AddAction("Ok", () => {
                Debug.Log("Ok action callback");
            });
            popup.AddDismissListener(() =>
            {
                Debug.Log("dismiss listener");
            });
            popup.Show();
        }
    }
    
    /// <summary>
    /// Each call adds OnPurchaseFlowFinishedAction to OnPurchaseFinished, and the handler removes
    /// one copy when a purchase finishes.
    /// </summary>
    public void BuyProduct(string product)
    {
        UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
        // Reset first, so a purchase made when no uuid is stored does not reuse one from an
        // earlier call.
        this.uuid = "0000";
        if (Percent.UUIDLoader.hasUUID())
        {
            this.uuid = Percent.UUIDLoader.tryGetUUID();
        }

        MNP.ShowPreloader("SYSTEM", "LOADING");
        // When the client is not connected, nothing is bought and the call only logs.
        if (UM_InAppPurchaseManager.Client.IsConnected)
        {
            UM_InAppPurchaseManager.Client.Purchase(product);
            Debug.Log("구매 시작 : " + product);
        }
        else
        {
            Debug.Log("Not Connected");
        }
        // The preloader is hidden before this method returns, whichever branch ran.
        MNP.HidePreloader();
    }

    /// <summary>
    /// Applies a verified product id. Every upgrade product also sets NoAds; "whitehole_allupgrade"
    /// calls BuyInApp on every entry of upgradeList, while each single upgrade picks its entries by
    /// enum_name. An id that matches no case changes nothing but still shows the success popup.
    /// </summary>
    private void inappResult(string product)
    {
        switch (product)
        {
            case "whitehole_noads":
                C_Data.instance.NoAds = true;
                UI_Lobby.instance.noAdsImage.SetActive(false);
                UI_Lobby.instance.noAdsText.SetActive(false);
                C_InApp.instance.tracker.triggerInAppPurchase("whitehole_noads");
                break;
            case "whitehole_coinx2":
                C_Data.instance.NoAds = true;
                C_Data.instance.CoinDouble = true;
                UI_Lobby.instance.noAdsImage.SetActive(false);
                UI_Lobby.instance.noAdsText.SetActive(false);
                UI_Lobby.instance.coinDouble.SetActive(false);
                C_InApp.instance.tracker.triggerInAppPurchase("whitehole_coinx2");
                break;
            case "whitehole_allupgrade":
                C_Data.instance.NoAds = true;//광고제거도 구매
                foreach (Upgrade u in C_Data.instance.upgrade.upgradeList)
                {
                    u.BuyInApp(); 
                }
                C_InApp.instance.tracker.triggerInAppPurchase("whitehole_allupgrade");
                break;
            case "whitehole_normal_up":
                C_Data.instance.NoAds = true;
                foreach (Upgrade u in C_Data.instance.upgrade.upgradeList)
                {
                    if (u.enum_name == "NORMAL") u.BuyInApp();
                }
                C_InApp.instance.tracker.triggerInAppPurchase("whitehole_normal_up");
                break;
            case "whitehole_chain_up":
                C_Data.instance.NoAds = true;
                foreach (Upgrade u in C_Data.instance.upgrade.upgradeList)
                {
                    if (u.enum_name == "CHAIN") u.BuyInApp();
                }
                C_InApp.instance.tracker.triggerInAppPurchase("whitehole_chain_up");
                break;
            case "whitehole_splash_up":
                C_Data.instance.NoAds = true;
                foreach (Upgrade u in C_Data.instance.upgrade.upgradeList)
                {
                    if (u.enum_name == "SPLASH") u.BuyInApp();
                }
                C_InApp.instance.tracker.triggerInAppPurchase("whitehole_splash_up");
                break;
            case "whitehole_guide_up":
                C_Data.instance.NoAds = true;
                foreach (Upgrade u in C_Data.instance.upgrade.upgradeList)
                {
                    if (u.enum_name == "GUIDE") u.BuyInApp();
                }
                C_InApp.instance.tracker.triggerInAppPurchase("whitehole_guide_up");
                break;
            case "whitehole_knockback_up":
                C_Data.instance.NoAds = true;
                foreach (Upgrade u in C_Data.instance.upgrade.upgradeList)
                {
                    if (u.enum_name == "NOCKBACK") u.BuyInApp();
                }
                C_InApp.instance.tracker.triggerInAppPurchase("whitehole_knockback_up");
                break;
        }
        // Reached for every id, including ids that matched no case.
        MNP.HidePreloader();
        MNPopup popup = new MNPopup("SYSTEM", "Purchase Success");
        popup.AddAction("Ok", () => {
            Debug.Log("Ok action callback");
        });
        popup.AddDismissListener(() =>
        {
            Debug.Log("dismiss listener");
        });
        popup.Show();

    }

    /// <summary>
    /// Unsubscribing before the branch makes this handler run once per subscription, for success
    /// and failure alike.
    /// </summary>
    void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
    {
        Debug.Log("구매 종료");
        UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;

        if (result.isSuccess)
        {
            // Nothing is granted yet; granting waits for the receipt check in PostReceipt.
            StartCoroutine(PostReceipt(result));
        }
        else
        {
            MNP.HidePreloader();
            Debug.Log("제품 : " + result.product.id + "구매 실패 또는 취소");
        }
    }

    /// <summary>
    /// Posts os, gameId, uuid and payload as form fields; the payload is JSON holding the package
    /// name, SKU and token from the store purchase info.
    /// </summary>
    IEnumerator PostReceipt(UM_PurchaseResult result)
    {
        Debug.Log("영수증 검증 시작");
        string os = "android";

        StringBuilder sb = new StringBuilder();
        sb.Append("{\"packageName\":\"");
        sb.Append(result.Google_PurchaseInfo.PackageName);
        sb.Append("\",\"productId\":\"");
        sb.Append(result.Google_PurchaseInfo.SKU);
        sb.Append("\",\"token\":\"");
        sb.Append(result.Google_PurchaseInfo.Token);
        sb.Append("\"}");

        string payload = sb.ToString();

        WWWForm data = new WWWForm();
        data.AddField("os", os);
        data.AddField("gameId", gameID);
        data.AddField("uuid", uuid);
        data.AddField("payload", payload);

        string url = this.Url;
        if (Debug.isDebugBuild)
            url = this.DevUrl;

        WWW www = new WWW(url, data);
        // The wait loop adds Time.deltaTime each frame and gives up once more than 10 seconds have
        // gathered, so the limit is counted in frame time.
        float timer = 0f;
        bool timedOut = false;

        while (!www.isDone)
        {
            if(timer > 10f)
            {
                MNP.HidePreloader();
                Debug.Log("시간 초과");
                timedOut = true;
                break;
            }
            timer += Time.deltaTime;
            yield return null;
        }
        if (!timedOut)
        {
            // Only reached once isDone is true, so this does not wait for more data.
            yield return www;
        }

        // Only a reply body of exactly "true" counts as verified. A timeout, a request error,
        // "false", "True" or "true " with a trailing space all end here without granting anything.
        if (timedOut || !string.IsNullOrEmpty(www.error) || www.text == null || !www.text.Equals("true"))
        {
            Debug.Log("영수증 비일치");
            www.Dispose();
            MNP.HidePreloader();
            MNPopup popup = new MNPopup("SYSTEM", "Unverified Order");
            popup.AddAction("Ok", () => {
                Debug.Log("Ok action callback");
            });
            popup.AddDismissListener(() =>
            {
                Debug.Log("dismiss listener");
            });
            popup.Show();
            yield break;
        }

        Debug.Log("영수증 일치");
        // Items are granted only on this path, using the product id from the purchase result.
        inappResult(result.product.id);
        www.Dispose();
    }


    void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
    {
        // Unsubscribing here makes this handler log only this one connection attempt.
        UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;
        if (result.isSuccess)
        {
            Debug.Log("Connected");
        }
        else
        {
            Debug.Log("연결 안됨");
        }
    }
}
