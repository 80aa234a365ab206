// Stand-in for the Soomla store. It answers unpaid: no balance, a purchase is refused, a restore
// finds nothing. Only a test's own call to GiveItem sets a balance.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    public class PurchasableVirtualItem { }

    public class InsufficientFundsException : Exception
    {
        public InsufficientFundsException(string itemId) : base("Not bought: " + itemId) { }
    }

    public static class StoreEvents
    {
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
        public static Action<bool> OnRestoreTransactionsFinished = delegate { };
    }

    public static class StoreInventory
    {
        static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

        public static int GetItemBalance(string itemId)
        {
            int balance;
            return balances.TryGetValue(itemId, out balance) ? balance : 0;
        }

        public static void GiveItem(string itemId, int amount) { balances[itemId] = GetItemBalance(itemId) + amount; }

        /// <summary>No market is reached here, so every purchase is refused.</summary>
        public static void BuyItem(string itemId)
        {
            throw new InsufficientFundsException(itemId);
        }
    }

    public static class SoomlaStore
    {
        /// <summary>Nothing was bought before, so the restore finishes with nothing restored.</summary>
        public static void RestoreTransactions()
        {
            StoreEvents.OnRestoreTransactionsFinished(true);
        }
    }
}
