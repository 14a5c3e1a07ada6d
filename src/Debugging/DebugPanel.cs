/*
 * Debug actions wired to the debug panel's buttons: show and hide the panel, mark the first zone
 * as completed, or add money or reset it to zero.
 */
using Obdevia.Games.My90s.Core;
using Obdevia.Games.My90s.Data;
using Obdevia.Games.My90s.Game;
using Obdevia.Games.My90s.Player;
using Obdevia.Games.My90s.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Obdevia.Games.My90s.Debugging {
    public class DebugPanel : MonoBehaviour {
        
        public void OpenDebugPanel() {
            gameObject.SetActive(true);
        }

        public void CloseDebugPanel() {
            gameObject.SetActive(false);
        }

        public void UnlockZoneOne() {
            // The first page's node count becomes the completed-level count, e.g. a page with 6
            // nodes marks levels 0 to 5 as done.
            int zoneOneLevel = MegaLevelController.Instance.LevelPages[0].NumberOfNodes;
            GameBaseData.Instance.TotalCompletedLevel = zoneOneLevel;
            GameController.Instance.BackFromSaga();
        }

        public void MoreMoney() {
            // Adds 500 through the MoneyBalance setter, which also fires the money callback, then
            // refreshes the top bar.
            GameBaseData.Instance.MoneyBalance += 500;
            UITopNavControl.Instance.RefreshMoneyAmount();
            CloseDebugPanel();
        }
        
        public void ResetMoneyToZero() {
            GameBaseData.Instance.MoneyBalance = 0;
            UITopNavControl.Instance.RefreshMoneyAmount();
            CloseDebugPanel();
        }
    }

    
}
