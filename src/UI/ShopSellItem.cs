/*
 * Represents one shop offer: it fills its labels from the inventory's item info and its own price,
 * and its button checks the balance, deducts the price, grants one unit of the item and sends a
 * business event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Obdevia.Games.My90s.Core;
using Obdevia.Games.My90s.Data;
using Obdevia.Games.My90s.Player;

namespace Obdevia.Games.My90s.UI
{
    public class ShopSellItem : MonoBehaviour
    {
        public ItemName SellItemName;
        public int Price;

        public TextMeshProUGUI PriceText;
        public TextMeshProUGUI Title;
        public TextMeshProUGUI Description;
        public Button PurchaseButton;

        public void InitialiseInfo()
        {
            InventoryItemInfo itemInfo = Player.Inventory.Instance.GetInventoryItemInfo((int)SellItemName);
            Title.text = itemInfo.Title;
            Description.text = itemInfo.Description;
            // Price is held in tenths: Price 25 gives 25 / 10f = 2.5, shown as "￥ 2.50".
            PriceText.text = String.Format("￥ {0:n2}", Price / 10f);
        }

        public void SetPurchaseButton(Action notEnoughMoneyAction = null, Action purchaseSuccessAction = null)
        {
            // Old listeners are removed first, so calling this again replaces the handler instead
            // of stacking a second purchase.
            PurchaseButton.onClick.RemoveAllListeners();
            PurchaseButton.onClick.AddListener(() =>
            {
                // Equal balance is enough: balance 25 and price 25 leave 0.
                if (GameBaseData.Instance.MoneyBalance < Price)
                {
                    notEnoughMoneyAction?.Invoke();
                    return;
                }

                // The price is taken before the switch, so an ItemName other than Eraser or
                // MemoryBread is charged and still reports success, but grants nothing and sends
                // no event.
                GameBaseData.Instance.MoneyBalance -= Price;

                switch (SellItemName)
                {
                    case ItemName.Eraser:
                        Inventory.Instance.GainEraser(1);
                        Business.Instance.SendGenericEvent(Business.BIEvent.OnPurchaseEraser);
                        break;
                    case ItemName.MemoryBread:
                        Inventory.Instance.GainMemoryBread(1);
                        Business.Instance.SendGenericEvent(Business.BIEvent.OnPurchaseMemoryBread);
                        break;
                }

                purchaseSuccessAction?.Invoke();
            });
        }
    }
}
