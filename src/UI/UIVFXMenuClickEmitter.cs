/*
 * Forwards this object's click to UIVFXControl, which plays the click effect at this transform.
 */
using UnityEngine;
using TMPro;

namespace Obdevia.Games.My90s.UI
{
    public class UIVFXMenuClickEmitter : MonoBehaviour
    {
        public void OnClick()
        {
            UIVFXControl.Instance.PlayMenuClickEffect(transform);
        }
    }
}
