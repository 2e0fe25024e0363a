/*
 * Scene component that holds the inventory and shop item tables and offers linear lookups by id
 * and by price id, which the billing code uses. On Awake it registers itself as Context.UncleBill,
 * creates and loads the wallet, prepares the store and gives inventory items Chinese names. Once
 * the wallet is loaded, it is saved on pause and on quit.
 */
using System;
using PriveLio;
using UnityEngine;
using PriveLio.Store;


public class UncleBillContext : MonoBehaviour 
{
	public InventoryItem[] inventoryItems;
	public ShopItem[] shopItems;

    public PlatformContext.StoreType storeType { get { return Context.BMPlatform.storeType; } }

    /// <summary>
    /// Linear scan that returns the first match or null, so with duplicate ids the earliest entry
    /// wins.
    /// </summary>
    public ShopItem GetShopItemByID(string id)
	{
        foreach (var item in shopItems)
        {
            if (item.id == id)
                return item;
        }
        return null;
	}

    /// <summary>
    /// Matches on GetPriceID, the key that store product ids use, rather than on id.
    /// </summary>
    public ShopItem GetShopItemByPriceID(string id)
    {
        foreach (var item in shopItems)
        {
            if (item.GetPriceID() == id)
                return item;
        }
        return null;
    }

    public InventoryItem GetInventoryItemByID(string id)
	{
        foreach (var item in inventoryItems)
        {
            if (item.id == id)
                return item;
        }
        return null;
	}

    
	void Awake()
	{
		// Registered first, so that the wallet and store setup below can reach this component
		// through Context.
		Context.UncleBill = this;

		WalletInstance wallet = new WalletInstance(this); // just add these behaviors
		Wallet.current = wallet;
		wallet.Load();

        global::PriveLio.Store.UncleBill.PrepareToOpen(null);
        OnChinesization();
    }

    void OnApplicationPause(bool pause)
    {
        // Saving only after the wallet has loaded keeps an unloaded wallet from overwriting saved
        // data.
        if (pause && Wallet.current != null && Wallet.current.loaded)
        {
            Wallet.Save();
        }
    }

    void OnApplicationQuit()
    {
        if (Wallet.current != null && Wallet.current.loaded)
        {
            Wallet.Save();
        }
    }



    /// <summary>
    /// Replaces the English names of seven known inventory items with Chinese ones in place and
    /// leaves other names unchanged.
    /// </summary>
    private void OnChinesization()//采用中文
    {
        Debug.Log("dev--初始化奖励字体==" + inventoryItems.Length);
        foreach (InventoryItem inventory in inventoryItems)
        {
            if (inventory.name.Equals("Coin"))
            {
                inventory.name = "金币";
            }
            if (inventory.name.Equals("Rainbow"))
            {
                inventory.name = "彩虹";
            }
            if (inventory.name.Equals("Fire"))
            {
                inventory.name = "火焰";
            }
            if (inventory.name.Equals("Lightning"))
            {
                inventory.name = "闪电";
            }
            if (inventory.name.Equals("Firecracker"))
            {
                inventory.name = "爆竹";
            }
            if (inventory.name.Equals("Superguide"))
            {
                inventory.name = "超级指南";
            }
            if (inventory.name.Equals("Beginner"))
            {
                inventory.name = "初学";
            }
        }
    }
}
