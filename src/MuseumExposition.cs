/*
 * Loads a museum pack bundle from streaming assets by numeric id, places its first asset under
 * this object, and shows artifacts according to the player's progress. LoadGame clears the
 * previous pack through Reset, then starts the Load coroutine. That coroutine builds a
 * platform-specific file URL, downloads the bundle, instantiates the asset and passes its
 * MuseumGamePack to InitGamePack. The bundle and inst fields hold the current pack between these
 * steps, and Reset releases both, including when this object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
public class MuseumExposition : MonoBehaviour
{
    private AssetBundle bundle;
    private GameObject inst;

    /// <summary>
    /// Unloading with true also destroys objects loaded from the bundle; UnloadUnusedAssets then
    /// frees whatever nothing references.
    /// </summary>
    private void Reset()
    {
        if(bundle !=null)
        {
            bundle.Unload(true);
        }

        if(inst!=null)
        {
            DestroyImmediate(inst);
        }

        Resources.UnloadUnusedAssets();
    }
    
    private void OnDestroy()
    {
        Reset();
    }

    public void LoadGame(int id)
    {
        Reset();
        StartCoroutine(Load(id));
    }
    
    IEnumerator Load(int id)
    {
        string path = (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer ? "file://" : string.Empty) + Path.Combine(Application.streamingAssetsPath, "Museum/museum_pack_" + id);          
     
        if(!Application.isEditor && Application.platform == RuntimePlatform.IPhonePlayer)
        {
             path = Path.Combine(Application.streamingAssetsPath, "Museum/museum_pack_" + id);
             if(!path.Contains("file://"))
             {
                 path = "file://" + path;
             }
        }      
        
       
        WWW www = new WWW(path);
        yield return www;

		if(www.error==null)
		{
			// A pack that arrived from an earlier pick is unloaded before this one is shown.
			Reset();
			bundle = www.assetBundle;
			// Only the first name from GetAllAssetNames is loaded, so the pack's root prefab is
			// expected to be that entry.
			GameObject go = bundle.LoadAsset<GameObject>(bundle.GetAllAssetNames()[0]);            

			inst = Instantiate(go);
			inst.transform.SetParent(transform);
			// Zero position and unit scale place the pack exactly at this object's origin.
			inst.transform.localPosition = Vector3.zero;
			inst.transform.localScale = Vector3.one;

			// InitGamePack reads the four artifact fields, so the pack root needs this component.
			MuseumGamePack mgp = inst.GetComponent<MuseumGamePack>();
			InitGamePack(mgp, id);
		}

		else
		{
			Debug.LogWarning(www.error);
			
		}
		
		// Disposed on both the success and the error path.
		www.Dispose();	
		yield return 0;
    }
    
    private void InitGamePack(MuseumGamePack mgp, int id)
    {
        mgp.artifact1.gameObject.SetActive(false);
        mgp.artifact2.gameObject.SetActive(false);
        mgp.artifact3.gameObject.SetActive(false);
        mgp.artifact4.gameObject.SetActive(false);

        // Packs up to the last opened game show all four artifacts; packs beyond the next one keep
        // all four hidden.
        if(id <= Player.current.lastOpenedGame)
        {
            mgp.artifact1.gameObject.SetActive(true);
            mgp.artifact2.gameObject.SetActive(true);
            mgp.artifact3.gameObject.SetActive(true);
            mgp.artifact4.gameObject.SetActive(true);
        }
        else if(id == Player.current.lastOpenedGame + 1)
        {
            // Only the next pack shows partial progress; for example, artefacts_level 6 gives 6 %
            // 4 = 2, so artifact1 and artifact2 appear.
            int count = Player.current.artefacts_level % 4;

            // The post-decrement tests the count before reducing it, so each check uses up one
            // artifact in order.
            if(count-->0)
            {
                mgp.artifact1.gameObject.SetActive(true);
            }
            
            if(count-->0)
            {
                mgp.artifact2.gameObject.SetActive(true);
            }
            
            if(count-->0)
            {
                mgp.artifact3.gameObject.SetActive(true);
            }
            
            if(count-->0)
            {
                mgp.artifact4.gameObject.SetActive(true);
            }
        }
    }     
}
