/*
 * Serializable record for one lobby game entry: ids and name, lock and origin flags, icon texture,
 * and internal loading state such as URLs, a progress callback, the WWW loader and parsed JSON.
 */
using UnityEngine;
using System;

[System.Serializable]
public class LobbyGameItemInfo
{
	public int id;
	public int game_id;
	public string game_name = string.Empty;
	internal string bundleUrl = string.Empty;
	internal string url = string.Empty;
	internal int minLevel = 1;
	
	public bool isBuildIn;
	public bool isOtherGames;
	
	public bool isUnlocked = true;
	
	public Texture2D gameIcon;
	
	internal bool needToLoad = true;
	
	internal System.Action<float> loadDelegate;
	internal WWW loader;
	
	internal string loadUrl = string.Empty;
	internal string cacheUrl = string.Empty;
	
	internal JSON _json;
}
