/*
 * Holds one owned item's key, display name, count and flags. A copy is built from the catalogue
 * entry that Context.UncleBill returns for an id. A count of int.MaxValue, or any count below
 * zero, marks the item as infinite.
 */
using UnityEngine;

namespace PriveLio
{
    [System.Serializable]
    public class InventoryItem
    {
        public string     id;        // unique Key
        public string     name;      // Display Name
        public int        count;     // count of resource
        public bool       consumable;
        public bool       hidden;

        public InventoryItem()
        {
            id         = string.Empty;
            name       = string.Empty;
            count      = 0;
            consumable = false;
            hidden     = true;
        }

        /// <summary>
        /// When a catalogue entry exists, every field is copied from it, and a negative catalogue
        /// count becomes int.MaxValue, so a template count of -1 makes IsInfinite true. Without an
        /// entry only the id is set, so name stays null and hidden stays false.
        /// </summary>
        public InventoryItem(string _id)
        {
            var copy   = Context.UncleBill.GetInventoryItemByID(_id);
            if ( copy == null ) {
                id     = _id;
            }
            else {
                id     = copy.id;
                name   = copy.name;
                consumable = copy.consumable;
                count  = copy.count;
                hidden = copy.hidden;
                if ( copy.count < 0 )
                {
                    count      = int.MaxValue;
                }
                else
                {
                    count  = copy.count;
                }
            }
        }
		
		public bool IsInfinite
		{
			get
			{
				return count == int.MaxValue || count < 0;
			}
		}
    }
}
