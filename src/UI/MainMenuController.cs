/*
 * Controls the main menu as a singleton through ISingleton. Start shows the menu after one second.
 * Show enables the canvas, sets the shop icon from the unlock flag and fires Show triggers; Hide
 * fires Hide triggers and turns the canvas off half a second later. The public button handlers
 * mostly play a click sound, forward to GameController or UIDialogControl, and send an analytics
 * event through Business.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Obdevia.Games.My90s.Core;
using Obdevia.Games.My90s.Data;
using static Obdevia.Games.My90s.Core.Business;

namespace Obdevia.Games.My90s.UI
{
    public class MainMenuController : ISingleton<MainMenuController>
    {
        public Canvas UICanvas;

        [SerializeField] private Button m_NewGameButton;
        [SerializeField] private Button m_ContinueButton;
        [SerializeField] private Button m_RestartButton;

        public Animator MainMenuAnimator;

        public Animator ShopIconAnimator;
        public Image    ShopIconImage;
        public GameObject ShopIconOpenedParent;
        public GameObject ShopIconOpenningParent;

        public MenuCollectionDivider MenuCollectionDivider;

        private void Start()
        {
            // Invoke looks the method up by its string name, so renaming ShowMainMenu makes this
            // call find nothing instead of failing to compile.
            Invoke("ShowMainMenu", 1f);
        }

        private void AnimMainMenuShow()
        {
            UICanvas.enabled = true;
            MainMenuAnimator.gameObject.SetActive(true);

            bool shopUnlocked = GameBaseData.Instance.IsShopUnlocked;
            // While the shop is locked the icon stops receiving raycasts and so cannot be clicked,
            // and the "openning" art is shown in place of the opened art.
            ShopIconImage.raycastTarget = shopUnlocked;

            ShopIconOpenedParent.SetActive(shopUnlocked);
            ShopIconOpenningParent.SetActive(!shopUnlocked);
            
            MainMenuAnimator.SetTrigger("Show");
            ShopIconAnimator.SetTrigger("Show");
        }

        private void AnimMainMenuHide()
        {
            MainMenuAnimator.SetTrigger("Hide");
            ShopIconAnimator.SetTrigger("Hide");
        }

        private void EnableCanvas()
        {
            UICanvas.enabled = true;
        }

        private void DisableCanvas()
        {
            UICanvas.enabled = false;
        }

        public void SetMenuProperty () {
            bool hasRecord = GameBaseData.Instance.HasGameRecord;

            m_NewGameButton.gameObject.SetActive(!hasRecord);
            m_ContinueButton.gameObject.SetActive(hasRecord);
        }

        public void ShowMainMenu()
        {
            // Cancels any pending DisableCanvas from a recent HideMainMenu; without it, a show
            // within half a second of a hide would be followed by the canvas switching off.
            CancelInvoke("DisableCanvas");

            AnimMainMenuShow();
        }
        
        public void HideMainMenu()
        {
            AnimMainMenuHide();
            // The half-second delay lets the Hide animation play before the canvas stops
            // rendering.
            Invoke("DisableCanvas", 0.5f);
        }

        public void BackFromCollectionLobby () {
            // The splash is scheduled on SplashController for 0.8 seconds and the menu for 0.7
            // seconds, so the menu starts to show just before the splash.
            SplashController.Instance.Invoke("ShowSplash", 0.8f);
            Invoke("ShowMainMenu", 0.7f);
            MenuCollectionDivider.CollectionToMainMenu();
        }

        public void EnterCollectionLobby () {
            SoundRoom.Instance.PlayGenericButtonClickSFX();
            GameController.Instance.EnterCollectionLobby();
        }

        public void StartNewGame()
        {
            SoundRoom.Instance.PlayGenericButtonClickSFX();
            GameController.Instance.StartNewGame();
            Business.Instance.SendGenericEvent(BIEvent.OnStartGame);
        }

        public void ContinueGame()
        {
            SoundRoom.Instance.PlayGenericButtonClickSFX();
            GameController.Instance.ContinueGame();
            Business.Instance.SendGenericEvent(BIEvent.OnContinueGame);
        }

        /// <summary>
        /// Unlike the other handlers, this plays no click sound and sends no event;
        /// SettingsDialog's reset button calls it directly.
        /// </summary>
        public void RestartGame()
        {
            GameController.Instance.RestartGame();
        }

        public void OpenSettingsDialog () {
            SoundRoom.Instance.PlayGenericButtonClickSFX();
            UIDialogControl.Instance.OpenSystemSettingsDialog();
            Business.Instance.SendGenericEvent(BIEvent.OnOpenSettingsMenu);
        }

        public void EnterShop () {
            SoundRoom.Instance.PlayGenericButtonClickSFX();
            GameController.Instance.EnterShop();
            Business.Instance.SendGenericEvent(BIEvent.OnOpenShop);
        }

        public void DisableMenu () {
            UITopNavControl.Instance.Hide();
        }

        public void EnableMenu () {
            UITopNavControl.Instance.Show();
        }
    }
}
