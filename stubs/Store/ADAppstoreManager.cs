// Stand-in for the store plug-in's ADAppstoreManager: lists every product it is asked about on one price tier
// (0.99 USD) and answers every purchase, restore and receipt check unpaid; the requests are recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ADAppstoreManager : MonoBehaviour
{
    private static ADAppstoreManager s_instance;

    /// <summary>What the game asked of the store, one line a request (not the plug-in's API).</summary>
    public static readonly List<string> Requests = new List<string>();

    public static void MakeAlive()
    {
        if (s_instance != null) return;
        s_instance = new GameObject("ADAppstoreManager").AddComponent<ADAppstoreManager>();
        DontDestroyOnLoad(s_instance.gameObject);
    }

    /// <summary>Connects to the store (recorded; the store here is always reachable).</summary>
    public static void Init()
    {
        Requests.Add("Init");
    }

    /// <summary>Answers with the products asked about, each with its price.</summary>
    public static void RequestProducts(string[] ids, Action<ADAppstoreItem[]> callback)
    {
        Requests.Add("RequestProducts " + string.Join(",", ids));
        ADAppstoreItem[] items = new ADAppstoreItem[ids.Length];
        for (int i = 0; i < ids.Length; i++)
            items[i] = new ADAppstoreItem { id = ids[i], formattedPrice = "0.99", currencyCode = "USD" };
        if (callback != null) callback(items);
    }

    /// <summary>Asks to buy a product: never paid here, so the answer is false.</summary>
    public static void Purchase(string id, Action<bool> callback)
    {
        Requests.Add("Purchase " + id);
        if (callback != null) callback(false);
    }

    /// <summary>Restores earlier purchases: there are none, so the answer is an empty list.</summary>
    public static void RestorePurchases(Action<string[]> callback)
    {
        Requests.Add("RestorePurchases");
        if (callback != null) callback(new string[0]);
    }

    /// <summary>Checks a purchase receipt with the store: no receipt is valid here, so the answer is false.</summary>
    public static void VerifyReceipt(string receipt, Action<bool> callback)
    {
        Requests.Add("VerifyReceipt");
        if (callback != null) callback(false);
    }
}
