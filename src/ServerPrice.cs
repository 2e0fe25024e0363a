/*
 * Looks up a shop item by ID and returns its serverPrice, or its local price when serverPrice is
 * the empty string.
 */
using System;

using PriveLio;
using static PriveLio.Context;

public static class ServerPrice {
	public static string GetItemPrice( string itemName )
	{
		ShopItem shopItem = Context.UncleBill.GetShopItemByID(itemName);

		string price = shopItem.serverPrice;
			
		if(price.Equals(string.Empty))
		{
			price = shopItem.price;
		}
		
		return price;
	}
}
