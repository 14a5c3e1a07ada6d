/*
 * One entry in the collection list, showing either a placeholder or the revealed answer with a
 * button that opens the shared detail view.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Obdevia.Games.My90s.Core
{
    public class CollectionNode : MonoBehaviour
    {
        public GameObject UnknownPivot;

        public GameObject KnownPivot;
        public RectTransform AnswerPivot;
        public TextMeshProUGUI AnswerText;
        public Button DetailedButton;

        public void SetUnknownCollectionNode()
        {
            UnknownPivot.SetActive(true);
            KnownPivot.SetActive(false);
        }

        public void SetKnownCollectionNode(RectTransform answerPrefab, string answerTextString, RectTransform detailedAnswerPrefab, string contentTextString)
        {
            Transform answer = Instantiate(answerPrefab, AnswerPivot, false);
            answer.localScale = answerPrefab.localScale;
            AnswerText.text = answerTextString;

            UnknownPivot.SetActive(false);
            KnownPivot.SetActive(true);
            
            SetButtonAction(detailedAnswerPrefab, answerTextString, contentTextString);
        }

        private void SetButtonAction(RectTransform detailedAnswerPrefab, string answerTextString, string contentTextString)
        {
            // Clearing listeners first keeps a single handler even when the node is set up again.
            DetailedButton.onClick.RemoveAllListeners();
            // The lambda captures this node's prefab and texts, so the detail view receives them
            // when clicked.
            DetailedButton.onClick.AddListener(
                () => {
                    CollectionLobbyController.Instance.SetupCollectionDetailedView(detailedAnswerPrefab, answerTextString, contentTextString);
                    CollectionLobbyController.Instance.ShowCollectionDetailedView();
                }
                );
        }
    }
}
