/*
 * Base class for popups, built on an Animator on the same object. ShowDialog enables
 * UIDialogControl, fires Pop, waits one second and then calls onComplete. CloseDialog plays the
 * close sound, fires Dismiss, waits one second, sets UIDialogControl.Enable to enableCanvas (false
 * by default) and then calls onComplete. Subclasses use these completion callbacks to attach
 * listeners or to remove themselves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Obdevia.Games.My90s.Core;

namespace Obdevia.Games.My90s.UI
{
    public abstract class UIDialogBase : MonoBehaviour
    {
        public CanvasGroup DialogCanvasGroup;
        public Image       DialogMask;

        protected Animator _animator;
    
        public virtual void ResetSelf() {
        }

        public virtual void ShowDialog(System.Action onComplete = null) {
            // _animator is only assigned here, so ShowDialog must run before CloseDialog.
            _animator = GetComponent<Animator>();
            StartCoroutine(ShowDialogSequence (onComplete));
        }
    
        protected virtual IEnumerator ShowDialogSequence (System.Action onComplete) {
            UIDialogControl.Enable = true;
            _animator.SetTrigger("Pop");
            // WaitForSeconds uses scaled time, so with Time.timeScale at zero, onComplete does not
            // run.
            yield return new WaitForSeconds(1f);

            onComplete?.Invoke();
        }

        public void CloseDialog(System.Action onComplete = null, bool enableCanvas = false) {
            StartCoroutine(CloseDialogSequence(onComplete, enableCanvas));
        }

        protected virtual IEnumerator CloseDialogSequence (System.Action onComplete, bool enableCanvas) {
            SoundRoom.Instance.PlayCloseSFX();
            _animator.SetTrigger("Dismiss");
            yield return new WaitForSeconds(1f);
            UIDialogControl.Enable = enableCanvas;
            onComplete?.Invoke();
        }
    }
}
