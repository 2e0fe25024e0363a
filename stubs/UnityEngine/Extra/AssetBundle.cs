// Stand-in for Unity's AssetBundle as used (LoadFromFile, GetAllAssetNames, LoadAsset). The bundle
// format cannot be read here: a file that exists loads as a bundle holding one asset, named after the
// file, which loads as a blank GameObject of that name; a missing file gives null, as in Unity.
using System.IO;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		string asset;

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path))
			{
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			string n = Path.GetFileNameWithoutExtension(path);
			return new AssetBundle { name = n, asset = "assets/" + n.ToLowerInvariant() + ".prefab" };
		}

		public string[] GetAllAssetNames() { return new[] { asset }; }

		/// <summary>The named asset (a new blank prefab: a detached GameObject, outside the scene); null for an unknown name.</summary>
		public Object LoadAsset(string name)
		{
			if (name == null || (name.ToLowerInvariant() != asset && name != this.name)) return null;
			return new GameObject(this.name, false);
		}
	}
}
