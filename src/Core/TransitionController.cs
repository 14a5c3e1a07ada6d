/*
 * Fades a sprite in and out for scene transitions, and the object survives scene loads.
 * CoTransitIn fades from transparent to opaque and then holds for WaitDuration; CoTransitOut fades
 * back and hides the sprite. Callers yield on them in that order.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Obdevia.Games.My90s.Core
{
    public class TransitionController : ISingleton<TransitionController>
    {
        public SpriteRenderer TransitionImage;

        public float FadeInDuration = 0.5f;

        public float WaitDuration = 1.0f;


        // Start is called before the first frame update
        void Start()
        {
            DontDestroyOnLoad(gameObject);
            TransitionImage.gameObject.SetActive(false);
        }

        #region Utility
        public IEnumerator CoTransitIn()
        {
            TransitionImage.color = new Color(1, 1, 1, 0);
            TransitionImage.gameObject.SetActive(true);
            TransitionImage.DOFade(1, FadeInDuration);

            // With the default values the coroutine ends 1.5 s after it starts: a 0.5 s fade plus
            // a 1.0 s hold.
            yield return new WaitForSeconds(WaitDuration + FadeInDuration);
        }

        public IEnumerator CoTransitOut()
        {
            TransitionImage.DOFade(0, FadeInDuration);

            // The sprite is deactivated only after the fade finishes, so it stays visible while
            // fading.
            yield return new WaitForSeconds(FadeInDuration);
            TransitionImage.gameObject.SetActive(false);
        }

        #endregion

    }

}
