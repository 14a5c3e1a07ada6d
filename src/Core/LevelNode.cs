/*
 * Drives one level marker on the map through three display states: locked, unlocked and completed.
 * Each state can be reached instantly or through DOTween fades. The instant methods set the
 * graphics, the button's interactable flag, the title scale and Status in one step. The animated
 * methods set Status only when a fade finishes. Clicks reach the game controller only while the
 * button is interactable.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Obdevia.Games.My90s.Core
{
    public class LevelNode : MonoBehaviour
    {
        [SerializeField] private Image m_UnlockedGraphic;
        [SerializeField] private Image m_FinishedGraphic;
        [SerializeField] private TextMeshProUGUI m_LevelText;

        [SerializeField] private Animator m_PathAnimator;

        public int LevelIndex; //在全局地图里的索引.
        public int InMapLevelIndex; //这个是在这个页面里的索引.

        public Button LevelButton;

        /// <summary>
        /// Runtime-only and not serialized, so each instance starts at the enum's default value
        /// until one of the state methods writes it.
        /// </summary>
        [System.NonSerialized] 
        public LevelStatus Status;

        private void OnEnable()
        {
            // Re-sends the completed path trigger each time the node is enabled, so a completed
            // node shows its finished path again after being switched off and on.
            if (Status == LevelStatus.Completed)
            {
                PathInstantComplete();
            }
            
            //else 由LevelPagination来控制.
        }

        public bool LevelEnable
        {
            get { return LevelButton.interactable; }
            set { LevelButton.interactable = value; }
        }

        public void SetLevelData(string titleText)
        {
            m_LevelText.text = titleText;
        }

        #region Instant 瞬间切换状态
        public void InstantLevelLock()
        {
            m_FinishedGraphic.enabled = false;
            m_UnlockedGraphic.enabled = false;
            LevelEnable = false;
            // Zero scale hides the title on locked nodes; SetLevelUnlock later tweens it back to
            // 1.
            m_LevelText.rectTransform.localScale = Vector3.zero;

            PathInstantLock();

            Status = LevelStatus.Locked;
        }

        public void InstantLevelUnlock()
        {
            m_FinishedGraphic.enabled = false;
            m_UnlockedGraphic.enabled = true;
            m_UnlockedGraphic.color = Color.white;
            LevelEnable = true;
            m_LevelText.rectTransform.localScale = Vector3.one;
            
            PathInstantLock();

            Status = LevelStatus.Unlocked;
        }
        #endregion

        #region Playable 可玩状态
        /// <summary>
        /// The button becomes interactable and Status becomes Unlocked only when the fade
        /// completes, so the node cannot be clicked mid-animation. The title tween starts 0.2 s
        /// later: with duration 0.5 and delay 0, the graphic fades over 0–0.5 s and the title grows
        /// over 0.2–0.7 s.
        /// </summary>
        public void SetLevelUnlock(float duration = 0.5f, float delay = 0f)
        {
            m_FinishedGraphic.enabled = false;
            m_UnlockedGraphic.enabled = true;
            m_UnlockedGraphic.color = new Color(1, 1, 1, 0);

            m_UnlockedGraphic.DOFade(1, duration)
                .SetDelay(delay)
                .OnComplete(() =>
                {
                    LevelEnable = true;
                    Status = LevelStatus.Unlocked;
                });

            m_LevelText.rectTransform.DOScale(1, duration).SetDelay(delay + 0.2f);
        }


        public void InstantLevelComplete()
        {
            m_UnlockedGraphic.enabled = false;
            m_FinishedGraphic.enabled = true;
            m_FinishedGraphic.color = Color.white; 
            LevelEnable = true;
            m_LevelText.rectTransform.localScale = Vector3.one;

            PathInstantComplete();

            Status = LevelStatus.Completed;
        }



        public void SetLevelComplete(float duration = 0.5f, float delay = 0f)
        {
            // This fade-out ignores delay while the fade-in below waits for it, so Status turns
            // Completed after duration seconds whatever the delay is; the button and path are left
            // untouched.
            m_UnlockedGraphic.DOFade(0, duration).OnComplete(() =>
            {
                m_UnlockedGraphic.enabled = false;
                Status = LevelStatus.Completed;
            });

            m_FinishedGraphic.enabled = true;
            m_FinishedGraphic.color = new Color(1, 1, 1, 0);
            m_FinishedGraphic.DOFade(1, duration).SetDelay(delay);
        }
        #endregion

        public void LoadLevel()
        {
            // Ignored while the button is not interactable, for example on a locked node or during
            // an unlock fade.
            if (LevelEnable)
            {
                GameController.Instance.LoadSelectedLevel(this);
            }
        }

        //通关动画
        public void PathCompleteAnimation()
        {
            // Each path trigger is skipped when no Animator is assigned, so such nodes simply get
            // no path animation.
            if (m_PathAnimator != null)
            {
                m_PathAnimator.SetTrigger("Show");
            }
        }

        private void PathInstantLock()
        {
            if (m_PathAnimator != null)
            {
                m_PathAnimator.SetTrigger("Locked");
            }
        }

        private void PathInstantComplete()
        {
            if (m_PathAnimator != null)
            {
                m_PathAnimator.SetTrigger("Completed");
            }
        }

    }
}
