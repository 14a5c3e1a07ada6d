/*
 * ScriptableObject asset listing each map level's title, description and cost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Obdevia.Games.My90s.Data {
    [Serializable]
    public class MapLevelData : ScriptableObject {
        public List<MapLevelDataItem> LevelData;
    }

    [Serializable]
    public class MapLevelDataItem {
        public string LevelTitle;
        public string LevelDescription;
        public int Cost;
    }
}
