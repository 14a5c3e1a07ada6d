// Stand-in for Unity's UnityEngine.AssetBundle: a bundle here is a JSON file, an object of asset name to that
// asset's fields as JsonUtility writes them, e.g. {"BundleConfig":{"Version":"0.4.0"}}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, string> _assetJson;
        bool _unloaded;

        AssetBundle(Dictionary<string, string> assetJson)
        {
            _assetJson = assetJson;
        }

        /// <summary>Reads the file at once; assetBundle is null unless the file is such a JSON object.</summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest(Read(path));
        }

        static AssetBundle Read(string path)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    {
                        return null;
                    }
                    var assets = new Dictionary<string, string>();
                    foreach (JsonProperty asset in doc.RootElement.EnumerateObject())
                    {
                        if (asset.Value.ValueKind != JsonValueKind.Object)
                        {
                            return null;
                        }
                        assets[asset.Name] = asset.Value.GetRawText();
                    }
                    return new AssetBundle(assets);
                }
            }
            catch (Exception e) when (e is IOException || e is JsonException || e is UnauthorizedAccessException)
            {
                return null;
            }
        }

        /// <summary>A new object of T with the named asset's fields; null when the bundle has no such asset.</summary>
        public T LoadAsset<T>(string name) where T : ScriptableObject
        {
            if (_unloaded)
            {
                throw new InvalidOperationException("The AssetBundle has been unloaded.");
            }
            if (!_assetJson.TryGetValue(name, out string json))
            {
                return null;
            }
            T asset = ScriptableObject.CreateInstance<T>();
            JsonUtility.FromJsonOverwrite(json, asset);
            return asset;
        }

        /// <summary>Assets already loaded stay usable (there is nothing else to unload here).</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            _unloaded = true;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; }

        internal AssetBundleCreateRequest(AssetBundle assetBundle)
        {
            this.assetBundle = assetBundle;
        }
    }
}
