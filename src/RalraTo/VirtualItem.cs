/*
 * Models one inventory entry with an ID, display text, a type and an integer balance. Give, Take,
 * SetBalance and ResetBalance change the balance and raise one static event shared by every
 * instance, so a single subscriber sees changes to all items.
 */
using System;

namespace RalraTo {

    [Serializable]
    public class VirtualItem {

        /// <summary>
        /// Public so serializers can write them; ItemID and Balance expose them read-only.
        /// </summary>
        public string _itemID;
        public int _balance;

        public string Name;
        public string Description;
        public VirtualItemType ItemType;
        public string OptionalIconID;

        public VirtualItem() {}

        public VirtualItem(string id, string name, string descr, VirtualItemType type, int initBalance, string optionalIconID = "") {
            _itemID = id;
            Name = name;
            Description = descr;
            ItemType = type;
            _balance = initBalance;
            OptionalIconID = optionalIconID;
        }

        public VirtualItem(VirtualItem vi) {
            _itemID = vi.ItemID;
            Name = vi.Name;
            Description = vi.Description;
            ItemType = vi.ItemType;
            _balance = vi._balance;
            OptionalIconID = vi.OptionalIconID;
        }

        public string ItemID {
            get {
                return _itemID;
            }
        }

        public int Balance {
            get {
                return _balance;
            }
        }

        /// <summary>
        /// Currency shares the value of Consumable, so a Currency item compares equal to a
        /// Consumable one.
        /// </summary>
        public enum VirtualItemType {
           Consumable,
           NonConsumable,
           Currency = Consumable
        }

        /// <summary>
        /// Adds without any clamp: on a balance of 5, Give(10) leaves 15 and listeners get (item,
        /// 15, 10).
        /// </summary>
        public void Give (int amt) {
			_balance += amt;
			if(onItemBalanceUpdated != null) {
				onItemBalanceUpdated(this, Balance, amt);
			}
		}

		/// <summary>
		/// Clamps at zero but still reports -amt: with a balance of 3, Take(5) leaves 0 and
		/// listeners get (item, 0, -5).
		/// </summary>
		public void Take (int amt) {
			_balance -= amt;
			if (_balance < 0) {
				_balance = 0;
			}
			if(onItemBalanceUpdated != null) {
				onItemBalanceUpdated(this, Balance, -amt);
			}
		}

		/// <summary>
		/// Negative amounts become zero, listeners get 0 as the added amount, and notify false
		/// skips the event entirely.
		/// </summary>
		public void SetBalance (int amt, bool notify = true) {
			if (amt < 0) {
				amt = 0;
			}
			_balance = amt;

			if (notify) {
				if(onItemBalanceUpdated != null) {
					onItemBalanceUpdated(this, Balance, 0);
				}
			}
		}
		
		public void ResetBalance () {
			_balance = 0;
			if(onItemBalanceUpdated != null) {
				onItemBalanceUpdated(this, Balance, 0);
			}
		}

		public delegate void VirtualItemUpdated (VirtualItem item, int balance, int amtAdded);
		/// <summary>
		/// Static, so subscribing once covers every VirtualItem instance; the item argument tells
		/// them apart.
		/// </summary>
		public static event VirtualItemUpdated onItemBalanceUpdated;

    }
}
