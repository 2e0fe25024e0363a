/*
 * Static front door to one WalletInstance. Every call forwards to current and falls back to null,
 * zero or false when none is set. It also raises the item-changed and loading-done events that
 * WalletInstance fires during loads and count changes. Replacing current saves the old instance
 * first if it had finished loading, so its counts reach PlayerPrefs before it is dropped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace PriveLio
{
	public static class Wallet
	{
		//********************************************************************
		//
		// static properties
		//
		//********************************************************************
		private static WalletInstance _current;
		
		/// <summary>
		/// Reading logs an error when no wallet has been assigned but still returns null, and each
		/// forwarding method below checks for that null.
		/// </summary>
		public static WalletInstance current
		{
			get{
                if( _current == null ) { Debug.LogError("Wallet.current is null"); }
				return _current;
			}
			set
			{
				// Only a loaded wallet is saved, because WalletInstance.Save logs an error and
				// returns false while unloaded.
				if( _current != null )
				{
					if( _current.loaded )
					{
						_current.Save();
					}
				}

				_current = value;
			}
		}

		/// <summary>
		/// True only after Load has run on the current instance; unlike current, it never logs when
		/// unset.
		/// </summary>
		public static bool IsValid()
		{
			return (_current != null) && _current.loaded;
		}

		//********************************************************************
		//
		// event handlers
		//
		//********************************************************************
		public static event Action<InventoryItem, int> itemChangedCallback;
		public static event Action loadingDoneCallback;

		/// <summary>
		/// Handlers get the item and the change. For example, Use of one unit passes -1, while
		/// loading passes the absolute count. Nothing fires while no wallet is current.
		/// </summary>
		public static void FireItemChangedEvent(InventoryItem item, int count)
		{
			if( _current != null && itemChangedCallback != null )
			{
				itemChangedCallback(item, count);
			}
		}
		public static void FireLoadingDoneEvent()
		{
			if( _current != null && loadingDoneCallback != null )
			{
				loadingDoneCallback();
			}			
		}

		//********************************************************************
		//
		// load/save
		//
		//********************************************************************
		public static bool Save()
		{
			return (current != null) ? current.Save() : false;
		}


		//********************************************************************
		//
		// member methods
		//
		//********************************************************************
		public static InventoryItem Get( string id )
		{
			return (current != null) ? current.Get( id ) : null;
		}

		public static int GetItemCount( string id )
		{
			return (current != null) ? current.GetItemCount(id) : 0;
		}

        public static void Gain(ShopItem newItem, string where = null)
        {
            if (current != null)
            {
                current.Gain(newItem, where);
            }
        }

		public static void Gain(string inventoryItemId, int count, string where = null)
		{
			if( current != null )
			{
				current.Gain( inventoryItemId, count, where );
			}
		}

        public static bool Use(string id, int count = 1, string where = null)
        {
            return (current != null) ? current.Use(id, count, where) : false;
        }

        public static void Refund(ShopItem newItem)
        {
            if (current != null)
            {
                current.Refund(newItem);
            }
        }

		public static List< InventoryItem > inventory
        {
            get { return ( current != null ) ? current.inventory : null; }
        }
		
		public static bool hasNonConsumable
		{
			get { return ( current != null ) ? current.hasNonConsumable : false; }
		}

		/// <summary>
		/// Forwards to the instance, which copies the stored wallet_balance into the item only
		/// while its count is still zero.
		/// </summary>
		public static void MigrationFromBalanceToInventory( string inventoryItemId )
		{
			if( current != null )
			{
				current.MigrationFromBalanceToInventory( inventoryItemId );
			}
		}
	}
}
