/*
 * Sizes and places each listed RectTransform to match this object's rect plus per-side offsets. It
 * runs at Start and whenever this rect's dimensions change, in edit mode as well.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Obdevia.Games.My90s.UI.Utilities
{
    [ExecuteInEditMode]
    public class LayoutUpdater : MonoBehaviour
    {
        public RectTransform[] ResponsiveRectTransforms;
        [Header("Offsets: top, left, bottom, right")]
        public Vector4 Offsets;
    

        private void Start()
        {
            if (ResponsiveRectTransforms != null) { UpdateLayout(); }
        }

        private void OnRectTransformDimensionsChange()
        {
            if (ResponsiveRectTransforms != null) { UpdateLayout(); }
        }

        private void UpdateLayout()
        {
            Vector2 SourcePosition = GetComponent<RectTransform>().anchoredPosition;
            Vector2 SourceSize = GetComponent<RectTransform>().sizeDelta;

            foreach (RectTransform rec in ResponsiveRectTransforms)
            {
                // Example: top 10, left 20, bottom 30, right 40 give a size of +60 by +40 and a
                // position shifted by (10, -10), which is (40-20)/2 and (10-30)/2.
                rec.sizeDelta = new Vector2(Offsets.y + Offsets.w, Offsets.x + Offsets.z) + SourceSize;
                rec.anchoredPosition = new Vector2(Offsets.w - Offsets.y, Offsets.x - Offsets.z) / 2 + SourcePosition;
            }
        }

    }
}
