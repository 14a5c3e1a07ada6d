/*
 * Drives the level-select map. It builds one pagination instance per prefab in LevelPages, tracks
 * the page on screen in _currentPaginationIndex, and animates the page, the level target and the
 * bottom info panel when the player enters, leaves, swipes between pages or finishes a level.
 * SetUpLevel, called from MenuEnterLevel, must run before any method that indexes
 * _levelPaginations by the current index. Completing a level runs CompleteLevel, then
 * PopCompleteAwardDialog 3 s later, then UnlockNextLevel and UnlockNextLevelSequence, which
 * finally runs the callback CompleteLevel stored. Input is blocked during animations by
 * deactivating the gesture control and clearing the menu's blocksRaycasts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Obdevia.Games.My90s.Data;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Obdevia.Games.My90s.Core
{
    public class MegaLevelController : ISingleton<MegaLevelController>
    {
        #region Reference object
        public UI.UISagaGestureControl SagaGestureControl;

        public Data.MapLevelData LevelData;

        public Canvas MegaLevelCanvas;
        #endregion

        #region Inspector

        /// <summary>
        /// Root of the level menu. Its blocksRaycasts flag is cleared during transitions so taps
        /// cannot reach the map mid-animation.
        /// </summary>
        [SerializeField] private CanvasGroup m_LevelMenu;

        [SerializeField] private Transform m_LevelUnlockEffect;

        [SerializeField] private Transform m_LevelFinishEffect;

        /// <summary>
        /// Page prefabs in display order. The static lookups walk their NumberOfNodes to turn a
        /// global level index into a page.
        /// </summary>
        public LevelPagination[] LevelPages;

        public Transform LevelContainer;
        #endregion

        #region Private variable

        /// <summary>
        /// Live instances built from LevelPages in the same order, so a page index from
        /// GetPagination selects the matching instance.
        /// </summary>
        private List<LevelPagination> _levelPaginations;

        /// <summary>
        /// Set by CompleteLevel and invoked at the end of the unlock sequence or when the
        /// played-through dialog reports back. It restores the bottom panel, menu and input.
        /// </summary>
        private Action onCompleteCompleteLevel;
        
        /// <summary>
        /// Stays -1 until SetUpLevel runs. After that it changes only one step at a time in
        /// NextSagaLevel and PreviousSagaLevel.
        /// </summary>
        private int _currentPaginationIndex = -1;
        #endregion

        #region UI Control
        public TextMeshProUGUI BottomInfoTitle;

        public TextMeshProUGUI ExpenseText;

        public Animator BottomInfoAnimator;

        public Button StartGameButton;
        #endregion

        #region Life cycle
        // Start is called before the first frame update
        void Start()
        {
            MegaLevelCanvas.enabled = true;
            _levelPaginations = new List<LevelPagination>();
        }
        #endregion

        #region Static utility function
        /// <summary>
        /// Maps the global PlayableLevelIndex to a page and a position on it by subtracting each
        /// page's NumberOfNodes until the remainder fits. Example: with pages of 10 and 8 nodes,
        /// index 13 becomes 13 - 10 = 3, which is below 8, so the method returns page 1 with
        /// indexInLevel 3. An index at or past the total node count returns -1 for both.
        /// </summary>
        public static int GetPagination(out int indexInLevel)
        {
            int level = Data.GameBaseData.Instance.PlayableLevelIndex;

            for (int i = 0; i < MegaLevelController.Instance.LevelPages.Length; i++)
            {
                if (MegaLevelController.Instance.LevelPages[i].NumberOfNodes <= level)
                {
                    level -= MegaLevelController.Instance.LevelPages[i].NumberOfNodes;
                }
                else
                {
                    indexInLevel = level;
                    return i;
                }
            }

            indexInLevel = -1;
            return -1;
        }

        /// <summary>
        /// Same walk as the overload above, returning only the page.
        /// </summary>
        public static int GetPagination()
        {
            int level = Data.GameBaseData.Instance.PlayableLevelIndex;

            for (int i = 0; i < MegaLevelController.Instance.LevelPages.Length; i++)
            {
                if (MegaLevelController.Instance.LevelPages[i].NumberOfNodes <= level)
                {
                    level -= MegaLevelController.Instance.LevelPages[i].NumberOfNodes;
                }
                else
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Same walk, but it starts from TotalCompletedLevel - 1, the most recently completed
        /// level. It is used to find the node whose outgoing path gets animated.
        /// </summary>
        public static int GetPreviousLevelPagination(out int indexInLevel)
        {
            int level = Data.GameBaseData.Instance.TotalCompletedLevel - 1;

            for (int i = 0; i < MegaLevelController.Instance.LevelPages.Length; i++)
            {
                if (MegaLevelController.Instance.LevelPages[i].NumberOfNodes <= level)
                {
                    level -= MegaLevelController.Instance.LevelPages[i].NumberOfNodes;
                }
                else
                {
                    indexInLevel = level;
                    return i;
                }
            }

            indexInLevel = -1;
            return -1;
        }
        #endregion

        #region Mega level control function
        /// <summary>
        /// Rebuilds the map from scratch. It destroys the previous instances, then instantiates
        /// every page prefab under LevelContainer and lets each one set itself up.
        /// </summary>
        public void SetUpLevel()
        {
            // Depends only on LevelPages and save data, not on the instances, so it can run before
            // the rebuild.
            _currentPaginationIndex = GetPagination();

            if (_levelPaginations != null)
            {
                foreach (LevelPagination l in _levelPaginations)
                {
                    Destroy(l.gameObject);
                }
            }

            _levelPaginations = new List<LevelPagination>();

            for (int i = 0; i < LevelPages.Length; i++)
            {
                Transform paginationInstance = Instantiate(LevelPages[i].transform, LevelContainer, false);
                var pagination = paginationInstance.GetComponent<LevelPagination>();
                // Instances without a LevelPagination component stay in the container but are not
                // added to the list.
                if (pagination != null)
                {                    
                    _levelPaginations.Add(pagination);
                    pagination.SetUpLevel();                    
                }
            }
        }

        /// <summary>
        /// Gesture input and menu raycasts stay off until the current page finishes sliding in (0.5
        /// s delay, 0.4 s duration). The bottom panel is shown at 0.4 s through Invoke, which finds
        /// ShowBottomInfoPanel by its name string.
        /// </summary>
        public void MenuEnterLevel()
        {
            SetUpLevel();

            SagaGestureControl.gameObject.SetActive(false);

            m_LevelMenu.gameObject.SetActive(true);

            m_LevelMenu.blocksRaycasts = false;

            Invoke("ShowBottomInfoPanel", 0.4f);

            _levelPaginations[_currentPaginationIndex].ShowFromRight(0.5f, 0.4f,
                               delegate ()
                               {
                                   SagaGestureControl.gameObject.SetActive(true);
                                   m_LevelMenu.blocksRaycasts = true;
                               });


            // The dialog opens on every entry while HasFTMoneyAward is false.
            if (!GameBaseData.Instance.HasFTMoneyAward)
            {
                UI.UIDialogControl.Instance.OpenFTMoneyDialog();
            }
        }

        /// <summary>
        /// The menu object is deactivated only after the page has slid out. Input is not re-enabled
        /// here; the next MenuEnterLevel does that.
        /// </summary>
        public void LevelBackToMenu()
        {
            SagaGestureControl.gameObject.SetActive(false);
            m_LevelMenu.blocksRaycasts = false;

            HideBottomInfoPanel();

            _levelPaginations[_currentPaginationIndex].HideToLeft(0, 0.4f, delegate ()
            {
                m_LevelMenu.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Like LevelBackToMenu, except the menu stays active. This lets BackFromGameToMegaLevel or
        /// CompleteLevel show the page instantly on return.
        /// </summary>
        public void MapToGame()
        {
            SagaGestureControl.gameObject.SetActive(false);
            m_LevelMenu.blocksRaycasts = false;

            HideBottomInfoPanel();

            _levelPaginations[_currentPaginationIndex].HideToLeft(0, 0.4f, null);
        }

        public void DisableVFX()
        {
            _levelPaginations[_currentPaginationIndex].VFXEnable = false;
        }

        public void EnableVFX()
        {
            _levelPaginations[_currentPaginationIndex].VFXEnable = true;
        }

        public void TargetDisappear()
        {
            _levelPaginations[_currentPaginationIndex].TargetDisappear();
        }

        public void TargetAppear()
        {
            _levelPaginations[_currentPaginationIndex].TargetAppear();
        }

        public void MoveTargetAndUpdateBottomInfo(bool instantMove = false, bool instantUpdate = false)
        {
            _levelPaginations[_currentPaginationIndex].MoveTargetPivotAndUpdateBottomInfo(instantMove, instantUpdate);
        }

        /// <summary>
        /// Restores the map with zero-length animations: the target and bottom info are placed at
        /// once, the page appears with no delay or duration, and input comes back on.
        /// </summary>
        public void BackFromGameToMegaLevel()
        {
            MoveTargetAndUpdateBottomInfo(true, true);

            _levelPaginations[_currentPaginationIndex].ShowFromRight(0, 0, null);

            InstantShowBottomInfoPanel();

            SagaGestureControl.gameObject.SetActive(true);
            m_LevelMenu.blocksRaycasts = true;
        }

        /// <summary>
        /// Handles two cases. If the level just played was already completed (CurrentPlayLevel
        /// below TotalCompletedLevel), the map is restored instantly, as on a normal return.
        /// Otherwise progress advances and the completion animation, award dialog and unlock
        /// sequence follow.
        /// </summary>
        public void CompleteLevel()
        {
            _levelPaginations[_currentPaginationIndex].ShowFromRight(0, 0, null);

            if (GameBaseData.Instance.CurrentPlayLevel < GameBaseData.Instance.TotalCompletedLevel)
            {
                _levelPaginations[_currentPaginationIndex].MoveTargetPivotAndUpdateBottomInfo(true, true);

                _levelPaginations[_currentPaginationIndex].TargetAppear();

                InstantShowBottomInfoPanel();

                SagaGestureControl.gameObject.SetActive(true);
                m_LevelMenu.blocksRaycasts = true;

                UI.MainMenuController.Instance.EnableMenu();

                return;
            }

            InstantHideBottomInfoPanel();

            // Stored rather than run now. UnlockNextLevelSequence calls it after the unlock
            // animation, so the panel, menu and input return only then.
            onCompleteCompleteLevel =
            delegate ()
            {
                MoveTargetAndUpdateBottomInfo(instantUpdate: true);

                TargetAppear();

                ShowBottomInfoPanel();

                UI.MainMenuController.Instance.EnableMenu();

                SagaGestureControl.gameObject.SetActive(true);
                m_LevelMenu.blocksRaycasts = true;

                // The shop hint appears only after the very first level is completed.
                if(GameBaseData.Instance.TotalCompletedLevel == 1)
                {
                    UI.UIDialogControl.Instance.PopShopUnlockQuickInfo();
                }
            };

            // Page and index are read before TotalCompletedLevel is incremented below. They select
            // the node that CompleteLevelAtIndex animates.
            var pagination = GetPagination(out int indexInLevel);
            m_LevelMenu.blocksRaycasts = false;

            // When every level is already counted, the counter is not pushed past TotalLevel and
            // CurrentPlayLevel keeps its value.
            if (GameBaseData.Instance.TotalCompletedLevel < GameBaseData.TotalLevel)
            {
                GameBaseData.Instance.CurrentPlayLevel = -1;
                GameBaseData.Instance.TotalCompletedLevel++;
            }

            var target = _levelPaginations[pagination].CompleteLevelAtIndex(indexInLevel, 0.5f, 1.5f);

            // The effect is parented to the finished node and destroyed after 3 s, the same delay
            // as the award dialog.
            Transform newVFX = Instantiate(m_LevelFinishEffect, target.transform, false);
            newVFX.localPosition = new Vector3(12, 18);
            Destroy(newVFX.gameObject, 3.0f);


            Invoke("PopCompleteAwardDialog", 3.0f);
        }

        /// <summary>
        /// After CompleteLevel's increment, TotalCompletedLevel - 1 is the index of the level just
        /// finished. UnlockNextLevel runs when the dialog invokes its callback.
        /// </summary>
        private void PopCompleteAwardDialog()
        {
            UI.UIDialogControl.Instance.OpenAwardDialog(GameBaseData.Instance.LevelAward[GameBaseData.Instance.TotalCompletedLevel - 1], UnlockNextLevel);
        }

        private void UnlockNextLevel()
        {
            StartCoroutine(UnlockNextLevelSequence());
        }

        /// <summary>
        /// Recomputes positions from the updated progress: pagination and indexInLevel locate the
        /// newly playable level, and prevPagination and prevIndexInLevel locate the level just
        /// completed.
        /// </summary>
        private IEnumerator UnlockNextLevelSequence()
        {
            var pagination = GetPagination(out int indexInLevel);            
            var prevPagination = GetPreviousLevelPagination(out int prevIndexInLevel);
            Debug.Log("TotalCompleteLevel : TotalLevel ->" + GameBaseData.Instance.TotalCompletedLevel + " : " + GameBaseData.TotalLevel);

            // Once every level is completed there is nothing to unlock. After 2 s the
            // played-through dialog opens and receives the stored completion callback.
            if (GameBaseData.Instance.TotalCompletedLevel >= GameBaseData.TotalLevel)
            {
                GameBaseData.Instance.IsGamePlayedThroughOnce = true;
                yield return new WaitForSeconds(2.0f);

                UI.UIDialogControl.Instance.OpenGamePlayedThroughDialog(
                    delegate ()
                    {
                        if (onCompleteCompleteLevel != null)
                        {
                            onCompleteCompleteLevel();
                        }
                    });

                // Raycasts come back on right after the dialog opens, without waiting for the
                // callback.
                m_LevelMenu.blocksRaycasts = true;

                yield break;
            }

            // The new level is on the page already shown. The node unlocks, and 0.5 s later the
            // path from the completed node animates.
            if (pagination == _currentPaginationIndex)
            {
                var target = _levelPaginations[pagination].UnlockLevelAtIndex(indexInLevel, 0.5f, 1);

                Transform newVFX =Instantiate(m_LevelUnlockEffect, target.transform, false);
                newVFX.localPosition = new Vector3(0, 0, 0);


                Destroy(newVFX.gameObject, 3.0f);

                yield return new WaitForSeconds(0.5f);

                _levelPaginations[prevPagination].PathCompleteAnimationAtIndex(prevIndexInLevel);


                yield return new WaitForSeconds(3.0f);

                if (onCompleteCompleteLevel != null)
                {
                    onCompleteCompleteLevel();
                }
                                
                m_LevelMenu.blocksRaycasts = true;
            }
            else
            {
                // The new level is on a later page. NextSagaLevel slides to it first, and the node
                // unlocks after 0.7 s. This branch runs no path animation.
                NextSagaLevel();
                yield return new WaitForSeconds(0.7f);

                var target = _levelPaginations[pagination].UnlockLevelAtIndex(indexInLevel, 0.5f, 1);

                Transform newVFX = Instantiate(m_LevelUnlockEffect, target.transform, false);
                newVFX.localPosition = new Vector3(0, 0, 0);


                Destroy(newVFX.gameObject, 3.0f);


                yield return new WaitForSeconds(3.0f);

                if (onCompleteCompleteLevel != null)
                {
                    onCompleteCompleteLevel();
                }

                m_LevelMenu.blocksRaycasts = true;
            }

            yield return 1;
        }
        #endregion

        #region Page control
        /// <summary>
        /// Start a dragging process.
        /// </summary>
        public void StartPagePosUpdate()
        {
            // Page UI is disabled while the finger drags the page.
            _levelPaginations[_currentPaginationIndex].UIEnable = false;
        }
        
        /// <summary>
        /// Update page position
        /// </summary>
        /// <param name="distance"> View-port base</param>
        public void UpdatePagePos(float distance)
        {
            // Scales the drag by 576 / Screen.width. For example, a 540-pixel drag on a
            // 1080-pixel-wide screen sets Distance to 288.
            _levelPaginations[_currentPaginationIndex].Distance = distance * 576.0f / Screen.width;
        }

        public void EndPagePosUpdate()
        {
            _levelPaginations[_currentPaginationIndex].UIEnable = true;
        }

        /// <summary>
        /// Snaps the current page back to centre after a drag that did not change page. Gestures
        /// are off during the 0.2 s snap.
        /// </summary>
        public void RevertCurrentSagaLevel()
        {
            SagaGestureControl.gameObject.SetActive(false);

            _levelPaginations[_currentPaginationIndex].SnapToMiddle(0.0f, 0.2f, 
                                delegate ()
                                {
                                    SagaGestureControl.gameObject.SetActive(true);
                                });
        }

        /// <summary>
        /// The current page snaps back when it is the last page or the page holding the playable
        /// level, so swiping forward cannot pass the player's progress. Otherwise the current page
        /// slides out left and the next page slides in after 0.25 s.
        /// </summary>
        public void NextSagaLevel()
        {
            SagaGestureControl.gameObject.SetActive(false);

            if (_currentPaginationIndex == LevelPages.Length - 1 || _currentPaginationIndex == GetPagination())
            {
                _levelPaginations[_currentPaginationIndex].SnapToMiddle(0.0f, 0.2f, 
                                    delegate ()
                                    {
                                        SagaGestureControl.gameObject.SetActive(true);
                                    });
            }
            else
            {
                _levelPaginations[_currentPaginationIndex].HideToLeft(0, 0.4f, null);

                _currentPaginationIndex++;
                _levelPaginations[_currentPaginationIndex].MoveTargetPivotAndUpdateBottomInfo(true, false);
                _levelPaginations[_currentPaginationIndex].ShowFromRight(0.25f, 0.4f, delegate ()
                {
                    SagaGestureControl.gameObject.SetActive(true);
                });
            }
        }

        /// <summary>
        /// On the first page a backward swipe only snaps back. Otherwise the current page slides
        /// out right and the previous page slides in from the left.
        /// </summary>
        public void PreviousSagaLevel()
        {
            SagaGestureControl.gameObject.SetActive(false);

            if (_currentPaginationIndex <= 0)
            {
                _levelPaginations[0].SnapToMiddle(0.0f, 0.2f, delegate ()
                {
                    SagaGestureControl.gameObject.SetActive(true);
                });
            }
            else
            {
                _levelPaginations[_currentPaginationIndex].HideToRight(0, 0.4f);

                _currentPaginationIndex--;
                _levelPaginations[_currentPaginationIndex].MoveTargetPivotAndUpdateBottomInfo(true, false);
                _levelPaginations[_currentPaginationIndex].ShowFromLeft(0.25f, 0.4f, delegate ()
                {
                    SagaGestureControl.gameObject.SetActive(true);
                });
            }
        }
        #endregion

        #region UI Control
        /// <summary>
        /// Plays the shake trigger, then fills the panel for the selected node.
        /// </summary>
        public void UpdateBottomInfoPanel(LevelNode levelNode)
        {
            BottomInfoAnimator.SetTrigger("Shake");

            InstantUpdateBottomInfoPanel(levelNode);
        }

        /// <summary>
        /// Looks up the node's data by its LevelIndex and rewires the start button. Old listeners
        /// are removed first, so a tap loads only the most recently shown node.
        /// </summary>
        public void InstantUpdateBottomInfoPanel(LevelNode levelNode)
        {
            Data.MapLevelDataItem levelItem = LevelData.LevelData[levelNode.LevelIndex];

            BottomInfoTitle.text = levelItem.LevelTitle;
            ExpenseText.text = "开销：" + GameUtility.MoneyToString(levelItem.Cost);



            StartGameButton.onClick.RemoveAllListeners();
            StartGameButton.onClick.AddListener(
                delegate ()
                {
                    GameController.Instance.LoadSelectedLevel(levelNode);
                }       
            );
        }

        public void ShowBottomInfoPanel()
        {
            BottomInfoAnimator.SetTrigger("Show");
        }

        public void InstantShowBottomInfoPanel()
        {
            BottomInfoAnimator.SetTrigger("Idle");
        }
        public void HideBottomInfoPanel()
        {
            BottomInfoAnimator.SetTrigger("Hide");
        }

        public void InstantHideBottomInfoPanel()
        {
            BottomInfoAnimator.SetTrigger("Init");
        }
        #endregion
    }
}
