/*
 * Detail panel for a collection entry: setup replaces the pivot's content with a fresh prefab
 * instance and sets both texts, while Show and Close fire the animator's Show and Hide triggers.
 */
using UnityEngine;
using TMPro;

namespace Obdevia.Games.My90s.Core
{
    public class CollectionDetailedView : MonoBehaviour
    {
        public Animator ViewAnimator;
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI ContentText;
        public RectTransform CollectionPivot;

        public void SetUpCollectionDetailedView(RectTransform detailedPrefab, string title, string content)
        {
            // The search includes the pivot itself and inactive children, hence the pivot is
            // skipped; Destroy only takes effect at the end of the frame.
            RectTransform[] children = CollectionPivot.GetComponentsInChildren<RectTransform>(true);
            foreach (RectTransform child in children)
            {
                if (child != CollectionPivot)
                {
                    Destroy(child.gameObject);
                }
            }
            Instantiate(detailedPrefab, CollectionPivot, false);

            TitleText.text = title;
            ContentText.text = content;
        }

        public void Show()
        {
            ViewAnimator.SetTrigger("Show");
        }

        public void Close()
        {
            ViewAnimator.SetTrigger("Hide");
        }
    }
}
