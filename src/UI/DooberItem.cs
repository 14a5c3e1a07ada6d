/*
 * Spawns award icons for an amount under this object, then pops the group in, flies it to the top
 * bar's money anchor and destroys it.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using System.Collections;

namespace Obdevia.Games.My90s.UI
{

    public class DooberItem : MonoBehaviour
    {
        public RectTransform[] AwardItems;

        public void StartDoober(int amount)
        {
            // The scale starts at zero so that the scale-up tween in DooberToTopNav grows the
            // group from nothing.
            transform.localScale = Vector3.zero;

            //Instantiate awards
            var awardCount = GameUtility.ExchangeMoney(amount);

            // Each element i of the returned array is how many copies of AwardItems[i] to spawn,
            // so AwardItems needs at least as many entries as that array.
            for (int i = 0; i < awardCount.Length; i++)
            {
                for (int j = 0; j < awardCount[i]; j++)
                {
                    Instantiate<RectTransform>(AwardItems[i], transform, false);
                }
            }

            // The coroutine is started by its name as a string, so this text must match the method
            // name.
            StartCoroutine("DooberToTopNav");
        }

        IEnumerator DooberToTopNav()
        {
            transform
                .DOScale(1f, .3f)
                .SetEase(Ease.OutBack);

            // Timing: pop-in runs 0 to 0.3s; the move runs 0.5 to 1.5s and refreshes the money
            // text at the end; shrink runs 1.3 to 1.6s; destroy happens at 2.0s.
            yield return new WaitForSeconds(.5f);

            transform
                .DOMove(UITopNavControl.Instance.GetMoneyDooberAnchor(), 1f)
                .SetEase(Ease.InCubic)
                .OnComplete(() =>
                {
                    UITopNavControl.Instance.RefreshMoneyAmount();
                });

            transform
                .DOScale(0, .3f)
                .SetDelay(0.8f);

            yield return new WaitForSeconds(1.5f);
            Destroy(gameObject);
        }
    }
}
