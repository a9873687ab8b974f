/*
 * Downloads one image on a temporary GameObject, saves it to GameCache and to the given
 * PromotionWindowData, then calls onFinish and destroys itself.
 */
using UnityEngine;
using System.Collections;
using System;

public class PromoBgDownloader : MonoBehaviour {

	public Action onFinish;
	public PromotionWindowData pwd;
	public string url = string.Empty;

	public static void Init(string url, Action onFinish,PromotionWindowData _pwd) {
		GameObject go = new GameObject("PromoBgDownloader");
		PromoBgDownloader pbd = go.AddComponent<PromoBgDownloader>();
		pbd.pwd = _pwd;
		pbd.onFinish += onFinish;
		pbd.url = url;
		pbd.StartCoroutine(pbd.Download());
	}

	IEnumerator Download() {
		WWW www = new WWW(url);
		yield return www;
		// On error, background is left unset, but onFinish still runs so the caller can try the
		// cache.
		Texture2D texture = www.error == null ? www.texture : null;
		if (texture != null) {
			GameCache.SaveTexture(texture,url);
			pwd.background = texture;
		}

		www.Dispose();
		if(onFinish != null) onFinish();
		Destroy(this.gameObject);
	}
   
}
