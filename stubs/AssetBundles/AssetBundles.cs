// Stand-in for the AssetBundle Manager: a bundle is a folder, SOURCE_URL/PLATFORM/BUNDLE/, and a text asset is
// the file ASSET, ASSET.json or ASSET.txt in it, loaded as a TextAsset. Other assets are not found (null).
// Nothing is found before SetSourceAssetBundleURL. The operations are IEnumerators a coroutine yields on;
// they are done at once.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace AssetBundles {
	public static class Utility {
		public static string GetPlatformName() => "Linux";
	}

	public abstract class AssetBundleLoadOperation : IEnumerator {
		public object Current => null;
		public bool MoveNext() => false;
		public void Reset() { }
	}
	public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation { }
	public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation {
		readonly UnityEngine.Object asset;
		internal AssetBundleLoadAssetOperation(UnityEngine.Object asset) { this.asset = asset; }
		public T GetAsset<T>() where T : UnityEngine.Object => asset as T;
	}

	public static class AssetBundleManager {
		static string sourceURL;

		public static void SetSourceAssetBundleURL(string absolutePath) => sourceURL = absolutePath;

		public static AssetBundleLoadManifestOperation Initialize() => new AssetBundleLoadManifestOperation();

		public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type) {
			string folder = Path.Combine(sourceURL ?? "", Utility.GetPlatformName(), assetBundleName);
			TextAsset asset = null;
			if (sourceURL != null && type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in new[] { "", ".json", ".txt" }) {
					string file = Path.Combine(folder, assetName + ext);
					if (File.Exists(file)) { asset = new TextAsset(File.ReadAllText(file)) { name = assetName }; break; }
				}
			return new AssetBundleLoadAssetOperation(asset);
		}
	}
}
