/*
 * Coordinates moving between the main menu, shop, collection lobby, level map and play field by
 * calling the other screen singletons. Most transitions hide one screen and show the next, using
 * delayed Invoke calls by method name to stagger the screens. Level entry and exit run as
 * coroutines that charge the level cost, wait on the transition cover, build or destroy the level
 * and switch music. GameBaseData records progress, with CurrentPlayLevel at -1 outside a level.
 */
using System.Collections;
using UnityEngine;
using Obdevia.Games.My90s.Data;
using Obdevia.Games.My90s.Game;
using Obdevia.Games.My90s.UI;

namespace Obdevia.Games.My90s.Core
{
    public class GameController : ISingleton<GameController>
    {
        private void Start()
        {
            Application.targetFrameRate = 60;
            DontDestroyOnLoad(gameObject);
            MainMenuController.Instance.SetMenuProperty();
            RegisterEventHandlers();
        }

        private void RegisterEventHandlers()
        {
            // Any later balance change refreshes the top bar; the assignment replaces any handler
            // set before.
            GameBaseData.Instance.onMoneyBalenceUpdated = () =>
            {
                UITopNavControl.Instance.RefreshMoneyAmount();
            };
        }

        public void StartNewGame()
        {
            // A new game resets progress to zero and marks that a save exists, unlike RestartGame,
            // which clears that mark and returns to the menu.
            GameBaseData.Instance.HasGameRecord = true;
            GameBaseData.Instance.TotalCompletedLevel = 0;
            GameBaseData.Instance.CurrentPlayLevel = -1;
            SplashController.Instance.HideSplash();
            MainMenuController.Instance.HideMainMenu();
            MainMenuController.Instance.MenuCollectionDivider.Hide();
            MegaLevelController.Instance.MenuEnterLevel();
            // Invoke looks the method up by its string name after the delay, so the named method
            // must exist on that component.
            UITopNavControl.Instance.Invoke("Show", 0.2f);
        }

        public void ContinueGame()
        {
            SplashController.Instance.HideSplash();
            MainMenuController.Instance.HideMainMenu();
            MainMenuController.Instance.MenuCollectionDivider.Hide();
            MegaLevelController.Instance.MenuEnterLevel();
            UITopNavControl.Instance.Invoke("Show", 0.2f);
        }

        public void RestartGame()
        {
            GameBaseData.Instance.HasGameRecord = false;
            GameBaseData.Instance.TotalCompletedLevel = 0;
            GameBaseData.Instance.CurrentPlayLevel = -1;
            MainMenuController.Instance.HideMainMenu();
            MainMenuController.Instance.MenuCollectionDivider.Hide();
            MegaLevelController.Instance.SetUpLevel();
            // Both fire 0.6 s later, after the reset above, so the menu is set up from zero
            // progress.
            MainMenuController.Instance.Invoke("SetMenuProperty", 0.6f);
            MainMenuController.Instance.Invoke("ShowMainMenu", 0.6f);
        }

        public void EnterShop()
        {
            SplashController.Instance.HideSplash();
            MainMenuController.Instance.HideMainMenu();
            MainMenuController.Instance.MenuCollectionDivider.Hide();
            ShopController.Instance.Invoke("Show", 0.6f);
        }

        public void EnterCollectionLobby()
        {
            SplashController.Instance.HideSplash();
            MainMenuController.Instance.Invoke("HideMainMenu", 0.1f);
            // The lobby is opened from the callback passed to the divider transition.
            MainMenuController.Instance.MenuCollectionDivider.MainMenuToCollection(() =>
            {
                CollectionLobbyController.Instance.Open();
            });
        }

        public void BackFromShop()
        {
            SplashController.Instance.Invoke("ShowSplash", 0.4f);
            MainMenuController.Instance.Invoke("ShowMainMenu", 0.4f);
            MainMenuController.Instance.MenuCollectionDivider.Show();
        }

        public void CollectionLobbyToMenu()
        {
            MainMenuController.Instance.BackFromCollectionLobby();
        }

        public void BackFromSaga()
        {
            MainMenuController.Instance.SetMenuProperty();
            UITopNavControl.Instance.Hide();
            UIDialogControl.Instance.HideAllQuickInfoImmediately();
            MegaLevelController.Instance.LevelBackToMenu();
            SplashController.Instance.Invoke("ShowSplash", 0.2f);
            MainMenuController.Instance.Invoke("ShowMainMenu", 0.2f);
            MainMenuController.Instance.MenuCollectionDivider.Show();
        }

        public void LoadSelectedLevel(LevelNode levelNode)
        {
            StartCoroutine(CoRtnLoadLevel(levelNode.LevelIndex, levelNode.Status));
        }

        IEnumerator CoRtnLoadLevel(int levelIndex, LevelStatus status)
        {
            Data.MapLevelDataItem levelDataItem = MegaLevelController.Instance.LevelData.LevelData[levelIndex];
            // Entry is refused when the balance is below the cost, except for a completed level,
            // which costs nothing to replay.
            if (status != LevelStatus.Completed && GameBaseData.Instance.MoneyBalance < levelDataItem.Cost)
            {
                Business.Instance.SendLevelDependentEvent(Business.BIEvent.OnRunOutOfMoney, levelIndex);
                UIDialogControl.Instance.OpenLowFundDialog(null, null);
                yield break;
            }
            Business.Instance.SendLevelDependentEvent(Business.BIEvent.OnStartLevel, levelIndex);
            // Set here and put back to -1 when the player leaves or fails the level.
            GameBaseData.Instance.CurrentPlayLevel = levelIndex;
            if (status != LevelStatus.Completed)
            {
                // Replaying a completed level is free; otherwise e.g. a cost of 10 with a balance
                // of 25 leaves 15.
                GameBaseData.Instance.MoneyBalance -= levelDataItem.Cost;
                UITopNavControl.Instance.RefreshMoneyAmount();
            }
            UITopNavControl.Instance.Hide();
            MegaLevelController.Instance.MapToGame();
            // StartCoroutine by name runs the coroutine on TransitionController, and yielding the
            // returned Coroutine waits for it to end, so the level is built while the cover is up.
            yield return TransitionController.Instance.StartCoroutine("CoTransitIn");
            yield return StartCoroutine(GamePlayController.Instance.CreateLevel(levelIndex));
            SoundRoom.Instance.FadeOutThemeMusic(2f);
            SoundRoom.Instance.FadeInPlayFieldMusic();
            yield return TransitionController.Instance.StartCoroutine("CoTransitOut");
            if (!GameBaseData.Instance.IsTutorialDialogShowed)
            {
                UIDialogControl.Instance.OpenTutorialDialog();
            }
        }

        public void BackFromLevel()
        {
            StartCoroutine(CoRtnBackFromLevel(0));
        }

        public void FailedFromLevel()
        {
            StartCoroutine(CoRtnBackFromLevel(1));
        }

        public void SuccessFromLevel()
        {
            StartCoroutine(CoRtnBackFromLevel(2));
        }

        /// <summary>
        /// situation is 0 for back, 1 for failed and 2 for success, as set by the three callers
        /// above; any other value only tears down the level and raises the cover.
        /// </summary>
        IEnumerator CoRtnBackFromLevel(int situation)
        {
            GamePlayController.Instance.DestroyLevel();
            SoundRoom.Instance.FadeInThemeMusic(0.5f);
            SoundRoom.Instance.FadeOutPlayFieldMusic();
            yield return TransitionController.Instance.StartCoroutine("CoTransitIn");

            // Back and failure share one path: clear CurrentPlayLevel, return to the level map and
            // lift the cover.
            if (situation == 0 || situation == 1)
            {
                MainMenuController.Instance.EnableMenu();
                GameBaseData.Instance.CurrentPlayLevel = -1;
                MegaLevelController.Instance.BackFromGameToMegaLevel();
                TransitionController.Instance.StartCoroutine("CoTransitOut");
            }
            else if (situation == 2)
            {
                // On success the cover is lifted without being awaited while MegaLevelController
                // records the completion, and CurrentPlayLevel is left set.
                TransitionController.Instance.StartCoroutine("CoTransitOut");
                MegaLevelController.Instance.CompleteLevel();
            }
            yield return 1;
        }
    }
}
