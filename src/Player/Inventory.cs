/*
 * Keeps the player's item counts in memory and on disk. The counts live in an InventoryData loaded
 * at Start, or earlier on first access, from a file under the persistent data path. Every gain or
 * use writes the whole inventory back as JSON through DataBinaryIO. Item titles and descriptions
 * come from two parallel lists indexed by item number.
 */
using Obdevia.Games.My90s.Data;
using System.Collections.Generic;
using UnityEngine;

namespace Obdevia.Games.My90s.Player
{
    public class InventoryItemInfo
    {
        public string Title;
        public string Description;
        
    }

    public class Inventory : ISingleton<Inventory>
    {
        private InventoryData _inventoryData;

        private readonly string FolderPath;
        private readonly string FileName;

        /// <summary>
        /// Parallel to _inventoryItemDescription: entries at the same index describe the same item.
        /// </summary>
        private readonly List<string> _inventoryItemTitle;
        private readonly List<string> _inventoryItemDescription;

        public Inventory()
        {
            FolderPath = "/PlayerData";
            FileName = "Inventory.dat";

            _inventoryItemTitle = new List<string>
            {
                "错误答案橡皮擦",
                "记忆面包"
            };

            _inventoryItemDescription = new List<string>
            {
                "随机去掉关卡中的一个错误答案。\n（只能在当次游戏生效，退出后将会还原）",

                "获得额外一个提示信息。\n（只能在当次游戏生效，退出后将会还原）"
            };
        }

        /// <summary>
        /// Loads on first access, so callers get data even before Start runs.
        /// </summary>
        public InventoryData PlayerInventoryData
        {
            get
            {
                if(_inventoryData == null)
                {
                    LoadInventory();
                }

                return _inventoryData;
            }
        }

        /// <summary>
        /// itemIndex must be below the list length, which is 2 here.
        /// </summary>
        public InventoryItemInfo GetInventoryItemInfo(int itemIndex)
        {
            return new InventoryItemInfo
            {
                Title = _inventoryItemTitle[itemIndex],
                Description = _inventoryItemDescription[itemIndex]
            };
        }


        #region Interface functions
        public int GetEraserInventoryCount()
        {
            return PlayerInventoryData.ItemCount(ItemName.Eraser);
        }

        public void GainEraser(int count)
        {
            PlayerInventoryData.GainItem(ItemName.Eraser, count);
            SaveOrUpdateInventory();
        }

        /// <summary>
        /// Get one eraser from eraser inventory
        /// </summary>
        public void UseEraser()
        {
            // Removes one eraser and writes the file at once.
            PlayerInventoryData.UseItem(ItemName.Eraser, 1);
            SaveOrUpdateInventory();
        }

        public int GetMemoryBreadInventoryCount()
        {
            return PlayerInventoryData.ItemCount(ItemName.MemoryBread);
        }

        public void GainMemoryBread(int count)
        {
            PlayerInventoryData.GainItem(ItemName.MemoryBread, count);
            SaveOrUpdateInventory();
        }

        public void UseMemoryBread()
        {
            PlayerInventoryData.UseItem(ItemName.MemoryBread, 1);
            SaveOrUpdateInventory();
        }

        #endregion

        #region Life cycle
        // Start is called before the first frame update
        void Start()
        {
            LoadInventory();
        }
        #endregion

        #region I/O
        /// <summary>
        /// Creates an empty inventory when none is loaded, then serialises it through the property.
        /// The file is Inventory.dat inside persistentDataPath plus /PlayerData.
        /// </summary>
        private void SaveOrUpdateInventory()
        {
            if (_inventoryData == null)
            {
                _inventoryData = new InventoryData();
            }

            string dataJSON = JsonUtility.ToJson(PlayerInventoryData);

            DataBinaryIO io = new DataBinaryIO(Application.persistentDataPath + FolderPath, FileName);

            io.Save(dataJSON);
        }

        private void LoadInventory()
        {
            DataBinaryIO io = new DataBinaryIO(Application.persistentDataPath + FolderPath, FileName);

            string dataJSON = io.Load<string>();

            // A null result counts as no saved file. SaveOrUpdateInventory creates the empty
            // inventory and writes it, so the next load finds it.
            if (dataJSON == null)
            {
                SaveOrUpdateInventory();
            }
            else
            {
                _inventoryData = JsonUtility.FromJson<InventoryData>(dataJSON);
            }
        }
        #endregion
    }

}
