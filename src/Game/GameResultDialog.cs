/*
 * Runs a popup that shows the result of a level answer. InitResultDialog fills in the title and
 * body text and places a copy of the answer prefab under the answer container.
 * ShowWrongResultDialog or ShowCorrectResultDialog then fires the matching animator trigger and
 * adds the matching effect. The two quit handlers play a click, start the close animation, report
 * the outcome to GameController and destroy the dialog 1.5 seconds later, which leaves time for
 * that animation to play.
 */
using UnityEngine;
using Obdevia.Games.My90s.Core;
using TMPro;

namespace Obdevia.Games.My90s.Game
{
    public class GameResultDialog : MonoBehaviour
    {
        [SerializeField] private TMP_Text m_TitleText;
        [SerializeField] private TMP_Text m_ContentText;
        [SerializeField] private Canvas m_AnswerContainer;
        [SerializeField] private Transform m_WrongChoiceEffect;
        [SerializeField] private Transform m_CorrectChoiceEffect;

        [SerializeField] private Animator m_Animator;

        public void InitResultDialog(string title, string content, Transform answerPrefab) 
        {
            m_TitleText.text = title;
            m_ContentText.text = content;
            // Each call adds another copy under the container and never replaces the old one, so a
            // second call shows two answers.
            Instantiate(answerPrefab, m_AnswerContainer.transform);
        }

        public void ShowWrongResultDialog() 
        {
            m_Animator.SetTrigger("PopWrong");
            var effectInstance = Instantiate(m_WrongChoiceEffect, this.transform);
            // Only the effect copy is destroyed after ten seconds. It is a child of this dialog,
            // so destroying the dialog earlier removes the effect as well.
            Destroy(effectInstance.gameObject, 10f);
        }
        
        public void ShowCorrectResultDialog() 
        {
            // Only the correct path plays a sound here; the wrong path plays none.
            SoundRoom.Instance.PlayCorrectChoiceSFX();
            m_Animator.SetTrigger("PopCorrect");
            var effectInstance = Instantiate(m_CorrectChoiceEffect, this.transform);
            Destroy(effectInstance.gameObject, 10f);
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void BTMSG_WrongAndQuit()
        {
            SoundRoom.Instance.PlayGenericButtonClickSFX();
            m_Animator.SetTrigger("Close");
            GameController.Instance.FailedFromLevel();
            Destroy(gameObject, 1.5f);
        }
        
        public void BTMSG_CorrectAndQuit()
        {
            SoundRoom.Instance.PlayGenericButtonClickSFX();
            m_Animator.SetTrigger("Close");
            GameController.Instance.SuccessFromLevel();
            Destroy(gameObject, 1.5f);
        }
    }
}
