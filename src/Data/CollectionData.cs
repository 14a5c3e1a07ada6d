/*
 * Serializable data asset: each entry ties a level index to an index into BackerPrefabs and to
 * that level's answer prefabs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Obdevia.Games.My90s.Data
{
    [System.Serializable]
    public class CollectionDataItem
    {
        public int LevelIndex;

        /// <summary>
        /// Index into CollectionData.BackerPrefabs.
        /// </summary>
        public int BackerPrefabIndex;

        public RectTransform AnswerPrefab;

        public RectTransform DetailedAnswerPrefab;
    }

    [System.Serializable]

    public class CollectionData : ScriptableObject
    {
        public RectTransform[] BackerPrefabs;

        public List<CollectionDataItem> CollectionDatas;
    }
}
