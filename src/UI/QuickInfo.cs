/*
 * Shows a short text popup: SetUp sets the text, Show plays the Show animation, and Hide plays
 * Hide and destroys the object one second later.
 */
using UnityEngine;
using TMPro;

namespace Obdevia.Games.My90s.UI
{
    public class QuickInfo : MonoBehaviour {
        public Animator MyAnimator;
        public TextMeshProUGUI ContentText;

        public void SetUp (string content) {
            ContentText.text = content;
        }

        public void Show () {
            MyAnimator.SetTrigger("Show");
        }

        public void Hide () {
            MyAnimator.SetTrigger("Hide");
            Invoke("DestroySelf", 1f);
        }

        private void DestroySelf(){
            Destroy(gameObject);
        }
    }
}
