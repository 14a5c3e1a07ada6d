/*
 * Defines a ScriptableObject asset that holds a list of level definitions, each giving the level
 * type, grid type, hint and choice prefabs, scroll-match prefabs, answer prefab and texts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Obdevia.Games.My90s.Data {
    [Serializable]
    public class GameLevelObject : ScriptableObject {
        public List<GameLevelObjectItem> LevelObjects;

        /// <summary>
        /// Creates the list on first use, so this works on an asset whose list was never set.
        /// </summary>
        public void AddObjectToEnd() {
            if (LevelObjects == null) {
                LevelObjects = new List<GameLevelObjectItem>();
            }
            LevelObjects.Add(new GameLevelObjectItem());
        }
    }

    [Serializable]
    public class GameLevelObjectItem {
        /// <summary>
        /// Private and without SerializeField, so Unity does not store it in the asset and it is
        /// false again after a reload.
        /// </summary>
        bool _foldOut = false;
        public String LevelName;
        public GameLevelType LevelType;
        public ChoiceGridType GridType;
        public List<Transform> HintPrefabs;
        public ChoiceType Choice;
        public int NumberOfChoices;
        public List<Transform> ChoicePrefabs;
        public List<Transform> TopScrollMatchPrefabs;
        public List<Transform> BottomScrollMatchPrefabs;
        public Transform AnswerPrefab;
        public String AnswerTitleText;
        public String AnswerContentText;
        public String InGameHintText;

        public bool FoldOut {
            get {
                return _foldOut;
            }set {
                _foldOut = value;
            }
        }
    }
}
