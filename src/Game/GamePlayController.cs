/*
 * Runs one play session of a level. CreateLevel loads the level's settings by index, spawns its
 * hint pages, and builds either a multiple-choice grid or two scroll-match strips, all hidden
 * behind the first hint. NextHint and PrevHint page through the hints. Paging past the last hint
 * reveals the inventory panel and the answer field, and paging back hides them again. Picking a
 * choice, or ConfirmMatch, reports the outcome to Business, dims the screen, animates the picked
 * item to the world origin and then spawns the result dialog. Most handlers turn the canvas
 * GraphicRaycaster off while a tween runs and back on in its completion callback, so clicks are
 * blocked during animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Obdevia.Games.My90s.Core;
using Obdevia.Games.My90s.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Obdevia.Games.My90s.Game {
    public class GamePlayController : ISingleton<GamePlayController> {
        /// <summary>
        /// Table of per-level settings, indexed by level index.
        /// </summary>
        [SerializeField] private GameLevelObject m_GameLevelSettings;
        /// <summary>
        /// Set by ReInit at the start of CreateLevel. Most methods read LevelType from it, so they
        /// must not run before a level has been created.
        /// </summary>
        private GameLevelObjectItem _levelSetting;
        
        /// <summary>
        /// Its GraphicRaycaster is the main input gate: handlers switch it off before a tween and
        /// back on when the tween completes. DestroyLevel disables the whole canvas and CreateLevel
        /// enables it again.
        /// </summary>
        [SerializeField] private Canvas m_GamePlayCanvas;
        [SerializeField] private Transform m_GameHintContainer;
        /// <summary>
        /// One field root per GameLevelType, indexed by casting the enum to int, so the array order
        /// must follow the enum's values.
        /// </summary>
        [SerializeField] private GameObject[] _gameFields;

        /// <summary>
        /// The left arrow shows only when there is a page to go back to. The right arrow is hidden
        /// once the answer field is on screen.
        /// </summary>
        [SerializeField] private GameObject m_LeftArrow;
        [SerializeField] private GameObject m_RightArrow;
        /// <summary>
        /// Full-screen image that goes from transparent white to half opacity behind the answer
        /// animations. CreateLevel hides it again.
        /// </summary>
        [SerializeField] private Image m_Shroud;

        [SerializeField] private Transform m_ResultDialogPrefab;
        
        [SerializeField] private MultipleChoiceElement _multipleChoiceElement;
        [SerializeField] private ScrollMatchElement _scrollMatchElement;
        [SerializeField] private GameInventoryPanel _gameInventoryPanel;
        [SerializeField] private GameExtraHintPanel _gameExtraHintPanel;
        
        #region Level setting
        /// <summary>
        /// Indexes LevelObjects directly, so a levelIndex outside the table throws instead of
        /// giving null.
        /// </summary>
        public GameLevelObjectItem GetLevelSettingsFromLevelIndex(int levelIndex) {
            return m_GameLevelSettings.LevelObjects[levelIndex];
        }

        /// <summary>
        /// Hint pages of the loaded level, in HintPrefabs order. _currentGameHintIndex runs from 0
        /// to Count, and the value Count means the answer field is showing instead of a hint page.
        /// </summary>
        private List<GameHint> _gameHintPages;
        private int _currentGameHintIndex;
        /// <summary>
        /// Asks the element that matches the loaded level type; any other level type answers false.
        /// </summary>
        public bool CanUseEraser() {
            if (_levelSetting.LevelType == GameLevelType.Multiplechoice) {
                return _multipleChoiceElement.CanEraserBeUsed();
            }
            
            if (_levelSetting.LevelType == GameLevelType.ScrollMatch) {
                return _scrollMatchElement.CanEraserBeUsed();
            }

            return false;
        }

        /// <summary>
        /// Same dispatch by level type as CanUseEraser, for the memory bread item.
        /// </summary>
        public bool CanUseMemoryBread() {
            if (_levelSetting.LevelType == GameLevelType.Multiplechoice) {
                return _multipleChoiceElement.CanMemoryBreadBeUsed();
            }
            
            if (_levelSetting.LevelType == GameLevelType.ScrollMatch) {
                return _scrollMatchElement.CanMemoryBreadBeUsed();
            }

            return false;
        }

        /// <summary>
        /// Reads the loaded level's settings, so it only has meaning after CreateLevel.
        /// </summary>
        public string GetCurrentLevelExtraHint() {
            return _levelSetting.InGameHintText;
        }
        #endregion
        
        #region Button interactions
        
        /// <summary>
        /// When the index already equals Count, the answer field is showing and there is nothing
        /// further to page to, so the click is ignored without a sound.
        /// </summary>
        public void NextHint() {
            if (_currentGameHintIndex >= _gameHintPages.Count) {
                return;
            }
            SoundRoom.Instance.PlayGenericButtonClickSFX();
            // Input stays blocked until the incoming page or field finishes animating; each branch
            // turns the raycaster back on in its own callback.
            m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = false;
            _gameHintPages[_currentGameHintIndex].HideToLeft();
            // Leaving the last page: with 3 pages at index 2, page 2 slides out, the field appears
            // and the index becomes 3, which PrevHint reads as "field showing".
            if (_currentGameHintIndex >= _gameHintPages.Count - 1) {
                _gameInventoryPanel.Show();
                // The multiple-choice container is activated before ShowAllChoices because
                // CreateFixedNumberChoice leaves it inactive after building it.
                if (_levelSetting.LevelType == GameLevelType.Multiplechoice) {
                    _multipleChoiceElement.GameChoiceContainer.gameObject.SetActive(true);
                    ShowAllChoices(() => {
                        m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = true;
                    });
                } else if (_levelSetting.LevelType == GameLevelType.ScrollMatch) {
                    ShowScrollMatchGameField(() => {
                        m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = true;
                    });
                }
                m_RightArrow.SetActive(false);
                _currentGameHintIndex++;
                // The index is at least 1 after the increment, so the back arrow is shown here.
                m_LeftArrow.SetActive(_currentGameHintIndex > 0);
            } else {
                // The index moves first so that the page that slides in is the next one. The back
                // arrow appears only when that page has finished arriving.
                _currentGameHintIndex++;
                _gameHintPages[_currentGameHintIndex].ShowFromRight(0.15f,() => {
                    m_LeftArrow.SetActive(true);
                    m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = true;
                });
            }
        }

        /// <summary>
        /// Mirror of NextHint; at index 0 there is no earlier page, so the click is ignored.
        /// </summary>
        public void PrevHint() {
            if (_currentGameHintIndex <= 0) {
                return;
            }
            SoundRoom.Instance.PlayGenericButtonClickSFX();
            m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = false;
            // Going back always leaves something ahead, so the forward arrow is turned on straight
            // away.
            m_RightArrow.SetActive(true);
            // Index equal to Count means the field is showing, so the field and the inventory are
            // hidden instead of a hint page. With 3 pages at index 3, the field hides, the index
            // becomes 2 and page 2 slides in from the left.
            if (_currentGameHintIndex >= _gameHintPages.Count) {
                _gameInventoryPanel.Hide();
                if (_levelSetting.LevelType == GameLevelType.Multiplechoice) {
                    HideAllChoices();
                } else if (_levelSetting.LevelType == GameLevelType.ScrollMatch) {
                    HideScrollMatchGameField();
                }
            } else {
                _gameHintPages[_currentGameHintIndex].HideToRight();
            }
            _currentGameHintIndex--;
            // The back arrow is decided after the animation, from the new index: it is hidden only
            // when page 0 is reached.
            _gameHintPages[_currentGameHintIndex].ShowFromLeft(0.15f, () => {
                m_LeftArrow.SetActive(_currentGameHintIndex != 0);
                m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = true;
            });
        }

        /// <summary>
        /// Used once a choice is picked. The container's own raycaster is disabled so no second
        /// pick can land, and every other child that has a GameChoiceTypeGrid is hidden. The picked
        /// one is matched by Transform reference.
        /// </summary>
        public void HideIrrelativeChoices(Transform relativeChoice) {
            _multipleChoiceElement.GameChoiceContainer.GetComponent<GraphicRaycaster>().enabled = false;
            for (int i = 0; i < _multipleChoiceElement.GameChoices.Count; i++) {
                if (_multipleChoiceElement.GameChoices[i] == relativeChoice) {
                    continue;
                }
                GameChoiceTypeGrid grid = _multipleChoiceElement.GameChoices[i].GetComponent<GameChoiceTypeGrid>();
                if (grid != null) {
                    grid.Hide();
                }
            }
        }
        
        /// <summary>
        /// Same as HideIrrelativeChoices with no exception. The container raycaster stays off until
        /// ShowAllChoices turns it back on.
        /// </summary>
        public void HideAllChoices() {
            _multipleChoiceElement.GameChoiceContainer.GetComponent<GraphicRaycaster>().enabled = false;
            for (int i = 0; i < _multipleChoiceElement.GameChoices.Count; i++) {
                GameChoiceTypeGrid grid = _multipleChoiceElement.GameChoices[i].GetComponent<GameChoiceTypeGrid>();
                if (grid != null) {
                    grid.Hide();
                }
            }
        }
        /// <summary>
        /// Staggers the grids by 0.15 seconds each: four choices start showing with delays 0, 0.15,
        /// 0.30 and 0.45. Only the grid at the final index carries the callback, so the container
        /// raycaster and onComplete fire when the last one to start has finished.
        /// </summary>
        public void ShowAllChoices(Action onComplete = null) {
            for (int i = 0; i < _multipleChoiceElement.GameChoices.Count; i++) {
                GameChoiceTypeGrid grid = _multipleChoiceElement.GameChoices[i].GetComponent<GameChoiceTypeGrid>();
                if (grid != null) {
                    if (i < _multipleChoiceElement.GameChoices.Count - 1) { 
                        grid.Show(0.15f * i);
                    } else {
                        grid.Show(0.15f * i, () => {
                            _multipleChoiceElement.GameChoiceContainer.GetComponent<GraphicRaycaster>().enabled = true;
                            if (onComplete != null) {
                                onComplete();
                            }
                        });
                    }
                }
            }
        }
        
        /// <summary>
        /// Reports the completion for the current play level, clears both panels and the other
        /// choices, then runs the fly-in with correctChoice set to true.
        /// </summary>
        public void PickCorrectChoice(Transform rightChoiceTransform) {
            Business.Instance.SendLevelDependentEvent(Business.BIEvent.OnCompleteLevel, GameBaseData.Instance.CurrentPlayLevel);
            _gameInventoryPanel.Hide();
            _gameExtraHintPanel.Hide();
            HideIrrelativeChoices(rightChoiceTransform);
            ChoiceFlyToMiddle(rightChoiceTransform, true);
        }
        
        /// <summary>
        /// Same path as PickCorrectChoice, but it reports a failure and leaves correctChoice false,
        /// so the dialog shows its wrong-result form.
        /// </summary>
        public void PickWrongChoice(Transform wrongChoiceTransform) {
            Business.Instance.SendLevelDependentEvent(Business.BIEvent.OnFailLevel, GameBaseData.Instance.CurrentPlayLevel);
            _gameInventoryPanel.Hide();
            _gameExtraHintPanel.Hide();
            HideIrrelativeChoices(wrongChoiceTransform);
            ChoiceFlyToMiddle(wrongChoiceTransform);
        }

        /// <summary>
        /// Animates the choice's first child, not the choice itself. Timeline: the shroud fades to
        /// 0.5 over 2 seconds. After 0.2 seconds the image moves to the world origin and grows to
        /// 1.3 over 3 seconds. At about 3.2 seconds it waits 1.5 seconds and then shrinks to 0 over
        /// 1 second with InBack. At about 5.7 seconds the result dialog is spawned.
        /// </summary>
        private void ChoiceFlyToMiddle(Transform choice, bool correctChoice = false) {
            Transform choiceImage = choice.GetChild(0);
            m_Shroud.color = new Color(1, 1, 1, 0);
            m_Shroud.gameObject.SetActive(true);
            // The pick effect is parented to the image and removed on its own 10-second timer,
            // apart from the tween chain.
            Transform choicePickEffect = Instantiate<Transform>(_multipleChoiceElement.ChoicePickEffect, choiceImage, false);
            Destroy(choicePickEffect.gameObject, 10f);
            m_Shroud.DOFade(0.5f, 2f);
            choiceImage.DOMove(Vector3.zero, 3).SetDelay(0.2f);
            choiceImage.DOScale(1.3f, 3f).SetDelay(0.2f).OnComplete(() => {
                choiceImage.DOScale(0, 1f).SetEase(Ease.InBack).SetDelay(1.5f).OnComplete(() => {
                        // SetAsLastSibling makes the dialog draw above every other child of the
                        // canvas, including the shroud.
                        Transform resultDialogTransform = Instantiate<Transform>(m_ResultDialogPrefab, m_GamePlayCanvas.transform, false);
                        resultDialogTransform.SetAsLastSibling();
                        GameResultDialog dialog = resultDialogTransform.GetComponent<GameResultDialog>();
                        // The dialog gets the same answer title, text and prefab whether the pick
                        // was right or wrong. Only the Show call that follows differs.
                        dialog.InitResultDialog(_levelSetting.AnswerTitleText, _levelSetting.AnswerContentText, _levelSetting.AnswerPrefab);
                        if (correctChoice == false) {
                            dialog.ShowWrongResultDialog();
                        } else {
                            dialog.ShowCorrectResultDialog();
                        }
                    }
                );
            });
        }
        #endregion
        
        #region Scroll Match gameplay
        /// <summary>
        /// The top strip, the button group and the bottom strip are each placed 200 units right of
        /// their resting x, then slide to x 0 while fading in over 0.3 seconds. The fixed y values
        /// restore their vertical layout. onComplete and the unlock ride only on the button group's
        /// fade.
        /// </summary>
        private void ShowScrollMatchGameField(Action onComplete = null) {
            float fadeDuration = 0.3f;
            float slideAmount = 200;
            _scrollMatchElement.TopScrollCanvasGroup.DOFade(1, fadeDuration);
            _scrollMatchElement.ButtonCanvasGroup.DOFade(1, fadeDuration).OnComplete(() => {
                if (onComplete != null) {
                    onComplete();
                }
                _scrollMatchElement.UnlockScrollMatchPage();
            });
            _scrollMatchElement.BtmScrollCanvasGroup.DOFade(1, fadeDuration);
            
            // Positions are reset before the slide tweens are created, so every reveal starts from
            // the same offset whatever a previous hide left behind.
            _scrollMatchElement.TopScrollCanvasGroup.GetComponent<RectTransform>().anchoredPosition = new Vector2(slideAmount, 190.84f);
            _scrollMatchElement.BtmScrollCanvasGroup.GetComponent<RectTransform>().anchoredPosition = new Vector2(slideAmount, -197);
            _scrollMatchElement.ButtonCanvasGroup.GetComponent<RectTransform>().anchoredPosition = new Vector2(slideAmount, -9);
            _scrollMatchElement.TopScrollCanvasGroup.GetComponent<RectTransform>().DOAnchorPosX(0, fadeDuration);
            _scrollMatchElement.BtmScrollCanvasGroup.GetComponent<RectTransform>().DOAnchorPosX(0, fadeDuration);
            _scrollMatchElement.ButtonCanvasGroup.GetComponent<RectTransform>().DOAnchorPosX(0, fadeDuration);
        }

        /// <summary>
        /// Reverse of ShowScrollMatchGameField. The page is locked first so it cannot be scrolled
        /// while fading; the groups then fade to 0 and slide 200 units right. It has no completion
        /// callback, so callers restore input themselves.
        /// </summary>
        private void HideScrollMatchGameField() {
            float fadeDuration = 0.3f;
            float slideAmount = 200;
            _scrollMatchElement.LockScrollMatchPage();
            _scrollMatchElement.TopScrollCanvasGroup.DOFade(0, fadeDuration);
            _scrollMatchElement.ButtonCanvasGroup.DOFade(0, fadeDuration);
            _scrollMatchElement.BtmScrollCanvasGroup.DOFade(0, fadeDuration);
            _scrollMatchElement.TopScrollCanvasGroup.GetComponent<RectTransform>().DOAnchorPosX(slideAmount, fadeDuration);
            _scrollMatchElement.BtmScrollCanvasGroup.GetComponent<RectTransform>().DOAnchorPosX(slideAmount, fadeDuration);
            _scrollMatchElement.ButtonCanvasGroup.GetComponent<RectTransform>().DOAnchorPosX(slideAmount, fadeDuration);
        }
        
        /// <summary>
        /// Snaps the top strip to the nearest item after a drag, taking items to be 182 units
        /// apart. A content x of -400 gives 400 / 182 ≈ 2.2, which rounds to 2, so it snaps to
        /// normalized position 2/3. Dividing by 3 gives snap stops at 0, 1/3, 2/3 and 1.
        /// </summary>
        public void OnEndScrollTopScrollView(BaseEventData data) {
            m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = false;
            float contentAnchorX = _scrollMatchElement.TopScrollRect.content.anchoredPosition.x;
            int itemIndex = Mathf.RoundToInt(Mathf.Abs(contentAnchorX) / 182f);
            _scrollMatchElement.TopScrollRect.DOHorizontalNormalizedPos(itemIndex / 3f, 0.15f).OnComplete(() => {
                m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = true;
            });
        }

        /// <summary>
        /// Steps one item right by adding a third of the normalized range, clamped to 0..1: from
        /// 0.9 it goes to 1, not 1.23.
        /// </summary>
        public void NextTopScrollViewOption() {
            m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = false;
            float normalizedPos = Mathf.Clamp01(_scrollMatchElement.TopScrollRect.horizontalNormalizedPosition + 1 / 3f);
            _scrollMatchElement.TopScrollRect.DOHorizontalNormalizedPos(normalizedPos, 0.15f).OnComplete(()=> {
                m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = true;
            });
        }
        /// <summary>
        /// Steps one item left; from 0.2, subtracting a third clamps to 0.
        /// </summary>
        public void PrevTopScrollViewOption() {
            m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = false;
            float normalizedPos = Mathf.Clamp01(_scrollMatchElement.TopScrollRect.horizontalNormalizedPosition - 1 / 3f);
            _scrollMatchElement.TopScrollRect.DOHorizontalNormalizedPos(normalizedPos, 0.15f).OnComplete(()=> {
                m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = true;
            });
        }
        
        /// <summary>
        /// Bottom-strip counterpart of OnEndScrollTopScrollView, with the same 182-unit spacing and
        /// four snap stops.
        /// </summary>
        public void OnEndScrollBtmScrollView(BaseEventData data) {
            m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = false;
            float contentAnchorX = _scrollMatchElement.BtmScrollRect.content.anchoredPosition.x;
            int itemIndex = Mathf.RoundToInt(Mathf.Abs(contentAnchorX) / 182f);
            _scrollMatchElement.BtmScrollRect.DOHorizontalNormalizedPos(itemIndex / 3f, 0.15f).OnComplete(() => {
                m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = true;
            });
        }

        /// <summary>
        /// Bottom-strip counterpart of NextTopScrollViewOption.
        /// </summary>
        public void NextBtmScrollViewOption() {
            m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = false;
            float normalizedPos = Mathf.Clamp01(_scrollMatchElement.BtmScrollRect.horizontalNormalizedPosition + 1 / 3f);
            _scrollMatchElement.BtmScrollRect.DOHorizontalNormalizedPos(normalizedPos, 0.15f).OnComplete(()=> {
                m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = true;
            });
        }
        /// <summary>
        /// Bottom-strip counterpart of PrevTopScrollViewOption.
        /// </summary>
        public void PrevBtmScrollViewOption() {
            m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = false;
            float normalizedPos = Mathf.Clamp01(_scrollMatchElement.BtmScrollRect.horizontalNormalizedPosition - 1 / 3f);
            _scrollMatchElement.BtmScrollRect.DOHorizontalNormalizedPos(normalizedPos, 0.15f).OnComplete(()=> {
                m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = true;
            });
        }
        
        /// <summary>
        /// The focused item of each strip is the scroll offset divided by 182 and rounded, plus 1
        /// to skip the empty padding item that CreateScrollMatchChoice puts at index 0. An offset
        /// of -364 gives 2, then index 3, the third real prefab.
        /// </summary>
        public void ConfirmMatch() {
            float contentAnchorTopX = _scrollMatchElement.TopScrollRect.content.anchoredPosition.x;
            int focusTopItemIndex = Mathf.RoundToInt(Mathf.Abs(contentAnchorTopX) / 182f) + 1;
            float contentAnchorBtmX = _scrollMatchElement.BtmScrollRect.content.anchoredPosition.x;
            int focusBtmItemIndex = Mathf.RoundToInt(Mathf.Abs(contentAnchorBtmX) / 182f) + 1;
            GameChoiceScrollMatchGrid topItem = _scrollMatchElement.TopScrollMatchGrids[focusTopItemIndex];
            GameChoiceScrollMatchGrid btmItem = _scrollMatchElement.BtmScrollMatchGrids[focusBtmItemIndex];
            // If either focused item was erased, the confirm does nothing at all, before any
            // sound, event or input lock.
            if (topItem.IsErased || btmItem.IsErased) {
                return;
            }
            SoundRoom.Instance.PlayChoiceSelectIntro();
            m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = false;
            _gameInventoryPanel.Hide();
            _gameExtraHintPanel.Hide();
            HideScrollMatchGameField();
            // The match counts as correct only when both focused items are flagged correct; one
            // correct item alone is reported as a failure.
            bool correct = topItem.IsCorrectAnswer && btmItem.IsCorrectAnswer;
            if (correct) {
                Business.Instance.SendLevelDependentEvent(Business.BIEvent.OnCompleteLevel, GameBaseData.Instance.CurrentPlayLevel);
            } else {
                Business.Instance.SendLevelDependentEvent(Business.BIEvent.OnFailLevel, GameBaseData.Instance.CurrentPlayLevel);
            }
            // Copies of the two items are made under the ScrollMatch field root and placed at the
            // originals' world positions. The animation runs on these copies while the real strips
            // fade out underneath.
            Transform dummyTopTarget = Instantiate<Transform>(topItem.transform, _gameFields[(int)GameLevelType.ScrollMatch].transform, false);
            dummyTopTarget.position = topItem.transform.position;
            
            Transform dummyBtmTarget = Instantiate<Transform>(btmItem.transform, _gameFields[(int)GameLevelType.ScrollMatch].transform, false);
            dummyBtmTarget.position = btmItem.transform.position;
            
            m_Shroud.color = new Color(1, 1, 1, 0);
            m_Shroud.gameObject.SetActive(true);
            m_Shroud.DOFade(0.5f, 2f);
            // Timeline: the shroud fades to 0.5 over 2 seconds, and the copies grow to 1.5 over 2
            // seconds. After 2.5 seconds both move to the world origin and shrink to 0 over 1
            // second with InBack. At about 3.5 seconds the bottom copy's completion runs the steps
            // below.
            dummyTopTarget.DOScale(1.5f, 2f);
            dummyBtmTarget.DOScale(1.5f, 2f);
            dummyTopTarget.DOMove(Vector3.zero, 1).SetDelay(2.5f);
            dummyTopTarget.DOScale(0, 1f).SetDelay(2.5f).SetEase(Ease.InBack);
            dummyBtmTarget.DOMove(Vector3.zero, 1).SetDelay(2.5f);
            // Only the bottom copy's tween has the callback. Because both copies share the same
            // timing, it also stands for the top one.
            dummyBtmTarget.DOScale(0, 1f).SetDelay(2.5f).SetEase(Ease.InBack).OnComplete(() => {
                Transform resultDialogTransform = Instantiate<Transform>(m_ResultDialogPrefab, m_GamePlayCanvas.transform, false);
                resultDialogTransform.SetAsLastSibling();
                GameResultDialog dialog = resultDialogTransform.GetComponent<GameResultDialog>();
                dialog.InitResultDialog(_levelSetting.AnswerTitleText, _levelSetting.AnswerContentText, _levelSetting.AnswerPrefab);
                if (correct == false) {
                    dialog.ShowWrongResultDialog();
                } else {
                    dialog.ShowCorrectResultDialog();
                }
                Destroy(dummyTopTarget.gameObject);
                Destroy(dummyBtmTarget.gameObject);
                // This is where input comes back after ConfirmMatch turned the raycaster off;
                // nothing else in this path re-enables it.
                m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = true;
            });
        }
        #endregion
        
        /// <summary>
        /// Disables the canvas, destroys the hint page objects, empties the list and clears the
        /// element that matches the loaded level type.
        /// </summary>
        public void DestroyLevel() {
            m_GamePlayCanvas.enabled = false;
            if (_gameHintPages.Count > 0) {
                foreach (GameHint hint in _gameHintPages) {
                    Destroy(hint.gameObject);
                }
                _gameHintPages.Clear();
            }

            if (_levelSetting.LevelType == GameLevelType.Multiplechoice) {
                _multipleChoiceElement.ClearElement();
            } else if (_levelSetting.LevelType == GameLevelType.ScrollMatch) {
                _scrollMatchElement.ClearElement();
            }
        }

        /// <summary>
        /// Coroutine, so it must run through StartCoroutine. ReInit comes first, so _levelSetting,
        /// the inventory callbacks and the arrows are ready before anything is spawned. The final
        /// yield of a plain value waits one frame.
        /// </summary>
        public IEnumerator CreateLevel(int levelIndex) {
            ReInit(levelIndex);
            m_Shroud.gameObject.SetActive(false);
            m_GamePlayCanvas.enabled = true;
            _currentGameHintIndex = 0;
            // Prefabs without a GameHint are still instantiated under the container, but they are
            // not added to the page list, so paging skips them.
            foreach (Transform hintTransform in _levelSetting.HintPrefabs) {
                Transform hintTransformObject = Instantiate<Transform>(hintTransform, m_GameHintContainer, false);
                GameHint hint = hintTransformObject.GetComponent<GameHint>();
                if (hint != null) {
                    _gameHintPages.Add(hint);
                }
            }

            // Starts at 1, so only the first page stays visible when the level opens.
            for (int i = 1; i < _gameHintPages.Count; i++) {
                _gameHintPages[i].Visible = false;
            }

            // Every field is switched off, then only the one for this level type is switched on,
            // by enum value as index.
            foreach (GameObject gameField in _gameFields) {
                gameField.SetActive(false);
            }
            _gameFields[(int)_levelSetting.LevelType].SetActive(true);
            // ReInit has just deactivated the panel. It is activated again here, and NextHint
            // calls Show on it later.
            _gameInventoryPanel.gameObject.SetActive(true);
            if (_levelSetting.LevelType == GameLevelType.Multiplechoice) {
                // GridType picks which container holds the choices. Every other choice method
                // reads the container stored here.
                _multipleChoiceElement.GameChoiceContainer = _multipleChoiceElement.GameChoiceContainers[(int)_levelSetting.GridType];
                switch (_levelSetting.Choice) {
                    case ChoiceType.Fixednumber:
                        yield return StartCoroutine(CreateFixedNumberChoice());
                        break;
                    case ChoiceType.Random:
                        Debug.LogError("Not Implemented YET");
                        break;
                    default:
                        break;
                }
            } else if (_levelSetting.LevelType == GameLevelType.ScrollMatch) {
                // Yielding the enumerator runs CreateScrollMatchChoice as a nested coroutine. The
                // strips are then hidden until NextHint reveals them.
                yield return CreateScrollMatchChoice();
                _scrollMatchElement.HideAndDisableCanvasGroup();
            }
            yield return 1;
        }

        /// <summary>
        /// Lazily creates the hint list, destroys pages left from an earlier level, reinitialises
        /// the element for the level type and binds the inventory buttons to that element.
        /// </summary>
        private void ReInit(int levelIndex) {
            _levelSetting = GetLevelSettingsFromLevelIndex(levelIndex);
            if (_gameHintPages == null) {
                _gameHintPages = new List<GameHint>();
            }
            if (_gameHintPages.Count > 0) {
                foreach (GameHint hint in _gameHintPages) {
                    Destroy(hint.gameObject);
                }
                _gameHintPages.Clear();
            }

            if (_levelSetting.LevelType == GameLevelType.Multiplechoice) {
                _multipleChoiceElement.ReInit();
                // The eraser reports its use, blocks main input, removes wrong choices at random
                // and unblocks input 0.5 seconds later. Invoke finds ReEnableMainGraphicRaycaster
                // by name, so renaming that method silently stops input from coming back.
                _gameInventoryPanel.Setup(onEraserClicked: () => {
                        Business.Instance.SendGenericEvent(Business.BIEvent.OnUseEraser);
                        m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = false;
                        _multipleChoiceElement.RandomDisableWrongChoices();
                        Invoke("ReEnableMainGraphicRaycaster", 0.5f);
                    }, 
                onMemoryBreadClicked: () => {
                    Business.Instance.SendGenericEvent(Business.BIEvent.OnUseMemoryBread);
                    _multipleChoiceElement.ShowMemoryBreadHint();
                    _gameExtraHintPanel.Show();
                });
            } else if (_levelSetting.LevelType == GameLevelType.ScrollMatch) {
                _scrollMatchElement.ReInit();
                // Same bindings as the multiple-choice branch, aimed at the scroll-match element.
                _gameInventoryPanel.Setup(onEraserClicked: () => {
                    Business.Instance.SendGenericEvent(Business.BIEvent.OnUseEraser);
                    m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = false;
                    _scrollMatchElement.RandomDisableWrongChoices();
                    Invoke("ReEnableMainGraphicRaycaster", 0.5f);
                }, 
                onMemoryBreadClicked: () => {
                    Business.Instance.SendGenericEvent(Business.BIEvent.OnUseMemoryBread);
                    _scrollMatchElement.ShowMemoryBreadHint();
                    _gameExtraHintPanel.Show();
                });
            }
            // Resets the UI to the first-page state: no back arrow, forward arrow on, and the
            // inventory and extra hint hidden until the answer field is reached.
            m_LeftArrow.SetActive(false);
            m_RightArrow.SetActive(true);
            _gameInventoryPanel.gameObject.SetActive(false);
            _gameExtraHintPanel.MyAnimator.gameObject.SetActive(false);
        }

        /// <summary>
        /// Target of the string-based Invoke in ReInit's eraser callbacks.
        /// </summary>
        private void ReEnableMainGraphicRaycaster() {
            m_GamePlayCanvas.GetComponent<GraphicRaycaster>().enabled = true;
        }

        /// <summary>
        /// Instantiates the first NumberOfChoices prefabs, so ChoicePrefabs needs at least that
        /// many entries. After shuffling, SetAsLastSibling is applied in list order, so the
        /// children's order matches the shuffled list. The container stays active for one frame,
        /// then hides until NextHint reactivates it.
        /// </summary>
        private IEnumerator CreateFixedNumberChoice() {
            _multipleChoiceElement.GameChoiceContainer.gameObject.SetActive(true);
            for (int i = 0; i < _levelSetting.NumberOfChoices; i++) { 
                Transform choice = Instantiate<Transform>(_levelSetting.ChoicePrefabs[i], _multipleChoiceElement.GameChoiceContainer, false);
                _multipleChoiceElement.GameChoices.Add(choice);
            }
            RandomizeList(_multipleChoiceElement.GameChoices);
            foreach (Transform choice in _multipleChoiceElement.GameChoices) {
                choice.SetAsLastSibling();
            }
            yield return new WaitForEndOfFrame();
            _multipleChoiceElement.GameChoiceContainer.gameObject.SetActive(false);
            yield return 1;
        }

        /// <summary>
        /// Each strip gets an empty padding item at both ends. With 3 top prefabs, indices 0 and 4
        /// are empty and 1–3 are prefabs, 5 in all. This padding is why ConfirmMatch adds 1 to its
        /// computed index.
        /// </summary>
        private IEnumerator CreateScrollMatchChoice() {
            for (int i = 0; i < _levelSetting.TopScrollMatchPrefabs.Count + 2; i++) {
                Transform choice = null;
                if (i == 0 || i == _levelSetting.TopScrollMatchPrefabs.Count + 1) {
                    choice = Instantiate<RectTransform>(_scrollMatchElement.ScrollRectEmptyItem);
                } else {
                    choice = Instantiate<Transform>(_levelSetting.TopScrollMatchPrefabs[i - 1]);
                }
                choice.SetParent(_scrollMatchElement.TopScrollRect.content);
                // The grid lists stay index-aligned with the strip's children, padding included; a
                // padding item adds null here if it has no GameChoiceScrollMatchGrid.
                _scrollMatchElement.TopScrollMatchGrids.Add(choice.GetComponent<GameChoiceScrollMatchGrid>());
            }
            for (int i = 0; i < _levelSetting.BottomScrollMatchPrefabs.Count + 2; i++) {
                Transform choice = null;
                if (i == 0 || i == _levelSetting.BottomScrollMatchPrefabs.Count + 1) {
                    choice = Instantiate<RectTransform>(_scrollMatchElement.ScrollRectEmptyItem);
                } else {
                    choice = Instantiate<Transform>(_levelSetting.BottomScrollMatchPrefabs[i - 1]);
                }
                choice.SetParent(_scrollMatchElement.BtmScrollRect.content);
                _scrollMatchElement.BtmScrollMatchGrids.Add(choice.GetComponent<GameChoiceScrollMatchGrid>());
            }
            yield return new WaitForEndOfFrame();
        }
        
        /// <summary>
        /// Shuffles in place with strength rounds, 20 by default: each round takes a random element
        /// out and reinserts it at a random index. The list must not be empty, since an empty list
        /// makes the first index lookup throw.
        /// </summary>
        private void RandomizeList<T>(List<T> source, int strength = 20) {
            for (int i = 0; i < strength; i++) {
                T item = source[UnityEngine.Random.Range(0, source.Count)];
                source.Remove(item);
                source.Insert(UnityEngine.Random.Range(0, source.Count), item);
            }
        }
    }
}
