/*
 * Fills the extra hint text for the current level when shown, and turns the panel off 0.5 s after
 * triggering its hide animation.
 */
using TMPro;
using UnityEngine;

namespace Obdevia.Games.My90s.Game {
	public class GameExtraHintPanel : MonoBehaviour {
		public Animator MyAnimator;
		public TextMeshProUGUI HintText;

		public void Show() {
			HintText.text = GamePlayController.Instance.GetCurrentLevelExtraHint();
			MyAnimator.gameObject.SetActive(true);
		}

		public void Hide() {
			MyAnimator.SetTrigger("Hide");
			// Invoke looks the method up by name, so renaming DisableMyAnimator breaks this call.
			Invoke("DisableMyAnimator", 0.5f);
		}

		void DisableMyAnimator() {
			MyAnimator.gameObject.SetActive(false);
		}
	}
}
