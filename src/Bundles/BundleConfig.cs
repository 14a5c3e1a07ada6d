/*
 * Asset holding a version string, compared between downloaded and stored bundle configs.
 */
using UnityEngine;

namespace Obdevia.Games.My90s.Bundles
{
    [System.Serializable]
    public class BundleConfig : ScriptableObject
    {
        public string Version = "0.3.0";
    }

}
