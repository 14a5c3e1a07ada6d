namespace Obdevia.Games.My90s.Bundles
{
    /// <summary>
    /// The bundles BundleLoader keeps locally, each with its path under persistentDataPath/Bundles.
    /// </summary>
    public enum AssetBundleList
    {
        BundleConfig
    }
}
