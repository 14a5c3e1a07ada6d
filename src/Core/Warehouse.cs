/*
 * Keeps a registry of prefabs keyed by StockTable enum values. The constructor lists each key's
 * Resources path, and Start loads them into Stock objects one per frame. GetStockEntity returns
 * the loaded prefab's Transform. It returns null before Start runs or while a key is still waiting
 * to load, so early callers must handle null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Obdevia.Games.My90s.Core
{


    public class Warehouse : ISingleton<Warehouse>
    {
        /// <summary>
        /// Keys are typed as Enum, so values from the different StockTable enums share one
        /// dictionary.
        /// </summary>
        private readonly Dictionary<Enum, string> _stockAddressList;
        private Dictionary<Enum, Stock> _stockList;

        public Warehouse()
        {
            _stockAddressList = new Dictionary<Enum, string>()
            {
                // System 
                { StockTable.System.SettingsDialog, "Data/Prefabs/System/SYS_SettingsDialog" },
                
                // Dialogs
                { StockTable.Dialogs.QuickInfoDialog, "Data/Prefabs/Dialogs/DLG_QuickInfoDialog" },

                // Prefabs
                { StockTable.Components.NumberIncrement, "Data/Prefabs/Effects/VFX_NumberIncrement" }
            };
        }

        // Start is called before the first frame update
        void Start()
        {
            _stockList = new Dictionary<Enum, Stock>();
            StartCoroutine(CoIndexingStocks());
        }

        private IEnumerator CoIndexingStocks()
        {
            foreach(KeyValuePair<Enum, string> addressPair in _stockAddressList)
            {
                Stock stock = new Stock(addressPair.Value);

                _stockList.Add(addressPair.Key, stock);

                // Loads one prefab per frame instead of all at once.
                yield return null;
            }

            yield return null;
        }

        public Transform GetStockEntity(Enum type)
        {
            if(_stockList == null || !_stockList.ContainsKey(type))
            {
                return null;
            }

            return _stockList[type].Entity;
        }
    }

}
