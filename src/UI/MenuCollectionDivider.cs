/*
 * Moves a divider panel, Body, between three heights: -180 (off-screen), 0 (resting on the main
 * menu) and 937 (raised clear for the collection lobby). Start parks it at -180 and, when the
 * collection is unlocked, slides it up after a pause; Show and Hide slide it between -180 and 0,
 * and Show does nothing while the collection is locked. MainMenuToCollection and
 * CollectionToMainMenu are a pair: the first raises the body behind a white mask and then reveals
 * the lobby, and the second covers the screen again, disables the lobby controller, returns the
 * body to 0 and undoes the first one's object states.
 */
using System;
using Obdevia.Games.My90s.Core;
using Obdevia.Games.My90s.Data;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Obdevia.Games.My90s.UI
{
    public class MenuCollectionDivider : MonoBehaviour
    {
        public Image CollectionTitle;
        public GameObject FirstTimeVFX;
        public Image BackgroundMask;
        public Button DownArrowButton;

        public GameObject CollectionLobbyVFX;

        public RectTransform Body;

        void Start()
        {
            Body.anchoredPosition = new Vector2(0, -180);
            DownArrowButton.interactable = true;
            CollectionTitle.gameObject.SetActive(false);
            BackgroundMask.gameObject.SetActive(false);
            CollectionLobbyVFX.SetActive(false);

            // When the collection is locked, the body stays at -180 with whatever active state the
            // scene gave it.
            if (GameBaseData.Instance.IsCollectionUnlocked)
            {
                Body.gameObject.SetActive(true);
                FirstTimeVFX.SetActive(true);
                Body.DOAnchorPosY(0, 0.5f).SetDelay(1.5f);
            }
        }

        public void Hide()
        {
            // Deactivation waits for the slide to end; a Show called mid-slide kills this tween
            // first.
            Body.DOAnchorPosY(-180, 0.5f).OnComplete(() =>
            {
                Body.gameObject.SetActive(false);
            });
        }
        
        public void Show()
        {
            if (!GameBaseData.Instance.IsCollectionUnlocked) return;
            Body.DOKill();
            Body.gameObject.SetActive(true);
            Body.DOAnchorPosY(0, 0.5f);
        }

        public void MainMenuToCollection(Action onCollectionLobbyInit = null)
        {
            DownArrowButton.interactable = false;
            FirstTimeVFX.SetActive(false);
            BackgroundMask.gameObject.SetActive(true);
            // The mask is made opaque white, so onCollectionLobbyInit below runs while the screen
            // is covered and the mask only fades afterwards.
            BackgroundMask.color = Color.white;

            Body.DOAnchorPosY(937, 1).SetEase(Ease.InOutCubic).SetDelay(0.3f).OnComplete(() =>
            {
                onCollectionLobbyInit?.Invoke();
                // Alpha is zeroed before activation so the fade always starts from transparent,
                // not from the alpha left by an earlier run.
                CollectionTitle.color = new Color(1, 1, 1, 0);
                CollectionTitle.gameObject.SetActive(true);
                CollectionTitle.DOFade(1, 0.5f);

                BackgroundMask.DOFade(0, 0.5f).SetDelay(0.1f).OnComplete(() =>
                {
                    CollectionLobbyVFX.SetActive(true);
                    BackgroundMask.gameObject.SetActive(false);
                });
            });
        }

        public void CollectionToMainMenu()
        {
            BackgroundMask.gameObject.SetActive(true);
            BackgroundMask.DOFade(1, 0.5f).OnComplete(() =>
            {
                CollectionLobbyController.Instance.Enable = false;
            });

            // The 0.7 s delay lets the 0.5 s mask fade finish before the body starts moving back
            // down.
            Body.DOAnchorPosY(0, 1f).SetEase(Ease.OutCubic).SetDelay(0.7f).OnComplete(() =>
            {
                CollectionTitle.gameObject.SetActive(false);
                DownArrowButton.interactable = true;
                BackgroundMask.gameObject.SetActive(false);
                CollectionLobbyVFX.SetActive(false);
                FirstTimeVFX.SetActive(true);
            });
        }
    }
}
