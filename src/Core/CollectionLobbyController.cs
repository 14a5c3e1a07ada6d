/*
 * Builds and shows the collection screen, one node per collection entry, revealed or hidden by the
 * player's progress. Open rebuilds the nodes and enables the canvas and raycaster; Close only
 * turns off input and hands back to GameController for the menu transition. Node buttons call back
 * through the singleton to fill and show the shared detail view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Obdevia.Games.My90s.Core
{
    public class CollectionLobbyController : ISingleton<CollectionLobbyController>
    {
        [SerializeField] private Data.CollectionData _collectionData;
        [SerializeField] private Data.GameLevelObject _gameLevelObject;

        public CollectionDetailedView DetailedView;
        [SerializeField] private Canvas _canvas;
        [SerializeField] private GraphicRaycaster _graphicRaycaster;
        [SerializeField] private RectTransform _scrollViewContent;

        private List<CollectionNode> _collectionNodes;

        /// <summary>
        /// Toggles drawing of the canvas only; the raycaster that takes clicks is switched
        /// separately.
        /// </summary>
        public bool Enable
        {
            get
            {
                return _canvas.enabled;
            }
            set
            {
                _canvas.enabled = value;
            }
        }

        private void Start()
        {
            // Hidden and click-through until Open is called.
            Enable = false;
            _graphicRaycaster.enabled = false;
        }

        public void Open()
        {
            Init();
            Enable = true;
            _graphicRaycaster.enabled = true;
        }


        public void Close()
        {
            SoundRoom.Instance.PlayCloseSFX();
            // The canvas stays enabled here; only clicks are switched off.
            _graphicRaycaster.enabled = false;
            GameController.Instance.CollectionLobbyToMenu();
        }

        public void SetupCollectionDetailedView(RectTransform detailedPrefab, string title, string content)
        {
            DetailedView.SetUpCollectionDetailedView(detailedPrefab, title, content);
        }

        public void ShowCollectionDetailedView()
        {
            DetailedView.Show();
        }

        public void CloseCollectionDetailedView()
        {
            DetailedView.Close();
        }

        private void Init()
        {
            // Open rebuilds the list from scratch on each call, so nodes from an earlier visit are
            // destroyed first.
            if (_collectionNodes != null && _collectionNodes.Count > 0)
            {
                foreach (CollectionNode item in _collectionNodes)
                {
                    Destroy(item.gameObject);
                }
            }
            _collectionNodes = new List<CollectionNode>();

            for (int i = 0; i < _collectionData.CollectionDatas.Count; i++)
            {
                Data.CollectionDataItem collectionDataItem = _collectionData.CollectionDatas[i];
                // LevelIndex picks both the level's texts and, below, whether the entry is
                // revealed.
                Data.GameLevelObjectItem levelObject = _gameLevelObject.LevelObjects[collectionDataItem.LevelIndex];
                RectTransform backerPrefab = _collectionData.BackerPrefabs[collectionDataItem.BackerPrefabIndex];

                Transform node = Instantiate(backerPrefab, _scrollViewContent, false);
                CollectionNode nodeController = node.GetComponent<CollectionNode>();
                // Entries of levels below the completed count are revealed; e.g. with 3 completed
                // levels, indices 0 to 2 show their answers.
                if (collectionDataItem.LevelIndex < Data.GameBaseData.Instance.TotalCompletedLevel)
                {
                    nodeController.SetKnownCollectionNode(collectionDataItem.AnswerPrefab, levelObject.AnswerTitleText , collectionDataItem.DetailedAnswerPrefab, levelObject.AnswerContentText);
                }
                else
                {
                    nodeController.SetUnknownCollectionNode();
                }
                _collectionNodes.Add(nodeController);
            }
        }
    }
}
