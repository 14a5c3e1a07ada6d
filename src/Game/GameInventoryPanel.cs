/*
 * Drives the in-game item panel for the eraser (index 0) and memory bread (index 1). Setup caches
 * the inventory counts and binds the item buttons. A tap on an item either shakes it, when there
 * is none left or GamePlayController refuses it, or fills in the expanded panel and opens it.
 * Confirming uses the item from Inventory, refreshes the counts and then calls the callback given
 * to Setup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Obdevia.Games.My90s.Player;
using System;
using Obdevia.Games.My90s.Core;
using DG.Tweening;

namespace Obdevia.Games.My90s.Game {
	public class GameInventoryPanel : MonoBehaviour {

		public Animator MyAnimator;
		public TextMeshProUGUI Item1InventoryCountText;
		public TextMeshProUGUI Item2InventoryCountText;
		public Image Item1ButtonImage;
		public Image Item2ButtonImage;
		public Button UseItem1Button;
		public Button UseItem2Button;
		private Action _onUseItem1;
		private Action _onUseItem2;

		public Image ItemImage;
		public TextMeshProUGUI ItemTitleText;
		public TextMeshProUGUI ItemDescriptionText;
		public Button CancelUseButton;
		public Button ConfirmUseButton;

		/// <summary>
		/// Copies of the Inventory counts, refreshed by UpdateCount; the button handlers read these
		/// copies, not Inventory.
		/// </summary>
		private int EraserInventoryCount;
		private int MemoryBreadInventoryCount;

		/// <summary>
		/// Removes old listeners before adding, so calling Setup again does not stack handlers.
		/// </summary>
		public void Setup(Action onEraserClicked, Action onMemoryBreadClicked) {
			UpdateCount();
			_onUseItem1 = onEraserClicked;
			_onUseItem2 = onMemoryBreadClicked;
			UseItem1Button.onClick.RemoveAllListeners();
			UseItem1Button.onClick.AddListener(() => {
				// A zero count or a refusal from the controller only shakes the icon; the panel
				// stays closed.
				if (EraserInventoryCount == 0 || (!GamePlayController.Instance.CanUseEraser())) {
					PlayUnusableEffect(UseItem1Button, Item1ButtonImage);
					return;
				}
				InitExpandInterface(0);
				Expand();
			});
			UseItem2Button.onClick.RemoveAllListeners();
			UseItem2Button.onClick.AddListener(() => {
				if (MemoryBreadInventoryCount == 0 || (!GamePlayController.Instance.CanUseMemoryBread())) {
					PlayUnusableEffect(UseItem2Button, Item2ButtonImage);
					return;
				}
				InitExpandInterface(1);
				Expand();
			});
		}

		public void Show() {
			MyAnimator.SetTrigger("Show");
		}

		public void Hide() {
			MyAnimator.SetTrigger("Hide");
		}

		void PlayUnusableEffect(Button button, Image itemIcon) {
			// Keeps the button disabled during the 0.3 s shake, so repeated taps cannot start
			// overlapping shakes.
			button.interactable = false;
			itemIcon.rectTransform.DOShakeAnchorPos(0.3f, new Vector2(4, 0), 30, 30, false, true).OnComplete(() => {
				button.interactable = true;
			});
		}

		void Expand() {
			SoundRoom.Instance.PlayGenericButtonClickSFX();
			MyAnimator.SetTrigger("Expand");
		}

		void Collapse() {
			MyAnimator.SetTrigger("Collapse");
		}

		/// <summary>
		/// Both buttons are cleared first, so only the chosen item's confirm action runs; any index
		/// other than 0 or 1 leaves confirm with no listener.
		/// </summary>
		void InitExpandInterface(int itemIndex) {
			CancelUseButton.onClick.RemoveAllListeners();
			ConfirmUseButton.onClick.RemoveAllListeners();
			CancelUseButton.onClick.AddListener(() => {
				SoundRoom.Instance.PlayCloseSFX();
				Collapse();
			});

			InventoryItemInfo inventoryInfo = Inventory.Instance.GetInventoryItemInfo(itemIndex);
			ItemTitleText.text = inventoryInfo.Title;
			ItemDescriptionText.text = inventoryInfo.Description;

			if (itemIndex == 0) {
				ItemImage.sprite = Item1ButtonImage.sprite;
				ConfirmUseButton.onClick.AddListener(() => {
					SoundRoom.Instance.PlayGenericButtonClickSFX();
					Collapse();
					// The item is taken from Inventory before UpdateCount, so the new count shows
					// before the gameplay callback runs.
					Inventory.Instance.UseEraser();
					UpdateCount();
					_onUseItem1();
				});
			}

			if (itemIndex == 1) {
				ItemImage.sprite = Item2ButtonImage.sprite;
				ConfirmUseButton.onClick.AddListener(() => {
					SoundRoom.Instance.PlayGenericButtonClickSFX();
					Collapse();
					Inventory.Instance.UseMemoryBread();
					UpdateCount();
					_onUseItem2();
				});
			}
		}

		void UpdateCount() {
			EraserInventoryCount = Inventory.Instance.GetEraserInventoryCount();
			MemoryBreadInventoryCount = Inventory.Instance.GetMemoryBreadInventoryCount();
			// Shows the count as "x " followed by the number, e.g. "x 3".
			Item1InventoryCountText.text = "x " + EraserInventoryCount;
			Item2InventoryCountText.text = "x " + MemoryBreadInventoryCount;
		}
	}

}
