/*
 * Keeps the player's item counts in a list and applies gains, uses and refunds to them. The counts
 * are stored under the PlayerPrefs key wallet_inventory as a JSON array of alternating ids and
 * counts. Load must run first, since every accessor logs an error while unloaded. A count of
 * int.MaxValue or below zero means infinite: gains and uses leave it as it is, and Use returns
 * true for it. Gains are logged through DWATTHelper as buys or earns, chosen by the where tag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace PriveLio
{
	public class WalletInstance
	{
		//********************************************************************
		//
		// member variables
		//
		//********************************************************************
        // inventory
        private UncleBillContext _cntx;
		/// <summary>
		/// Starts with one entry per consumable catalogue item; other items are added on first
		/// load, gain or reward.
		/// </summary>
		private List< InventoryItem > _items = new List< InventoryItem >();
		private bool _loaded = false;
		public bool loaded { get { return _loaded; } }

        /// <summary>
        /// Leaves _loaded false, so Save refuses to write until Load has run.
        /// </summary>
        public WalletInstance( UncleBillContext cntx ){
            _cntx = cntx;
			_loaded = false;
            foreach( var item in _cntx.inventoryItems ){
                if( item.consumable ){
                    _items.Add( new InventoryItem( item.id ) );
                }
            }
        }

		public List< InventoryItem > inventory
		{
            get { 
				if( ! _loaded )
				{
					Debug.LogError("Accessing Unloaded Wallet");
				}
				return _items;                                                                                                                
			}				                                                                                                                   
        }
		
		/// <summary>
		/// Reads pairs from the flat list, so ["gem", 5, "coin", 120] sets gem to 5 and coin to
		/// 120. Each pair fires a change event carrying the absolute count, not a delta. Ids
		/// missing from both the wallet and the catalogue are skipped with a warning. The
		/// loading-done event fires even when the list is null.
		/// </summary>
		void loadInternal( ArrayList newInventory )
		{
			if( newInventory != null )
			{
				string itemId;
				int itemCount;
				// Steps by two because ids and counts alternate, matching the order Save writes
				// them in.
				for( int i = 0; i < newInventory.Count; i += 2 )
				{
					itemId    = newInventory[i] as string;
					// Convert.ToInt32 accepts whichever numeric type the JSON decoder produced for
					// the count.
					itemCount = Convert.ToInt32( newInventory[i+1] );

					var newItem = Get ( itemId );

					if( newItem == null )
					{
						var copy = _cntx.GetInventoryItemByID( itemId );
						if( copy != null ){
							newItem = new InventoryItem( itemId );
							_items.Add( newItem );
						}
						else {
                            Debug.LogWarning( "Wallet.Load ItemID Not Found : " + itemId );
							continue;
						}
                        
					}
					
					newItem.count = itemCount;
                    PriveLio.Wallet.FireItemChangedEvent(newItem, itemCount);
				}
            }
            else{
                Debug.LogWarning( "Error loading wallet_inventory" );
            }
			PriveLio.Wallet.FireLoadingDoneEvent();	
		}
		
		public bool Load()
		{
			// Set before reading so that Get inside loadInternal does not log the unloaded error.
			// It stays true even when the stored string does not parse.
			_loaded = true;

			var content = PlayerPrefs.GetString( "wallet_inventory" );
			
			var newInventory = content.arrayListFromJson();

            loadInternal(newInventory);
		
			return _loaded;
		}
		
		/// <summary>
		/// Writes every entry, zero counts included, in the id,count order that loadInternal reads
		/// back, then flushes PlayerPrefs to disk.
		/// </summary>
		public bool Save()
		{
			if( ! _loaded )
			{
				Debug.LogError("Can't Save non initialized Wallet");
				return false;
			}
			
			var newInventory = new ArrayList();
			
			foreach( var item in _items )
			{
				newInventory.Add( item.id );
				newInventory.Add( item.count );
			}
			
			var stringized = MiniJSON.jsonEncode( newInventory );
			
			PlayerPrefs.SetString( "wallet_inventory", stringized );
		
			PlayerPrefs.Save();
			
			return true;
		}

		//********************************************************************
		//
		// member methods
		//
		//********************************************************************
		public InventoryItem Get( string id )
		{
			if( ! _loaded )
			{
				Debug.LogError("Accessing Unloaded Wallet");
			}
			return _items.Find ( item => item.id == id );
		}
		
		public int GetItemCount( string id )
		{
			if( ! _loaded )
			{
				Debug.LogError("Accessing Unloaded Wallet");
			}
			var targetItem = _items.Find( item => item.id == id );
            if( targetItem == null ) { return 0; }
            return targetItem.count;
		}

        /// <summary>
        /// For each reward of the shop item, an infinite reward overwrites the count with its own
        /// value. A finite reward is added unless the owned item is already infinite: owning 3 and
        /// gaining a reward of 2 leaves 5, and the event carries 2.
        /// </summary>
        public void Gain( ShopItem newItem, string where )
        {
            if (!_loaded)
            {
                Debug.LogError("Accessing Unloaded Wallet");
            }

            Debug.Log("wallet.Gain : " + newItem.id);

            InventoryItem foundItem = null;
            foreach (var r in newItem.rewards)
            {
                foundItem = r.GetItem();
                if (foundItem == null)
                {
                    foundItem = new InventoryItem(r.itemId);
                    _items.Add(foundItem);
                }

                if (r.IsInfinite)
                {
                    foundItem.count = r.count;
                }
				else if( ! foundItem.IsInfinite )
				{
                    foundItem.count += r.count;
				}
                PriveLio.Wallet.FireItemChangedEvent(foundItem, r.count);

                // iap and recovery are logged as buys, restore is not logged at all, and anything
                // else, null included, is logged as an earn.
                if (where == "iap" || where == "recovery")
                {
                    DWATTHelper.logItemBuy(foundItem.id, r.count, foundItem.count, where);
                }
                else if (where != "restore")
                {
                    DWATTHelper.logItemEarn(foundItem.id, r.count, foundItem.count, where);
                }
            }
        }
		
        /// <summary>
        /// Undoes a shop gain without creating missing items. A finite reward is subtracted and
        /// floored at zero, so owning 1 and refunding 2 leaves 0. An infinite reward resets the
        /// count to the catalogue value.
        /// </summary>
        public void Refund( ShopItem newItem )
        {
            if (!_loaded)
            {
                Debug.LogError("Accessing Unloaded Wallet");
            }

            Debug.Log("wallet.Refund : " + newItem.id);

            InventoryItem foundItem = null;
            foreach( var r in newItem.rewards )
            {
                foundItem = r.GetItem();
                if (foundItem == null)
                {
                    continue;
                }

                if (r.IsInfinite)
                {
                    var copy = _cntx.GetInventoryItemByID( r.itemId );
                    if( copy != null )
                    {
                        foundItem.count = copy.count;
                    }
                }
				else if( ! foundItem.IsInfinite )
				{
					foundItem.count = Mathf.Max( foundItem.count - r.count, 0 );
				}
                PriveLio.Wallet.FireItemChangedEvent(foundItem, -r.count);
            }
        }

        /// <summary>
        /// Unlike the shop version, only iap is logged as a buy here, and the count is left
        /// untouched when the item is infinite.
        /// </summary>
        public void Gain(string inventoryItemId, int count, string where)
        {
            if( ! _loaded )
			{
				Debug.LogError("Accessing Unloaded Wallet");
			}
			
			Debug.Log("wallet.Gain : " + inventoryItemId + "  count:" + count);

			InventoryItem item = Get( inventoryItemId );
			
			if( item == null )
			{
				item = new InventoryItem( inventoryItemId );

				_items.Add( item );
			}

			if( ! item.IsInfinite )
			{			
				item.count += count;
			}
            PriveLio.Wallet.FireItemChangedEvent(item, count);

            if (where == "iap")
            {
                DWATTHelper.logItemBuy(item.id, count, item.count, where);
            }
            else if (where != "restore")
            {
                DWATTHelper.logItemEarn(item.id, count, item.count, where);
            }
        }
		
        /// <summary>
        /// Returns false for an unknown id or a zero count and true otherwise. Infinite items are
        /// never decremented.
        /// </summary>
        public bool Use( string id, int count, string where )
        {
            if( ! _loaded )
			{
				Debug.LogError("Accessing Unloaded Wallet");
			}
            
			InventoryItem item = Get( id );
			
			if( item == null )
			{
				Debug.LogError ( "Wallet Error : Use of non-existing item [" + id + "]" );
				return false;
			}

			if( item.count == 0 )
			{
				return false;
			}
			
            if( item.IsInfinite )
			{
				return true;
				// no-nothing
			}
			else 
			{
				item.count -= count;
				item.count  = Mathf.Max( 0, item.count );
                PriveLio.Wallet.FireItemChangedEvent(item, -count);

                PriveLio.Diagnostics.Debugger.Assert(where != "iap", "WalletInstance.Use where is iap!!");
                DWATTHelper.logItemUse(item.id, count, item.count, where);

                return true;
			}
        }


        public bool hasNonConsumable
		{
			get
			{
				foreach( var item in _items )
				{
					if( item.consumable == false && item.count > 0 )
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Copies the PlayerPrefs wallet_balance into the item only while its count is zero, so a
		/// repeat call after a non-zero count does nothing.
		/// </summary>
		public void MigrationFromBalanceToInventory( string inventoryItemId )
		{
			InventoryItem item = Get( inventoryItemId );
			Diagnostics.Debugger.Assert( item != null, "MigrationFromBalanceToInventory : you must prepare Inventory Item at Context _ Id : " + inventoryItemId );
			if( item.count != 0 )
			{
				Diagnostics.Debugger.Log( "MigrationFromBalanceToInventory : inventoryItemId Already exist _ now count is : " + item.count );
				return;
			}
			Diagnostics.Debugger.Assert( item.consumable, "MigrationFromBalaceToInventory : plz set GameMoney's consumable to true " );
			
			item.count += PlayerPrefs.GetInt ( "wallet_balance" );
	    	
		}
	}
}
