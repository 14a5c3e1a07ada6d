/*
 * Turns horizontal drags into page movement on MegaLevelController. Begin starts position updates.
 * Each drag event adds to an offset, damped once it passes a threshold, and reports it. End stops
 * the updates and uses the finger's total distance to revert or to step to the next or previous
 * saga level. All thresholds are fractions of the screen width, read once in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Obdevia.Games.My90s.Core;
using Obdevia.Games.My90s.Data;

namespace Obdevia.Games.My90s.UI
{
    public class UISagaGestureControl : MonoBehaviour,
        IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public float ThresholdPercent = 20f;
        public float DampingThresholdPercent = 20f;
        public float DampingPercent = 10f;

        private float _threshold;
        private float _dampingThreshold, _dampingDistance;
        private float _startPosX, _accDelta;

        private void Start()
        {
            // Example: on a 1080-pixel-wide screen with the default 20/20/10 percent values, the
            // threshold is 216, the damping threshold is 216 and the damping distance is 108
            // pixels.
            _threshold = Screen.width * ThresholdPercent / 100f;
            _dampingThreshold = Screen.width * DampingThresholdPercent / 100f;
            _dampingDistance = Screen.width * DampingPercent / 100f;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _accDelta = 0;
            _startPosX = eventData.position.x;
            MegaLevelController.Instance.StartPagePosUpdate();
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Until the accumulated offset passes the damping threshold, the page follows the
            // finger one to one.
            if (Mathf.Abs(_accDelta) <= _dampingThreshold)
            {
                _accDelta += eventData.delta.x;
            }
            else
            {
                // Damping is driven by the finger's distance from the drag start, not by the
                // damped offset.
                var distance = eventData.position.x - _startPosX;
                float d = Mathf.Abs(distance) - _dampingThreshold;
                // t rises from 0 to 0.8 over one damping distance, so at least 20% of each delta
                // always applies. For example, at 270 px with 216/108, d=54, t=0.4, and 60% of the
                // delta is added.
                var t = Mathf.Clamp01(d / _dampingDistance) * 0.8f;
                _accDelta += eventData.delta.x * (1 - t);
            }

            MegaLevelController.Instance.UpdatePagePos(_accDelta);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            MegaLevelController.Instance.EndPagePosUpdate();

            // The level decision uses the raw finger distance, not the damped offset, so damping
            // does not change which way the page moves.
            float distance = eventData.position.x - _startPosX;
            if (Mathf.Abs(distance) <= _threshold)
            {
                MegaLevelController.Instance.RevertCurrentSagaLevel();
            }
            else
            {
                // Dragging left (negative distance) goes forward and dragging right goes back.
                if (distance < 0)
                {
                    MegaLevelController.Instance.NextSagaLevel();
                }
                else if (distance > 0)
                {
                    MegaLevelController.Instance.PreviousSagaLevel();
                }
            }
        }
    }
}
