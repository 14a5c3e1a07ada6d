/*
 * Manages one page of the level map. It sets each LevelNode's state from the saved playable level
 * index, moves a focus marker over the current or clicked node, and keeps the bottom info panel in
 * step through MegaLevelController. It also slides the whole page in or out horizontally with a
 * CanvasGroup fade. SetUpLevel leaves the page hidden to the right, so a show method must follow
 * before the page is seen. Clicks are blocked while pages slide in or out and come back only when
 * a show or snap tween completes.
 */
using System;
using System.Linq;
using DG.Tweening;
using Obdevia.Games.My90s.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Obdevia.Games.My90s.Core
{
    public class LevelPagination : MonoBehaviour
    {
        /// <summary>
        /// Carries the page's fade through alpha and whether it receives clicks through
        /// blocksRaycasts.
        /// </summary>
        public CanvasGroup MyCanvasGroup;
        public GameObject VFXGroup;

        public RectTransform TargetPivot;
        /// <summary>
        /// Added to the node's y so the marker sits offset from the node it focuses.
        /// </summary>
        public float TargetPivotOffsetY;

        /// <summary>
        /// Each node's InMapLevelIndex must equal its position in this array, and the last entry is
        /// treated as the page's highest LevelIndex.
        /// </summary>
        public LevelNode[] LevelNodes;
        
        public Image LevelGraphicImage;
        public GameObject LevelNodeGroup; //这个物体下面有每个关卡的节点.

        /// <summary>
        /// Cached lazily by the hide, show and snap methods; Distance relies on one of them having
        /// run first.
        /// </summary>
        private RectTransform _rectTransform;

        /// <summary>
        /// Static, so one tween is shared by every pagination: a marker move started on any page
        /// kills a move still running on another.
        /// </summary>
        private static Tweener _targetTweener;

        public bool Enable
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        public bool UIEnable
        {
            get { return MyCanvasGroup.blocksRaycasts; }
            set { MyCanvasGroup.blocksRaycasts = value; }
        }

        public bool VFXEnable
        {
            set
            {
                if (VFXGroup != null)
                {
                    // On a page whose first level is beyond the playable index, the setter returns
                    // and VFXGroup keeps its current active state, whether the caller is showing
                    // or hiding.
                    if (LevelNodes.First().LevelIndex > GameBaseData.Instance.PlayableLevelIndex)
                        return;
                    
                    VFXGroup.SetActive(value);
                }
            }
        }

        public float Distance
        {
            set
            {
                // Only x changes; the page keeps its vertical position.
                _rectTransform.anchoredPosition = new Vector2(value, _rectTransform.anchoredPosition.y);
            }
        }

        public int NumberOfNodes
        {
            get { return LevelNodes.Length; }
        }

        #region 焦点圈
        private void InstantMoveTargetToPosition(Vector2 position)
        {
            if (TargetPivot == null)
            {
                return;
            }

            TargetPivot.anchoredPosition = new Vector2(position.x, position.y + TargetPivotOffsetY);
        }

        private void MoveTargetToPosition(Vector2 position, Action onComplete = null)
        {
            if (TargetPivot == null)
            {
                return;
            }

            // Killing a running tween skips its OnComplete, so that move's callback never runs and
            // the Move flag stays true until this new tween finishes.
            if (_targetTweener != null)
                _targetTweener.Kill();

            // The marker's Animator stays in its moving state for the 0.2 s tween and is reset in
            // OnComplete.
            TargetPivot.GetComponent<Animator>().SetBool("Move", true);

            _targetTweener =
                TargetPivot.DOAnchorPos(new Vector2(position.x, position.y + TargetPivotOffsetY), 0.2f).OnComplete(() =>
                {
                    _targetTweener = null;
                    TargetPivot.GetComponent<Animator>().SetBool("Move", false);
                    if (onComplete != null) onComplete();
                });
        }

        public void TargetAppear()
        {
            if (TargetPivot == null)
            {
                return;
            }

            TargetPivot.gameObject.SetActive(true);
            Animator targetAnimator = TargetPivot.GetComponent<Animator>();
            targetAnimator.SetTrigger("Appear");
        }

        public void TargetDisappear()
        {
            if (TargetPivot == null)
            {
                return;
            }

            Animator targetAnimator = TargetPivot.GetComponent<Animator>();
            targetAnimator.SetTrigger("Disappear");
        }

        public void TargetFocusOnLevel(bool instantFocus = false, Action onComplete = null)
        {
            LevelNode focusLevelNode = GetFocusLevelNode();
            // Null when the playable level lies beyond every node on this page.
            if (focusLevelNode == null)
                return;

            TargetFocusOnLevel(focusLevelNode, instantFocus, onComplete);
        }

        private void TargetFocusOnLevel(int levelIndex, bool instantFocus = false, Action onComplete = null)
        {
            // levelIndex is the global LevelIndex; if no node on this page has it, the lookup
            // returns null and the overload below fails on node access, so callers pass an index
            // taken from LevelNodes.
            TargetFocusOnLevel(GetLevelNodeByLevelIndex(levelIndex), instantFocus, onComplete);
        }

        private void TargetFocusOnLevel(LevelNode node, bool instantFocus = false, Action onComplete = null)
        {
            // The position is read from LevelNodes[InMapLevelIndex] rather than from node itself,
            // so a wrong InMapLevelIndex sends the marker to another node.
            Vector2 focusPos = LevelNodes[node.InMapLevelIndex].GetComponent<RectTransform>().anchoredPosition;

            // Instant focus calls onComplete synchronously; animated focus calls it when the 0.2 s
            // tween ends, or never if another move kills the tween first.
            if (instantFocus)
            {
                InstantMoveTargetToPosition(focusPos);
                if (onComplete != null) onComplete();
            }
            else
            {
                MoveTargetToPosition(focusPos, onComplete);
            }
        }

        public void MoveTargetPivotAndUpdateBottomInfo(bool isInstantMove = false, bool isInstantUpdate = false)
        {
            // With a first node of 15 and a playable index of 12, the panel is hidden,
            // GetFocusLevelNode then returns null and the method returns, so such pages only hide
            // the panel.
            if (LevelNodes.First().LevelIndex > GameBaseData.Instance.PlayableLevelIndex) //进入hiddenpagination 则hide
            {
                MegaLevelController.Instance.HideBottomInfoPanel();
            }

            LevelNode focusLevelNode = GetFocusLevelNode();
            if (focusLevelNode == null)
                return;

            TargetFocusOnLevel(focusLevelNode, isInstantMove);

            if (isInstantUpdate)
            {
                MegaLevelController.Instance.InstantUpdateBottomInfoPanel(focusLevelNode);
            }
            else
            {
                MegaLevelController.Instance.UpdateBottomInfoPanel(focusLevelNode);
            }
        }

        #endregion

        /// <summary>
        /// 将存档里的关卡进度载入pagination
        /// </summary>
        public void SetUpLevel()
        {
            // Every node is classified against this one value: below it completed, equal to it
            // unlocked and focused, above it locked.
            int currentPlayingIndex = GameBaseData.Instance.PlayableLevelIndex;

            foreach (var node in LevelNodes)
            {
                var levelIndex = node.LevelIndex;

                // LevelData is indexed by the global LevelIndex, so each node's LevelIndex must be
                // a valid index into it.
                MapLevelDataItem levelDataItem = MegaLevelController.Instance.LevelData.LevelData[levelIndex];

                //每一个节点设置进入的按钮为相应LevelDataItem.
                AddNodeButtonListener(node, levelDataItem);

                //主图文字.
                node.SetLevelData(levelDataItem.LevelTitle);

                // Once the game is finished, the final level is shown completed even though it is
                // not below the playable index, and continue skips focusing the marker and
                // updating the panel for it.
                if (GameBaseData.Instance.IsAllLevelCompleted && levelIndex == GameBaseData.TotalLevel - 1)
                {
                    node.InstantLevelComplete();
                    continue;
                }
                    

                //已完成的关卡.
                if (levelIndex < currentPlayingIndex) //lower than current playing index.
                {
                    node.InstantLevelComplete();
                }
                
                //将解锁的关卡.
                else if (levelIndex == currentPlayingIndex) //equal to playing index.
                {
                    node.InstantLevelUnlock();
                    // Instant focus and an instant panel update leave the page correct before it
                    // is ever shown.
                    TargetFocusOnLevel(levelIndex, true);

                    MegaLevelController.Instance.InstantUpdateBottomInfoPanel(node);
                }
                
                //没解锁的关卡.
                else //great than current playing index.
                {
                    node.InstantLevelLock();
                }
            }

            //默认将隐藏.
            HideToRight();
        }

        private void AddNodeButtonListener(LevelNode node, MapLevelDataItem dataItem)
        {
            // Clearing runtime listeners first keeps repeated SetUpLevel calls from stacking
            // duplicate handlers; listeners set in the Inspector are not removed by this.
            node.LevelButton.onClick.RemoveAllListeners();

            // Clicks reach this handler only while the button is interactable, so locked nodes
            // never move the marker or change the panel.
            node.LevelButton.onClick.AddListener(() =>
            {
                MegaLevelController.Instance.UpdateBottomInfoPanel(node);
                TargetFocusOnLevel(node);
            });
        }
        
        /// <summary>
        /// 解锁某index的关卡.
        /// </summary>
        public LevelNode UnlockLevelAtIndex(int levelNodeIndexOfThisPagination, float duration = 0.5f, float delay = 0f)
        {
            // The argument is a position in LevelNodes, not a global LevelIndex, and the node is
            // returned so callers can act on it further; the two methods below follow the same
            // convention.
            LevelNodes[levelNodeIndexOfThisPagination].SetLevelUnlock(duration, delay);
            return LevelNodes[levelNodeIndexOfThisPagination];
        }


        /// <summary>
        /// 完成某关卡. 模拟关闭当前关卡之后的情形.
        /// </summary>
        /// <param name="levelNodeIndexOfThisPagination">Level node index of this pagination.</param>
        /// <param name="duration">Duration.</param>
        /// <param name="delay">Delay.</param>
        public LevelNode CompleteLevelAtIndex(int levelNodeIndexOfThisPagination, float duration = 0.5f, float delay = 0f)
        {
            LevelNodes[levelNodeIndexOfThisPagination].SetLevelComplete(duration, delay);
            return LevelNodes[levelNodeIndexOfThisPagination];
        }

        /// <summary>
        /// pagination通关动效 主要是路径动画.
        /// </summary>
        public LevelNode PathCompleteAnimationAtIndex(int levelNodeIndexOfThisPagination)
        {
            LevelNodes[levelNodeIndexOfThisPagination].PathCompleteAnimation();
            return LevelNodes[levelNodeIndexOfThisPagination];
        }

        /// <summary>
        /// 当前关卡上的level node. 里的任务就是玩家下一个将要解锁的关卡. or a hidden level node.
        /// </summary>
        public LevelNode GetFocusLevelNode()
        {
            // A page whose last level is at or below the playable index focuses its last node;
            // otherwise it searches for the node equal to the playable index. For nodes 10–14,
            // playable 20 gives node 14, 12 gives node 12 and 5 gives null.
            if (LevelNodes.Last().LevelIndex <= GameBaseData.Instance.PlayableLevelIndex)
            {
                return LevelNodes.Last();
            }
            
            foreach (var levelNode in LevelNodes)
            {
                if (levelNode.LevelIndex == GameBaseData.Instance.PlayableLevelIndex)
                {
                    return levelNode;
                }
            }

            return null;
        }

        private LevelNode GetLevelNodeByLevelIndex(int targetIndex)
        {
            foreach (var levelNode in LevelNodes)
            {
                if (levelNode.LevelIndex == targetIndex)
                {
                    return levelNode;
                }
            }

            // Null when no node on this page has that global index.
            return null;
        }

        #region DOTween Animation.
        //前滑向左
        public void HideToLeft(float delay = 0f, float duration = 0f, Action onComplete = null)
        {
            // Every hide first sends the marker its Disappear trigger and blocks clicks
            // immediately, before any delay.
            TargetDisappear();
            
            MyCanvasGroup.blocksRaycasts = false;
            VFXEnable = false;

            if (_rectTransform == null)
                _rectTransform = GetComponent<RectTransform>();

            // Exactly zero delay and duration take the immediate path: alpha 0, x at -300, page
            // deactivated and onComplete called synchronously. Any other values tween the fade and
            // slide, and the page is deactivated when the slide ends.
            if (delay == 0 && duration == 0)
            {
                MyCanvasGroup.alpha = 0;
                _rectTransform.anchoredPosition = new Vector2(-300, _rectTransform.anchoredPosition.y);
                Enable = false;

                if (onComplete != null) 
                    onComplete();
                
                return;
            }

            MyCanvasGroup.DOFade(0, duration).SetDelay(delay);
            _rectTransform.DOAnchorPosX(-300, duration).SetDelay(delay).OnComplete(() =>
            {
                Enable = false;
                if (onComplete != null) onComplete();
            });
        }
        
        //后滑向右
        public void HideToRight(float delay = 0f, float duration = 0f)
        {
            TargetDisappear();
            
            MyCanvasGroup.blocksRaycasts = false;
            VFXEnable = false;

            if (_rectTransform == null)
                _rectTransform = GetComponent<RectTransform>();

            if (delay == 0 && duration == 0)
            {
                MyCanvasGroup.alpha = 0;
                // Mirror of the left hide, parked at x = 300 with no callback; the default call at
                // the end of SetUpLevel lands here.
                _rectTransform.anchoredPosition = new Vector2(300, _rectTransform.anchoredPosition.y);
                Enable = false;
                return;
            }

            MyCanvasGroup.DOFade(0, duration).SetDelay(delay);
            _rectTransform.DOAnchorPosX(300, duration).SetDelay(delay).OnComplete(() => { Enable = false; });
        }

        //前滑向右出现.
        public void ShowFromRight(float delay = 0f, float duration = 0f, Action onComplete = null)
        {
            // The page is activated first so it is visible while fading in; clicks and VFX stay
            // off until the slide ends.
            MyCanvasGroup.alpha = 0;
            MyCanvasGroup.blocksRaycasts = false;
            VFXEnable = false;
            Enable = true;

            if (_rectTransform == null)
                _rectTransform = GetComponent<RectTransform>();

            MyCanvasGroup.DOFade(1, duration).SetDelay(delay);
            // Unlike the hides, which keep y, this resets y to 0.
            _rectTransform.anchoredPosition = new Vector2(300, 0);
            // There is no immediate path even for zero duration. Raycasts, VFX, onComplete and
            // then TargetAppear all run from this OnComplete.
            _rectTransform.DOAnchorPosX(0, duration).SetDelay(delay).OnComplete(() =>
            {
                MyCanvasGroup.blocksRaycasts = true;
                VFXEnable = true;
                
                if (onComplete != null) onComplete();
                
                TargetAppear();
            });
        }

        //后滑向左出现.
        public void ShowFromLeft(float delay = 0f, float duration = 0f, Action onComplete = null)
        {
            MyCanvasGroup.alpha = 0;
            MyCanvasGroup.blocksRaycasts = false;
            Enable = true;
            
            // The marker appears at the start of this slide, whereas ShowFromRight shows it after
            // its slide; VFX is also not switched off first here.
            TargetAppear();

            MyCanvasGroup.DOFade(1, duration).SetDelay(delay);

            if (_rectTransform == null)
                _rectTransform = GetComponent<RectTransform>();

            // Starts from x = -400, farther out than the -300 that HideToLeft leaves the page at.
            _rectTransform.anchoredPosition = new Vector2(-400, 0);
            _rectTransform.DOAnchorPosX(0, duration).SetDelay(delay).OnComplete(() =>
            {
                MyCanvasGroup.blocksRaycasts = true;
                VFXEnable = true;
                if (onComplete != null) onComplete();
            });
        }

        /// <summary>
        /// 拉回到屏幕中间.
        /// </summary>
        public void SnapToMiddle(float delay = 0f, float duration = 0.1f, Action onComplete = null)
        {
            if (_rectTransform == null)
                _rectTransform = GetComponent<RectTransform>();

            // Only x is animated back to 0; alpha and active state are left as they are, and
            // clicks are re-enabled when the tween ends.
            _rectTransform.DOAnchorPosX(0, duration).SetDelay(delay).OnComplete(() =>
            {
                MyCanvasGroup.blocksRaycasts = true;
                if (onComplete != null) onComplete();
            });
        }

        #endregion
    }
}
