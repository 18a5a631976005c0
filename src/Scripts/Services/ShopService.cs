using System.Collections.Generic;
using UnityEngine;
using UnityExtensions;

// Products, purchases and receipts through the store (ADAppstoreManager). Only a product that the store
// answers as paid is granted: a costume is unlocked, a Fury upgrade raises the Fury level.
public class ShopService : CSingleton
{
	private const string CostumeSku = "sg.lanmenix.rpsrunner.costume";
	private const string FurySku = "sg.lanmenix.rpsrunner.furyupgrade";

	public static event MXSimpleAction OnStoreLoaded;

	private List<string> m_productIds = new List<string>();
	private Dictionary<string, ADAppstoreItem> m_items = new Dictionary<string, ADAppstoreItem>();
	private bool m_storeLoaded;

	// The products on sale: the costumes and Fury levels that have a price in their tables.
	public void LoadItems()
	{
		m_productIds.Clear();
		foreach (Costume costume in GameStatus.CostumeMap.Values) {
			if (costume.IAP > 0)
				m_productIds.Add(string.Format("{0}{1:000}", CostumeSku, costume.CostumeId));
		}
		foreach (Fury fury in GameStatus.FuryMap.Values) {
			if (fury.IAP > 0)
				m_productIds.Add(FurySku + fury.Level);
		}
	}

	// Asks the store for the products' local prices; the store is loaded once it has answered.
	public void GetLocalizedPrice()
	{
		ADAppstoreManager.RequestProducts(m_productIds.ToArray(), items => {
			foreach (ADAppstoreItem item in items)
				m_items[item.id] = item;
			m_storeLoaded = true;
			OnStoreLoaded.InvokeEvent();
		});
	}

	// A purchase stays cached (PlayerPrefs "iapReceipts") until the store answers it; one left from an earlier
	// session is checked with the store and granted only if the store says it is paid.
	public void LoadCahcedReceipts()
	{
		foreach (string productId in CachedReceipts()) {
			ADAppstoreManager.VerifyReceipt(productId, paid => {
				SetReceiptCached(productId, false);
				if (paid)
					Grant(new string[] { productId });
			});
		}
	}

	public void RestorePurchases()
	{
		ADAppstoreManager.RestorePurchases(productIds => {
			Grant(productIds);
			Service.Get<PopupService>().HideLoading();
		});
	}

	public bool IsStoreLoaded()
	{
		return m_storeLoaded;
	}

	// The store's product, or null when it is not on sale.
	public ADAppstoreItem GetItem(string productId)
	{
		ADAppstoreItem item;
		m_items.TryGetValue(productId, out item);
		return item;
	}

	// callback runs only after a paid purchase (its callers show the bought item).
	public void BuyItem(string productId, MXAction callback)
	{
		GameStatus.InAppPurchasing = true;
		SetReceiptCached(productId, true);
		ADAppstoreManager.Purchase(productId, paid => {
			GameStatus.InAppPurchasing = false;
			SetReceiptCached(productId, false);
			if (!paid) {
				D.Log("Purchase not completed: " + productId);
				return;
			}
			Grant(new string[] { productId });
			callback.InvokeEvent(productId);
		});
	}

	private List<string> CachedReceipts()
	{
		return new List<string>(PlayerPrefs.GetString("iapReceipts", string.Empty).Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
	}

	private void SetReceiptCached(string productId, bool cached)
	{
		List<string> receipts = CachedReceipts();
		receipts.Remove(productId);
		if (cached)
			receipts.Add(productId);
		PlayerPrefs.SetString("iapReceipts", string.Join(",", receipts.ToArray()));
		PlayerPrefs.Save();
	}

	private void Grant(string[] productIds)
	{
		UserProfile self = Service.Get<ProfileService>().Self;
		foreach (string productId in productIds) {
			if (productId.StartsWith(CostumeSku)) {
				int costumeId = int.Parse(productId.Substring(CostumeSku.Length));
				if (!self.unlockedCostumes.Contains(costumeId))
					self.unlockedCostumes.Add(costumeId);
			} else if (productId.StartsWith(FurySku)) {
				self.furyLevel = System.Math.Max(self.furyLevel, int.Parse(productId.Substring(FurySku.Length)));
			}
		}
		if (productIds.Length > 0)
			Service.Get<ProfileService>().SaveProfileLocally();
	}
}
