/*
 * On start, downloads the bundle at url or reuses the cached copy for this version, then spawns
 * its main asset once.
 */
using UnityEngine;
using System.Collections;

public class BundleLoader : MonoBehaviour {

	public string url;
	public int version;
	
	public IEnumerator LoadBandle() {
		using (WWW www = WWW.LoadFromCacheOrDownload(url,version)) {
			yield return www;
			AssetBundle assetBundle=www.assetBundle;
			if (assetBundle == null) yield break;
			GameObject obj=assetBundle.mainAsset as GameObject;
			Object.Instantiate(obj);
			// Unload(false) frees the bundle itself but keeps the spawned object and the assets it
			// has loaded.
			assetBundle.Unload(false);
		}
	}

	void Start () {
	
		StartCoroutine(LoadBandle());
	
	}
}
