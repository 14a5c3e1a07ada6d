/*
 * Tracks one multiple-choice round: the spawned choice transforms, the wrong choices already
 * erased, and whether the memory-bread hint was spent. ReInit must run before the other methods,
 * because it creates the lists they read; it also destroys leftover choices, hides every container
 * and resets both power-ups. The eraser can remove at most two wrong choices per round.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Obdevia.Games.My90s.Game{    
    [System.Serializable]
    public class MultipleChoiceElement
    {
        public Transform[] GameChoiceContainers;
        public Transform ChoicePickEffect;        
        
        private Transform _gameChoiceContainer;
        private List<Transform> _gameChoices;
        private List<Transform> _disabledChoices;
        private bool _memoryBreadUsedOnce;      //This is for Trial assessment, to ensure it only picked once during the trial

        public Transform GameChoiceContainer{
            get{
                return _gameChoiceContainer;
            }
            set{
                _gameChoiceContainer = value;
            }
        }
        public List<Transform> GameChoices{
            get{
                return _gameChoices;
            }
            set{
                _gameChoices = value;
            }
        }  

        public void ReInit(){
            if(_gameChoices == null){
                _gameChoices = new List<Transform>();
            }
            // ClearElement reads _gameChoices.Count, so the list has to exist first, which is why
            // it is created just above.
            ClearElement();

            foreach(Transform t in GameChoiceContainers){
                t.gameObject.SetActive(false);
            }   
            if(_disabledChoices == null){
                _disabledChoices = new List<Transform>();
            }
            _disabledChoices.Clear();   

            _memoryBreadUsedOnce = false;
        }
        public void ClearElement(){
            if(_gameChoices.Count>0){
                foreach(Transform t in _gameChoices){
                    Object.Destroy (t.gameObject);
                }
                _gameChoices.Clear();
            }            
        }

        public bool CanEraserBeUsed(){
            // A round allows two erasures: with two disabled choices, the third call to
            // RandomDisableWrongChoices returns early.
            return (_disabledChoices.Count<2);
        }

        public void RandomDisableWrongChoices(){
            if(!CanEraserBeUsed()){
                return;
            }
            
            GameChoiceTypeGrid gChoice = null;
            // Draws random indices until it finds a choice that is not yet disabled, not the
            // correct answer and not already erased.
            do{
                int rand = UnityEngine.Random.Range(0, _gameChoices.Count);
                gChoice = _gameChoices[rand].GetComponent<GameChoiceTypeGrid>();
            }while(_disabledChoices.Contains(gChoice.transform) || gChoice.IsCorrectAnswer || gChoice.IsErased);

            gChoice.EraseThisChoice();
            _disabledChoices.Add(gChoice.transform);
        }   

        public bool CanMemoryBreadBeUsed(){
            return (!_memoryBreadUsedOnce);
        }
        public void ShowMemoryBreadHint(){
            if(!CanMemoryBreadBeUsed()){
                return;
            }
            // Only the flag is set here, so every later call returns early until ReInit clears it.
            _memoryBreadUsedOnce = true;
        }   
    }
}
