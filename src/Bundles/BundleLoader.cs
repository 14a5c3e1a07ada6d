/*
 * Downloads a bundle config asset bundle at start and compares its version with the copy already
 * saved on the device. A coroutine sends the request, loads any stored bundle from the persistent
 * data path to read the old version, overwrites that file with the downloaded bytes, then reloads
 * it and logs when the versions differ or no old copy existed. LoadAssetBundleFromPath hands its
 * result back through the shared localBundle field, so each load must be awaited before that field
 * is read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using System.IO;

namespace Obdevia.Games.My90s.Bundles
{
    public class BundleLoader : ISingleton<BundleLoader>
    {
        public string BundleConfigURL = "https://bundles.example/games/my90s/bundle/android/assetbundleconfig";
        /// <summary>
        /// Maps each bundle kind to a file name appended to the Bundles folder; a kind missing from
        /// this map makes GetBundlePath throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<AssetBundleList, string> AssetBundleLocalPath = new Dictionary<AssetBundleList, string>
        {
            { AssetBundleList.BundleConfig,   "/assetbundleconfig" },
        };

        private UnityWebRequest _bundleRequest;
        /// <summary>
        /// Written by LoadAssetBundleFromPath, and left as it was when the file to load does not
        /// exist.
        /// </summary>
        private AssetBundle localBundle;

        private void Start()
        {
            GetBundleConfigFromServer();
        }

        private void GetBundleConfigFromServer()
        {
            _bundleRequest = UnityWebRequest.Get(BundleConfigURL);
            StartCoroutine(CoCheckBundleConfigDownloaded());
        }

        private IEnumerator CoCheckBundleConfigDownloaded()
        {
            yield return _bundleRequest.SendWebRequest(); //kick off a web request
            // A network error or an HTTP error status stops here, before anything is saved.
            if (_bundleRequest.isNetworkError || _bundleRequest.isHttpError)
            {
                Debug.Log("Error: " + _bundleRequest.error);
                _bundleRequest.Dispose();
                yield break;
            }
            if (_bundleRequest.isDone)
            {
                // Reads the old version before the file is overwritten below; on a first run no
                // file exists, a warning is logged and localBundleConfig stays null.
                yield return LoadAssetBundleFromPath(GetBundlePath(AssetBundleList.BundleConfig));
                BundleConfig localBundleConfig = null;
                if (localBundle != null)
                {
                    localBundleConfig = localBundle.LoadAsset<BundleConfig>("BundleConfig");
                    // Unload(false) releases the bundle but keeps the assets already loaded from
                    // it, so the config read above stays usable, and it lets the same file be
                    // loaded again after it is rewritten.
                    localBundle.Unload(false);
                    Debug.Log("Local bundle config loaded: " + localBundleConfig.Version);
                }

                SaveAssetBundleLocally(AssetBundleList.BundleConfig, _bundleRequest.downloadHandler.data);
                _bundleRequest.Dispose();
                // Reloads the file just written so the downloaded config is read the same way as
                // the stored one.
                yield return LoadAssetBundleFromPath(GetBundlePath(AssetBundleList.BundleConfig));
                // A download that cannot be loaded as a bundle ends the check here.
                if (localBundle == null)
                {
                    yield break;
                }
                BundleConfig config = localBundle.LoadAsset<BundleConfig>("BundleConfig");
                localBundle.Unload(false);

                // A missing old config counts as a new version, so a first run always logs the
                // downloaded version.
                if (localBundleConfig == null || config.Version != localBundleConfig.Version)
                {
                    Debug.Log("New Version detected: " + config.Version);
                }
            }
        }

        private IEnumerator LoadAssetBundleFromPath(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogWarning("Bundle not existed in local space");
                yield break;
            }
            AssetBundleCreateRequest bundle = AssetBundle.LoadFromFileAsync(path);
            yield return bundle;

            localBundle = bundle.assetBundle;
            if (localBundle == null)
            {
                Debug.Log("Failed to load AssetBundle!");
            }
            yield return 1;
        }

        private void SaveAssetBundleLocally(AssetBundleList bundleType, byte[] data)
        {
            string path = GetBundlePath(bundleType);
            File.WriteAllBytes(path, data);
        }

        private string GetBundlePath(AssetBundleList bundleType)
        {
            if (!Directory.Exists(Application.persistentDataPath + "/Bundles"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/Bundles");
            }

            // Gives persistentDataPath + "/Bundles" + the mapped name, for example
            // .../Bundles/assetbundleconfig; the Bundles folder is created on first use.
            return Application.persistentDataPath + "/Bundles" + AssetBundleLocalPath[bundleType];
        }
    }
}
