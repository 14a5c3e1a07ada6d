/*
 * Serializable store of item counts keyed by ItemName. A missing item reads as zero, gaining a
 * missing item adds a new entry, and using an item that was never gained does nothing.
 */
using Obdevia.Games.My90s.Data;

namespace Obdevia.Games.My90s.Player
{
    [System.Serializable]
    public class InventoryData
    {
        public InventoryDictionary MyItemsDictionary;

        public InventoryData()
        {
            MyItemsDictionary = new InventoryDictionary();
        }

        public int ItemCount(ItemName itemName)
        {
            if (!MyItemsDictionary.ContainsKey(itemName)) return 0;
            return MyItemsDictionary[itemName].Count;
        }

        /// <summary>
        /// Counts accumulate; for example, GainItem(Eraser, 3) called twice leaves a count of 6.
        /// </summary>
        public void GainItem(ItemName itemName, int count)
        {
            if (MyItemsDictionary.ContainsKey(itemName))
            {
                MyItemsDictionary[itemName].Count += count;
            }
            else
            {
                InventoryItem newItem = new InventoryItem
                {
                    Count = count
                };

                MyItemsDictionary.Add(itemName, newItem);
            }
        }

        /// <summary>
        /// Subtracts from an existing entry only; absent items are left absent.
        /// </summary>
        public void UseItem(ItemName itemName, int count = 1)
        {
            if (MyItemsDictionary.ContainsKey(itemName))
            {
                MyItemsDictionary[itemName].Count -= count;
            }
        }
    }

    /// <summary>
    /// Fixes the key and value types of the dictionary in a named, serializable subclass.
    /// </summary>
    [System.Serializable]
    public class InventoryDictionary : SerializableDictionary<ItemName, InventoryItem>
    {

    }

    [System.Serializable]
    public class InventoryItem
    {
        public int Count;
    }
}
