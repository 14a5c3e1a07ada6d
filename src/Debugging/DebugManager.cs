/*
 * Spawns the debug panel prefab at start when DebugModeOn is set, finds its DebugPanel and keeps
 * it hidden until OpenDebugPanel is called.
 */
using Obdevia.Games.My90s.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Obdevia.Games.My90s.Debugging {
    public class DebugManager : MonoBehaviour {

        public bool DebugModeOn = true;

        public Transform DebugPanelPrefab;

        Transform _debugPanel;
        DebugPanel _debugCanvas;

        private void Start() {
            if (DebugModeOn) {
                _debugPanel = Instantiate(DebugPanelPrefab);
                // The true argument also searches inactive children, so the panel is found even if
                // the prefab ships it disabled.
                _debugCanvas = _debugPanel.GetComponentInChildren<DebugPanel>(true);
                _debugCanvas.gameObject.SetActive(false);
            }
        }

        public void OpenDebugPanel() {

            // _debugCanvas is only assigned in Start when debug mode is on, so this return is
            // needed.
            if (!DebugModeOn) {
                return;
            }

            _debugCanvas.OpenDebugPanel();

        }
    }

    
}
