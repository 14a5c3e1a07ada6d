/*
 * Shows the splash DelayedPopTime seconds after Start by activating its animator and firing
 * "Show"; HideSplash only fires "Hide".
 */
using UnityEngine;
using UnityEngine.UI;
using Obdevia.Games.My90s.Core;

namespace Obdevia.Games.My90s.UI
{
    public class SplashController : ISingleton<SplashController>
    {
        public Animator SplashAnimator;

        public float DelayedPopTime = 0.5f;

        void Start()
        {
            // Invoke finds ShowSplash by its name string, so renaming that method breaks this
            // without a compile error.
            Invoke("ShowSplash", DelayedPopTime);
        }

        public void ShowSplash()
        {
            SplashAnimator.gameObject.SetActive(true);
            SplashAnimator.SetTrigger("Show");
        }

        public void HideSplash()
        {
            SplashAnimator.SetTrigger("Hide");
        }
    }

}
