/*
 * Drives one game tile in the lobby. Init takes the game's info and works out whether the game is
 * unlocked and already available, either built in or cached. UpdateStatus then shows the lock,
 * grayscale shader and download badge to match. A click opens the lock dialog, starts the game, or
 * opens the load dialog. Load downloads the game: LoadGame saves the bytes to the cache, while
 * ShowLoadProgress draws a bar from the shared www field until LoadGame clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LobbyGameItem : MonoBehaviour {
    public int            game_id;
    public int            server_game_id;

    [Space(5)]
	public UI2DSprite     gameSprite;
    [Space(5)]
    public UI2DSprite     loadSprite;

    [Space(5)]
    public bool           isBuildin;
    public Transform      lockTransform;
    [Space( 5)]
    public Transform      locker1;
    public Transform      locker2;
    public Transform      locker3;

    [HideInInspector]
    public GameInfo       info;
    bool                  isUnlocked;
    bool                  isLoaded;

    WWW                   www;

    GameObject            progressObject;
    UI2DSprite            progressBgSprite;
    UI2DSprite            progressSprite;
    UILabel               progressText;

	public void Init(GameInfo info)
	{
		this.info 		= info;
        // A built-in tile counts as loaded without a cache lookup; a null info leaves the tile
        // both unloaded and locked.
        isLoaded        = isBuildin ? true : (info != null ? GameCache.isGameCached(info) : false);
        isUnlocked      = (info != null ? info.unlocked : false);
        if (info != null)
            info.built_in   = isBuildin || info.built_in;

        UpdateStatus();
	}

    public void InitArtifactsProgress(int count)
    {
        // Each artifact lifts one padlock: count 0 shows all three, 1 hides locker2, 2 also hides
        // locker1, and 3 or more hides all three.
        if (locker2 != null)
            locker2.gameObject.SetActive(!(count >= 1));
        if (locker1 != null)
            locker1.gameObject.SetActive(!(count >= 2));
        if (locker3 != null)
            locker3.gameObject.SetActive(!(count >= 3));
    }

    void UpdateStatus()
    {
        if (loadSprite != null)
        {
            // The download badge only shows for an unlocked game that is neither built in nor
            // cached.
            loadSprite.gameObject.SetActive(isUnlocked && !isLoaded);
        }

        if (lockTransform != null)
        {
            lockTransform.gameObject.SetActive(!isUnlocked);
            // Locked games are drawn with the lobby's grayscale shader; this runs only for tiles
            // that have a lock transform.
            gameSprite.shader = (!isUnlocked)? LobbyScreen.current.shaderGrayscale : LobbyScreen.current.shaderNormal;
        }

        if (!isUnlocked)
        {
            // Each padlock gets its own random tilt of up to 8 degrees either way, chosen anew on
            // every status update.
            if (locker1 != null)locker1.localEulerAngles = new Vector3(0f, 0f, Random.Range(-8f, 8f));
            if (locker2 != null)locker2.localEulerAngles = new Vector3(0f, 0f, Random.Range(-8f, 8f));
            if (locker3 != null)locker3.localEulerAngles = new Vector3(0f, 0f, Random.Range(-8f, 8f));
        }
    }


    public void OnClick()
    {
        if (!isUnlocked)
        {
            Dictionary<string, object> dict = new Dictionary<string,object>();
            dict.Add("game_id" , game_id);
            DialogManager.ShowDialog(EDialogType.LockGameDialog, dict);
        }
        else
        {
            if(isLoaded)
            {
                // Needs a UIScrollView above this tile, since its local position is read directly
                // before the game loads.
                Game.current.currentGameLobbyScrollPosition = GetComponentInParent<UIScrollView>().transform.localPosition;
                Game.current.LoadGame(info);
            }
            else
            {
                // The load dialog receives both the game's info and this tile, under the keys
                // gameInfo and lobbyItem.
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("gameInfo", info);
                dict.Add("lobbyItem", this);
                DialogManager.ShowDialog(EDialogType.LoadGameDialog, dict);
            }
        }
    }

	public void Load()
	{
		// Input colliders stay locked for the whole download; LoadGame releases them whether the
		// request succeeds or fails.
		Transition.SetLockCollider(true);
        
        CreateProgress();

		// LoadGame must start first because it assigns www before its first yield, so
		// ShowLoadProgress finds a live request; in the other order its loop would see null and
		// end at once.
		StartCoroutine(LoadGame());
        StartCoroutine(ShowLoadProgress());
	}

    IEnumerator LoadGame()
    {
        www = new WWW(info.loadUrl);
        yield return www;

        // Only a request without error reaches the cache; a failed one is just logged, so the game
        // stays unloaded and its badge returns.
        if (www.error == null)
        {
            GameCache.SaveGame(info, www.bytes);
        }
        else
        {
            Debug.LogWarning("LOAD ERROR = " + www.error);
        }

        www.Dispose();
        // Clearing www is the signal that ends the progress loop in ShowLoadProgress.
        www = null;

        Transition.SetLockCollider(false);

        // The download badge comes back only if the bytes did not end up in the cache.
        loadSprite.gameObject.SetActive(!GameCache.isGameCached(info));
    }

    IEnumerator ShowLoadProgress()
    {
        // Polls every 0.1 seconds; progress runs from 0 to 1, so 0.42 gives a 42% filled bar and
        // the label "42%".
        while (www != null)
        {
            if(progressSprite != null)
                progressSprite.fillAmount = www.progress;
            if (progressText != null)
                progressText.text = string.Format("{0:0%}", www.progress);
            yield return new WaitForSeconds(0.1f);
        }

        // Only a download that reached the cache counts as loaded.
        Destroy(progressObject);
        isLoaded = GameCache.isGameCached(info);
    }

    void CreateProgress()
    {
        // Builds the bar 200 units below the tile's centre: a 240 by 52 sliced background, a
        // 229-wide horizontal fill one depth above it, and a percentage label one depth above the
        // fill.
        progressBgSprite = NGUITools.AddChild<UI2DSprite>(gameObject);
		progressObject = progressBgSprite.gameObject;
		progressObject.transform.localPosition = new Vector3 (0, -200 , 0);
        progressBgSprite.type       = UIBasicSprite.Type.Sliced;
        progressBgSprite.width      = 240;
        progressBgSprite.height     = 52;
        progressBgSprite.border     = new Vector4(10 , 0, 10, 0);
        progressBgSprite.sprite2D   = LobbyScreen.current.progressBgSprite;


        progressSprite              = NGUITools.AddChild<UI2DSprite>(progressBgSprite.gameObject);
        progressSprite.sprite2D     = LobbyScreen.current.progressSprite;
        progressSprite.type         = UIBasicSprite.Type.Filled;
        progressSprite.width        = 229;
        progressSprite.height       = 52;
        progressSprite.fillDirection= UIBasicSprite.FillDirection.Horizontal;
        progressSprite.fillAmount   = 0f;
        progressSprite.depth        = progressBgSprite.depth + 1;

        progressText                = NGUITools.AddChild<UILabel>(progressSprite.gameObject);
        progressText.trueTypeFont   = Game.current.defaultFont;
        progressText.fontSize       = 36;
        progressText.text           = "0%";
        progressText.depth          = progressSprite.depth + 1;


        // The download badge is hidden while the bar is up.
        loadSprite.gameObject.SetActive(false);
    }
}
