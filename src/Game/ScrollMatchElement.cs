/*
 * Holds the scroll-match page's canvas groups, scroll views and its top and bottom lists of
 * choices, and tracks per-level use of the eraser and memory bread. ReInit prepares the lists and
 * resets that state for a new level; the eraser and memory bread methods rely on it having run.
 * Lock and Unlock change only input blocking, while Hide and Show set both alpha and input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Obdevia.Games.My90s.Game {

    [Serializable]
    public class ScrollMatchElement {

        public CanvasGroup TopScrollCanvasGroup;
        public CanvasGroup BtmScrollCanvasGroup;
        public CanvasGroup ButtonCanvasGroup;
        public ScrollRect TopScrollRect;
        public ScrollRect BtmScrollRect;

        public RectTransform ScrollRectEmptyItem;

        /// <summary>
        /// Both lists begin and end with an empty spacer item, which the random eraser pick never
        /// selects.
        /// </summary>
        private List<GameChoiceScrollMatchGrid> _topScrollMatchGrids;
        private List<GameChoiceScrollMatchGrid> _btmScrollMatchGrids;

        public List<GameChoiceScrollMatchGrid> TopScrollMatchGrids {
            get {
                return _topScrollMatchGrids;
            } set {
                _topScrollMatchGrids = value;
            }
        }

        public List<GameChoiceScrollMatchGrid> BtmScrollMatchGrids {
            get {
                return _btmScrollMatchGrids;
            } set {
                _btmScrollMatchGrids = value;
            }
        }

        /// <summary>
        /// Leaves the page visible but ignores input on all three groups.
        /// </summary>
        public void LockScrollMatchPage() {
            TopScrollCanvasGroup.blocksRaycasts = false;
            BtmScrollCanvasGroup.blocksRaycasts = false;
            ButtonCanvasGroup.blocksRaycasts = false;
        }

        public void UnlockScrollMatchPage() {
            TopScrollCanvasGroup.blocksRaycasts = true;
            BtmScrollCanvasGroup.blocksRaycasts = true;
            ButtonCanvasGroup.blocksRaycasts = true;
        }

        public void HideAndDisableCanvasGroup() {
            TopScrollCanvasGroup.alpha = 0;
            TopScrollCanvasGroup.blocksRaycasts = false;
            BtmScrollCanvasGroup.alpha = 0;
            BtmScrollCanvasGroup.blocksRaycasts = false;
            ButtonCanvasGroup.alpha = 0;
            ButtonCanvasGroup.blocksRaycasts = false;
        }

        public void ShowAndEnableCanvasGroup() {
            TopScrollCanvasGroup.alpha = 1;
            TopScrollCanvasGroup.blocksRaycasts = true;
            BtmScrollCanvasGroup.alpha = 1;
            BtmScrollCanvasGroup.blocksRaycasts = true;
            ButtonCanvasGroup.alpha = 1;
            ButtonCanvasGroup.blocksRaycasts = true;
        }

        /// <summary>
        /// Must run before CanEraserBeUsed or RandomDisableWrongChoices, since _disabledChoices is
        /// created here.
        /// </summary>
        public void ReInit() {
            if (_topScrollMatchGrids == null) {
                _topScrollMatchGrids = new List<GameChoiceScrollMatchGrid>();
            }
            if (_btmScrollMatchGrids == null) {
                _btmScrollMatchGrids = new List<GameChoiceScrollMatchGrid>();
            }
            // Destroys the previous level's choice objects before the level state below is reset.
            ClearElement();

            if (_disabledChoices == null) {
                _disabledChoices = new List<Transform>();
            }
            // reset features of this game level
            _disabledChoices.Clear();
            _memoryBreadUsedOnce = false;
        }

        /// <summary>
        /// Destroys each choice's GameObject and then empties the list, so the lists never keep
        /// references to destroyed objects.
        /// </summary>
        public void ClearElement() {
            if (_topScrollMatchGrids != null && _topScrollMatchGrids.Count > 0) {
                foreach(GameChoiceScrollMatchGrid c in _topScrollMatchGrids) {
                    UnityEngine.Object.Destroy(c.gameObject);
                }
                _topScrollMatchGrids.Clear();
            }
            if (_btmScrollMatchGrids != null && _btmScrollMatchGrids.Count > 0) {
                foreach (GameChoiceScrollMatchGrid c in _btmScrollMatchGrids) {
                    UnityEngine.Object.Destroy(c.gameObject);
                }
                _btmScrollMatchGrids.Clear();
            }
        }

        
        /// <summary>
        /// Choices erased in the current level; ReInit empties it.
        /// </summary>
        private List<Transform> _disabledChoices;

        /// <summary>
        /// Allows at most three erasures per level: counts 0, 1 and 2 pass, and 3 stops further
        /// use.
        /// </summary>
        public bool CanEraserBeUsed() {
            return _disabledChoices.Count < 3;
        }

        public void RandomDisableWrongChoices() {
            if (!CanEraserBeUsed()) {
                return;
            }

            // random one child to delete
            GameChoiceScrollMatchGrid matchToCut = null;
            // Draws a list, then one of its real items (the empty spacers at both ends are skipped),
            // until it hits a wrong, not yet erased choice. The list is drawn again each time, so a
            // list with no such choice left can't hold the loop.
            do {
                // random top or bottom
                int topOrBtm = UnityEngine.Random.Range(0, 2);
                List<GameChoiceScrollMatchGrid> targetList = topOrBtm == 0 ? _topScrollMatchGrids : _btmScrollMatchGrids;
                // Random.Range with ints excludes the upper bound, so a list of 6 gives an index
                // from 1 to 4.
                int indexToDisable = UnityEngine.Random.Range(1, targetList.Count - 1);
                matchToCut = targetList[indexToDisable];
            } while (_disabledChoices.Contains(matchToCut.transform) || matchToCut.IsCorrectAnswer || matchToCut.IsErased);
            // then take the transform of that child and add to disabled list
            matchToCut.EraseThisChoice();
            // The recorded transform keeps this choice from being drawn again and counts toward
            // the three-erasure limit.
            _disabledChoices.Add(matchToCut.transform);
        }

        /// <summary>
        /// Reset to false in ReInit, so memory bread can be used once per level.
        /// </summary>
        private bool _memoryBreadUsedOnce;

        public bool CanMemoryBreadBeUsed() {
            return !_memoryBreadUsedOnce;
        }

        public void ShowMemoryBreadHint() {
            if (!CanMemoryBreadBeUsed()) {
                return;
            }
            // Only marks the memory bread as used for this level.
            _memoryBreadUsedOnce = true;
        }
    }

    
}
