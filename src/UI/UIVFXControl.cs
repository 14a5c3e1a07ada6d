/*
 * Spawns UI effects on request: a click effect cloned at a transform's position and rotation for
 * three seconds, and doober items created under a container and started with an amount.
 */
using UnityEngine;
using UnityEngine.UI;
using Obdevia.Games.My90s.Core;
using Obdevia.Games.My90s.Data;

namespace Obdevia.Games.My90s.UI
{
    public class UIVFXControl : ISingleton<UIVFXControl>
    {
        [System.Serializable]
        public struct EffectCapsule
        {
            public Transform MenuClick;
        }
        public EffectCapsule Effects;
        public Transform DooberContainer;
        public Transform DooberPrefab;

        public void PlayMenuClickEffect(Transform tf)
        {
            Transform effect = Instantiate<Transform>(Effects.MenuClick, tf.position, tf.rotation);
            Destroy(effect.gameObject, 3f);
        }
        public void CreateDooberEffect(int amount)
        {
            // DooberPrefab must carry a DooberItem, or GetComponent returns null and StartDoober
            // throws. Parenting without keeping world position keeps the prefab's local layout.
            var doober = Instantiate(DooberPrefab, DooberContainer, false).GetComponent<DooberItem>();
            doober.StartDoober(amount);
        }
    }
}
