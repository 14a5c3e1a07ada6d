/*
 * Slides a bottom navigation panel between y = 0 (shown) and y = -215 (hidden) and fills it with a
 * level's title, description, cost and completion badge.
 */
using Obdevia.Games.My90s.Core;
using TMPro;
using DG.Tweening;
using Obdevia.Games.My90s.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Obdevia.Games.My90s.UI
{
    public class UIBotNavControl : ISingleton<UIBotNavControl>
    {
        public RectTransform BodyTransform;

        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI DescriptionText;
        public TextMeshProUGUI ExpenseText;
        public RectTransform CompleteBadge;
        public Button StartButton;

        /// <summary>
        /// The tween handle is static and shared by every instance, and Show and Hide each kill the
        /// running slide before starting theirs. Kill does not fire OnComplete, so a killed tween
        /// never clears the handle of its replacement.
        /// </summary>
        private static Tweener _transformTween;

        public void Show()
        {
            if (_transformTween != null) _transformTween.Kill();
            _transformTween = BodyTransform.DOAnchorPosY(0f, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                _transformTween = null;
            });
        }

        public void Hide()
        {
            if (_transformTween != null) _transformTween.Kill();
            _transformTween = BodyTransform.DOAnchorPosY(-215f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
            {
                _transformTween = null;
            });
        }

        public void UpdateBotNavInfo(int levelIndex, LevelStatus levelStatus, MapLevelDataItem dataItem)
        {
            TitleText.text = dataItem.LevelTitle;
            DescriptionText.text = dataItem.LevelDescription;
            ExpenseText.text = GameUtility.MoneyToString(dataItem.Cost);
            // The badge shows only for LevelStatus.Completed and is hidden for every other status.
            CompleteBadge.gameObject.SetActive(levelStatus == LevelStatus.Completed);
            StartButton.onClick.RemoveAllListeners();
            StartButton.onClick.AddListener(() =>
            {
            });
        }
    }
}
