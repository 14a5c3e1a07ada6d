/*
 * Hosts the game's dialogs: each Open method instantiates its dialog prefab under the dialog
 * canvas on first use, caches it in a static field, then resets it and applies preset text and
 * callbacks before showing it. The Remove methods destroy the cached instance and clear its field,
 * so the next Open builds a new one. Some openers share one cache: watch-ad and reset-game share
 * the yes/no dialog, played-through and purchase-failed share the message dialog, and
 * support-purchase and the generic award share the award dialog, so opening one overwrites the
 * other's text and callbacks. It also pops timed quick-info banners, tracked in two lists so all
 * can be hidden at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Obdevia.Games.My90s.Core;
using Obdevia.Games.My90s.Data;

namespace Obdevia.Games.My90s.UI
{
    /// <summary>
    /// Serializable lets Unity show and save these capsules in the inspector preset lists below.
    /// </summary>
    [Serializable]
    public class DialogMessageCapsule
    {
        public string Title;
        public string Message;
        public string YesButton;
        public string NoButton;
    }
    public class UIDialogControl : ISingleton<UIDialogControl>
    {
        /// <summary>
        /// The static property reads and writes through Instance, so it needs the singleton to
        /// exist. Start disables the canvas, so dialogs opened here are not drawn until Enable is
        /// set true.
        /// </summary>
        public static bool Enable
        {
            get => Instance.DialogControlCanvas.enabled;
            set => Instance.DialogControlCanvas.enabled = value;
        }
        /// <summary>
        /// Unity's overloaded == reports destroyed objects as null, so if a cached dialog is
        /// destroyed elsewhere, the next Open creates a new one.
        /// </summary>
        private static AwardDialog _AwardDialog;
        private static YesNoDialog _YesNoDialog;
        private static MessageDialog _MessageDialog;
        private static LowFundDialog _LowFundDialog;
        /// <summary>
        /// First-time money has its own award cache, so it never shares text or callbacks with
        /// _AwardDialog.
        /// </summary>
        private static AwardDialog _FTMoneyDialog;
        private static TutorialDialog _TutorialDialog;
        private static SettingsDialog _SettingsDialog;

        /// <summary>
        /// Indexed by position: PopShopUnlockQuickInfo uses index 0.
        /// </summary>
        public string[] QuickInfoMessagePresets;
        /// <summary>
        /// Index 0 is the reset-game text and index 1 the low-fund and watch-ad text; the list must
        /// hold both, or indexing throws.
        /// </summary>
        public List<DialogMessageCapsule> DialogMessagePresets;
        /// <summary>
        /// Index 0 is the generic award, 1 played-through, 2 purchase-failed and 3 support award,
        /// so at least four entries are needed.
        /// </summary>
        public List<DialogMessageCapsule> OKDialogMessagePresets;
        public DialogMessageCapsule FTMoneyAwardMessagePreset;

        public Transform GenericYesNoDialog;
        public Transform GenericAwardDialog;
        public Transform GenericMessageDialog;
        public Transform GenericLowFundDialog;
        public Transform GenericTutorialDialog;

        public Canvas DialogControlCanvas;
        public RectTransform QuickInfoParentTransform;

        private List<QuickInfo> _quickInfos;
        private List<Coroutine> _hideCoroutines;

        void Start()
        {
            DialogControlCanvas.enabled = false;
        }

        public void OpenSystemSettingsDialog()
        {
            if (_SettingsDialog == null)
            {
                // The settings dialog comes from Warehouse stock rather than a serialized prefab
                // reference like the others.
                Transform transform = Instantiate(Warehouse.Instance.GetStockEntity(StockTable.System.SettingsDialog), DialogControlCanvas.transform, false);
                _SettingsDialog = transform.GetComponent<SettingsDialog>();
            }
        
            // This second check catches a prefab without the component, since GetComponent then
            // returns null.
            if (_SettingsDialog == null)
            {
                Debug.LogError("Cannot instantiate settings dialog..");
                return;
            }
        
            _SettingsDialog.ShowDialog();
        }

        public void RemoveSettingsDialog()
        {
            // This needs an earlier Open; with the field null, .gameObject throws a
            // NullReferenceException.
            Destroy(_SettingsDialog.gameObject);
            _SettingsDialog = null;
        }

        public void OpenFTMoneyDialog()
        {
            if (_FTMoneyDialog == null)
            {
                Transform transform = Instantiate(GenericAwardDialog, DialogControlCanvas.transform, false);
                _FTMoneyDialog = transform.GetComponent<AwardDialog>();
            }

            if (_FTMoneyDialog == null)
            {
                Debug.LogError("Cannot instantiate award dialog..");
                return;
            }

            // The instance is reused across opens, so it is reset before new text, reward and type
            // are applied.
            _FTMoneyDialog.ResetSelf();
            _FTMoneyDialog.SetupText(FTMoneyAwardMessagePreset);
            _FTMoneyDialog.SetupReward(GameBaseData.FTMoneyAwardAmount);
            _FTMoneyDialog.SetupType(AwardDialogType.FTMoneyAwardDialog);
            _FTMoneyDialog.SetUpButtonOnclickListener(() =>
            {
                // The button marks the first-time award as received in GameBaseData.
                GameBaseData.Instance.HasFTMoneyAward = true;
            });
            _FTMoneyDialog.ShowDialog();
        }

        public void RemoveFTMoneyDialog()
        {
            Destroy(_FTMoneyDialog.gameObject);
            _FTMoneyDialog = null;
        }
        
        public void OpenTutorialDialog()
        {
            if (_TutorialDialog == null)
            {
                Transform transform = Instantiate(GenericTutorialDialog, DialogControlCanvas.transform, false);
                _TutorialDialog = transform.GetComponent<TutorialDialog>();
            }

            if (_TutorialDialog == null)
            {
                Debug.LogError("Cannot instantiate tutorial dialog..");
                return;
            }

            _TutorialDialog.ShowDialog();
        }

        public void RemoveTutorialDialog()
        {
            Destroy(_TutorialDialog.gameObject);
            _TutorialDialog = null;
        }

        /// <summary>
        /// ShopController passes null for the no button and its label-spawning code for the ad
        /// button.
        /// </summary>
        public void OpenLowFundDialog(Action noButtonAction = null, Action adButtonAction = null)
        {
            if (_LowFundDialog == null)
            {
                Transform transform = Instantiate(GenericLowFundDialog, DialogControlCanvas.transform, false);
                _LowFundDialog = transform.GetComponent<LowFundDialog>();
            }

            if (_LowFundDialog == null)
            {
                Debug.LogError("Cannot instantiate low fund dialog..");
                return;
            }

            _LowFundDialog.ResetSelf();

            // This uses the same preset index 1 as OpenWatchAdDialog.
            _LowFundDialog.SetupText(DialogMessagePresets[1]);
            _LowFundDialog.SetUpButtonOnclickListener(noButtonAction, adButtonAction);

            _LowFundDialog.ShowDialog();
        }

        public void RemoveLowFundDialog()
        {
            Destroy(_LowFundDialog.gameObject);
            _LowFundDialog = null;
        }

        public void OpenGamePlayedThroughDialog(Action onComplete = null)
        {
            if (_MessageDialog == null)
            {
                Transform transform = Instantiate(GenericMessageDialog, DialogControlCanvas.transform, false);
                _MessageDialog = transform.GetComponent<MessageDialog>();
            }

            if (_MessageDialog == null)
            {
                Debug.LogError("Cannot instantiate message dialog..");
                return;
            }

            _MessageDialog.ResetSelf();

            _MessageDialog.SetupText(OKDialogMessagePresets[1]);
            // Wrapping onComplete in a lambda gives the dialog a non-null listener even when
            // onComplete is null.
            _MessageDialog.SetUpButtonOnclickListener(() =>
            {
                onComplete?.Invoke();
            });

            _MessageDialog.ShowDialog();
        }

        public void OpenPurchaseFailedDialog(Action onComplete = null)
        {
            if (_MessageDialog == null)
            {
                Transform transform = Instantiate(GenericMessageDialog, DialogControlCanvas.transform, false);
                _MessageDialog = transform.GetComponent<MessageDialog>();
            }

            if (_MessageDialog == null)
            {
                Debug.LogError("Cannot instantiate message dialog..");
                return;
            }

            _MessageDialog.ResetSelf();

            // The purchase-failed text is OKDialogMessagePresets[2] in the same shared message
            // dialog.
            _MessageDialog.SetupText(OKDialogMessagePresets[2]);
            _MessageDialog.SetUpButtonOnclickListener(() =>
            {
                onComplete?.Invoke();
            });

            _MessageDialog.ShowDialog();
        }

        public void RemoveMessageDialog()
        {
            Destroy(_MessageDialog.gameObject);
            _MessageDialog = null;
        }

        public void OpenWatchAdDialog()
        {
            if (_YesNoDialog == null)
            {
                Transform transform = Instantiate(GenericYesNoDialog, DialogControlCanvas.transform, false);
                _YesNoDialog = transform.GetComponent<YesNoDialog>();
            }

            if (_YesNoDialog == null)
            {
                Debug.LogError("Cannot instantiate yes/no dialog..");
                return;
            }

            _YesNoDialog.ResetSelf();

            _YesNoDialog.SetupText(DialogMessagePresets[1]);
            // The yes button plays the click sound and asks UITopNavControl to show an ad.
            _YesNoDialog.SetUpButtonOnclickListener(() =>
            {
                SoundRoom.Instance.PlayGenericButtonClickSFX();
                UITopNavControl.Instance.ShowAd();
            });

            _YesNoDialog.ShowDialog();
        }

        public void CloseWatchAdDialog()
        {
            // This does nothing when no yes/no dialog exists; otherwise RemoveYesNoDialog is
            // handed to CloseDialog so the instance can be destroyed and the cache cleared.
            if (_YesNoDialog != null)
                _YesNoDialog.CloseDialog(RemoveYesNoDialog);
        }

        public void OpenResetGameDialog()
        {
            if (_YesNoDialog == null)
            {
                Transform transform = Instantiate(GenericYesNoDialog, DialogControlCanvas.transform, false);
                _YesNoDialog = transform.GetComponent<YesNoDialog>();
            }

            if (_YesNoDialog == null)
            {
                Debug.LogError("Cannot instantiate yes/no dialog..");
                return;
            }

            _YesNoDialog.ResetSelf();

            _YesNoDialog.SetupText(DialogMessagePresets[0]);
            _YesNoDialog.SetUpButtonOnclickListener(() =>
            {
                // Confirming restarts the game through GameController.
                GameController.Instance.RestartGame();
            });

            _YesNoDialog.ShowDialog();
        }

        public void RemoveYesNoDialog()
        {
            Destroy(_YesNoDialog.gameObject);
            _YesNoDialog = null;
        }

        public void OpenSupportPurchaseAwardDialog(Action onCollectAward = null)
        {
            if (_AwardDialog == null)
            {
                Transform transform = Instantiate(GenericAwardDialog, DialogControlCanvas.transform, false);
                _AwardDialog = transform.GetComponent<AwardDialog>();
            }

            if (_AwardDialog == null)
            {
                Debug.LogError("Cannot instantiate award dialog..");
                return;
            }

            _AwardDialog.ResetSelf();

            _AwardDialog.SetupText(OKDialogMessagePresets[3]);
            _AwardDialog.SetupReward(GameBaseData.SupportAwardAmount);

            // onCollectAward goes through as given, possibly null, unlike the message dialogs,
            // which wrap it.
            _AwardDialog.SetUpButtonOnclickListener(onCollectAward);

            _AwardDialog.ShowDialog();
        }

        public void OpenAwardDialog(int awardAmount, Action onCollectAward = null)
        {
            if (_AwardDialog == null)
            {
                Transform transform = Instantiate(GenericAwardDialog, DialogControlCanvas.transform, false);
                _AwardDialog = transform.GetComponent<AwardDialog>();
            }

            if (_AwardDialog == null)
            {
                Debug.LogError("Cannot instantiate award dialog..");
                return;
            }

            _AwardDialog.ResetSelf();

            _AwardDialog.SetupText(OKDialogMessagePresets[0]);
            _AwardDialog.SetupReward(awardAmount);

            _AwardDialog.SetUpButtonOnclickListener(onCollectAward);

            _AwardDialog.ShowDialog();
        }

        public void RemoveAwardDialog()
        {
            Destroy(_AwardDialog.gameObject);
            _AwardDialog = null;
        }

        /// <summary>
        /// Both lists are created lazily by PopQuickInfo, so before the first pop there is nothing
        /// to hide.
        /// </summary>
        public void HideAllQuickInfoImmediately()
        {
            if (_hideCoroutines == null || _quickInfos == null)
            {
                return;
            }

            // Pending hide coroutines are stopped first, so none of them later hides or removes an
            // entry already handled here.
            foreach (Coroutine coroutine in _hideCoroutines)
            {
                StopCoroutine(coroutine);
            }
            // Each pop adds one coroutine entry, finished ones included, and this Clear is the
            // only place entries leave the list.
            _hideCoroutines.Clear();

            foreach (QuickInfo quickInfo in _quickInfos)
            {
                quickInfo.Hide();
            }
            _quickInfos.Clear();
        }

        public void PopShopUnlockQuickInfo()
        {
            PopQuickInfo(0);
        }

        /// <summary>
        /// contentIndex selects from QuickInfoMessagePresets. Each call creates a new instance, so
        /// several banners can be on screen at once.
        /// </summary>
        private void PopQuickInfo(int contentIndex)
        {
            if (_quickInfos == null)
            {
                _quickInfos = new List<QuickInfo>();
            }

            if (_hideCoroutines == null)
            {
                _hideCoroutines = new List<Coroutine>();
            }

            Transform transform = Instantiate(Warehouse.Instance.GetStockEntity(StockTable.Dialogs.QuickInfoDialog), QuickInfoParentTransform, false);
            QuickInfo infoScript = transform.GetComponent<QuickInfo>();
            
            infoScript.SetUp(QuickInfoMessagePresets[contentIndex]);
            infoScript.Show();
            _quickInfos.Add(infoScript);
            // Each banner is shown, tracked, and scheduled to hide on its own timer.
            _hideCoroutines.Add(StartCoroutine(CoHideQuickInfo(infoScript)));
        }

        /// <summary>
        /// After 5 s this hides the banner and drops it from _quickInfos; its coroutine entry stays
        /// in _hideCoroutines.
        /// </summary>
        IEnumerator CoHideQuickInfo(QuickInfo script)
        {
            yield return new WaitForSeconds(5f);
            script.Hide();
            _quickInfos.Remove(script);
        }
    }
}
