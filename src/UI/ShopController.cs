/*
 * Drives the shop panel: Start gives every sell item the same two callbacks from this controller
 * and wires the close button. Show refreshes the money and inventory labels and fires the
 * animator's "Show" trigger, and a successful purchase refreshes the same labels. When a purchase
 * is short of money, NotEnoughMoney opens the low-fund dialog, whose ad callback spawns a floating
 * "+ amount" label near the balance and refreshes the balance text 0.8 s later.
 */
using System.Collections.Generic;
using TMPro;
using Obdevia.Games.My90s.Core;
using Obdevia.Games.My90s.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Obdevia.Games.My90s.UI
{
    public class ShopController : ISingleton<ShopController>
    {
        /// <summary>
        /// Both labels are read fresh from GameBaseData and the inventory, so the panel shows
        /// current values each time Show runs.
        /// </summary>
        private void ResetSelf()
        {
            UpdateMoneyBalanceText();
            UpdateInventoryText();
        }

        public Animator MyAnimator;
        public TextMeshProUGUI MoneyText;
        public TextMeshProUGUI EraserInventoryCountText;
        public TextMeshProUGUI MemoryBreadInventoryCountText;

        public List<ShopSellItem> SellItems;

        public Button CloseShopButton;

        void Start()
        {
            foreach (ShopSellItem item in SellItems)
            {
                item.InitialiseInfo();
                item.SetPurchaseButton(NotEnoughMoney, PurchaseSuccess);
            }

            // Close runs in this order: close sound, hide animation, then
            // GameController.BackFromShop.
            CloseShopButton.onClick.AddListener(() =>
            {
                SoundRoom.Instance.PlayCloseSFX();
                Hide();
                GameController.Instance.BackFromShop();
            });
        }

        public void Show()
        {
            ResetSelf();
            MyAnimator.SetTrigger("Show");
        }

        public void Hide()
        {
            MyAnimator.SetTrigger("Hide");
        }

        public void NotEnoughMoney()
        {
            UIDialogControl.Instance.OpenLowFundDialog(null, () =>
            {
                Transform awardVFX =
                    Warehouse.Instance.GetStockEntity(StockTable.Components.NumberIncrement);
                // The text is written on the stock entity before it is cloned, so the clone
                // carries the "+ amount" text.
                awardVFX.GetComponentInChildren<TextMeshProUGUI>().text =
                    "+ " + GameUtility.MoneyToString(AdController.Instance.AdAwardAmount);
                Transform awardTransform =
                    Instantiate(awardVFX, MoneyText.transform.parent, false);
                // The label is parented next to the money text, so the 20-unit downward offset is
                // in the same coordinate space.
                awardTransform.GetComponent<RectTransform>().anchoredPosition =
                    MoneyText.rectTransform.anchoredPosition + new Vector2(0, -20f);
                Destroy(awardTransform.gameObject, 1.5f);

                // Invoke looks the method up by its name string, so renaming
                // UpdateMoneyBalanceText breaks this call without a compile error.
                Invoke("UpdateMoneyBalanceText", 0.8f);
            });
        }

        /// <summary>
        /// ShopSellItem calls this after it has already deducted the price and added the item.
        /// </summary>
        public void PurchaseSuccess()
        {
            UpdateMoneyBalanceText();
            UpdateInventoryText();
        }

        private void UpdateMoneyBalanceText()
        {
            MoneyText.text = GameUtility.MoneyToString(GameBaseData.Instance.MoneyBalance);
        }

        private void UpdateInventoryText()
        {
            EraserInventoryCountText.text = "x " + Player.Inventory.Instance.GetEraserInventoryCount();
            MemoryBreadInventoryCountText.text = "x " + Player.Inventory.Instance.GetMemoryBreadInventoryCount();
        }
    }
}
