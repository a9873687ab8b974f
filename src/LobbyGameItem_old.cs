/*
 * Drives one game tile on a rotating carousel. The selector sets currentAngle, which is normalized
 * into (-180, 180]. Each change rescales, fades and turns the tile, so it is full size and
 * clickable only near the front at ±180 degrees. UpdateItemPosition then places the tile on an
 * ellipse from that angle. A tile is either a game, with lock and download handling, or the
 * other-games entry, which opens a separate panel; drags and presses on any tile are passed to the
 * selector so the whole carousel moves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LobbyGameItem_old : MonoBehaviour {
    public int game_id;
    public bool isOtherGames = false;

    [Space(10)]
    public bool isBuildin    = false; 

    [Space(10)]
    private float m_currentAngle;

    bool interactable = false;

    internal UI2DSprite sprite;

	public UI2DSprite lockSprite;
    internal GameInfo info;

    bool isUnlocked = false;
    bool isLoaded   = false;

    WWW www;
    GameObject progressObject;
    UI2DSprite progressSprite;


    [Range(1 , 2)]
    public int other_games_id = 1;

    private Vector3 m_currentRotation = Vector3.zero;

    public float currentAngle
    {
        get { return m_currentAngle; }
        set
        {
            m_currentAngle = normalizeAngle(value);

            // The tile only accepts clicks within 2 degrees of the front: 179 or -179.5 qualify,
            // 178 does not.
            interactable = Mathf.Abs(m_currentAngle) > 178;

            // Setting the angle updates scale and, through SetScale, rotation, but not position;
            // callers still call UpdateItemPosition.
            SetScale();
        }
    }

	void Awake()
    {
		sprite = GetComponent<UI2DSprite>();
	}

	public void Init(GameInfo info)
	{
		this.info = info;

        // Other-games tiles skip this, so their isUnlocked stays false and they are drawn gray;
        // their clicks go through the isOtherGames branch of OnClick instead.
        if (!isOtherGames)
        {
            if (info != null)
            {
                // This overwrites built_in with the tile's own flag, so a tile not marked built in
                // clears it.
                info.built_in = isBuildin;
            }

            isLoaded = isBuildin ? true : (info != null ? GameCache.isGameCached(info) : false);

            isUnlocked = (info != null ? info.unlocked : false);
        }

        sprite.color = isUnlocked ? Color.white : Color.gray;
	}

	public void SetScale()
	{
        float val = Mathf.Abs(m_currentAngle);

        // Fades in between 130 and 170 degrees: 150 gives alpha 0.5; above 170 alpha is not
        // changed here.
        if (val < 130)
        {
            sprite.alpha = 0;
        }
        else
            if (val <= 170)
            {
                sprite.alpha = (val - 130) / 40;
            }

        // Below 90 the tile is hidden entirely; from 90 to 180 it scales by the cosine of its
        // distance from the front, so 180 gives 1, 120 gives 0.5 and 90 gives 0.
        if (val < 90)
        {
            transform.localScale = Vector2.zero;
            sprite.alpha = 0;
        }
        else
            if (val <= 180)
            {
                transform.localScale = Vector2.one * Mathf.Cos((180 - val) * Mathf.PI / 180);
            }

        SetRotation();
	}

    public void SetRotation()
    {
        float val   = Mathf.Abs(m_currentAngle);
        m_currentRotation.y = 0f;
        // Tiles on the positive side turn one way and tiles on the negative side the other.
        float angle = m_currentAngle > 0f ? -1f : 1f;

        // Yaw is 0 below 130, a full 30 degrees from 130 to 160, then eases back to 0 at the
        // front: 170 gives 30 × (1 − 10/20) = 15.
        if (val < 130)
        {
            m_currentRotation.y = 0;
        }
        else
        if (val <= 160)
        {
            m_currentRotation.y = 30f * angle;
        }
        else
        if (val <= 180)
        {
            m_currentRotation.y = 30f * angle * (1 - (val - 160) / 20);
        }

        transform.localEulerAngles = m_currentRotation;
    }

    public void SetItemOrdering(int order)
    {
        sprite.depth = order;
		if (lockSprite != null) {
			// The lock sprite sits one depth above the tile sprite; the selector steps orders by 2
			// so neighbouring tiles don't share depths.
			lockSprite.depth = order + 1;
		}
    }

    // x - offset по горизонтали
    // z - offset по вертикали
    // r - эллиптический радиус по вертикали
    // r_coeff - соотношение радиусов эллипса
    public void UpdateItemPosition(float x, float z, float r, float r_coeff)
    {
        // Angles are in degrees. At 180 the sine is 0 and the cosine −1, so with the selector's
        // defaults (z 1200, r 1200, r_coeff 2) the front tile sits at the x offset and z = 1200 −
        // 2400 = −1200, the lowest z on the ellipse.
        float _x = x + r * Mathf.Sin(currentAngle*Mathf.PI/180);
        float _z = z + r_coeff * r * Mathf.Cos(currentAngle * Mathf.PI / 180);

        transform.localPosition = new Vector3(_x, 0, _z);
    }

    float normalizeAngle(float angle)
    {
        // Brings any angle into (-180, 180]: 190 becomes -170, -180 becomes 180, and 540 becomes
        // 180.
        float a = angle;

        while (a <= -180) a += 360;
        while (a > 180) a -= 360;

        return a;
    }

    public void OnClick()
    {
        // Game clicks need the tile unlocked, not other-games, and at the front; a loaded game is
        // set current and the slot scene loads, otherwise the load dialog is shown.
        if (isUnlocked && !isOtherGames && interactable)
        {
            EventAggregator.CallEvent(ESlotEvent.SlotEventButtonClick, null);

            if (isLoaded)
            {
                Game.current.currentGame = info;
                Game.current.LoadScene("slot");
            }
            else
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("gameInfo", info);
                dict.Add("lobbyItem", this);
                DialogManager.ShowDialog(EDialogType.LoadGameDialog, dict);
            }
                
        }

        if (isOtherGames)
        {
            EventAggregator.CallEvent(ESlotEvent.SlotEventButtonClick, null);
            // other_games_id, limited to 1 or 2 in the inspector, is passed to the panel.
            OtherGamesController.current.Show(other_games_id);
        }
    }

    public void OnDrag(Vector2 v)
    {
        // Drags and presses are forwarded so that touching any tile moves the whole carousel.
        LobbyGameSelector.instance.OnDrag(v);
    }

    public void OnPress(bool pressed)
    {
        LobbyGameSelector.instance.OnPress(pressed);
    }

    public string GetIconUrl()
    {
        return ((!Application.isEditor) ? string.Empty : "file://") + Application.streamingAssetsPath + "/LobbyIcons/" + (isOtherGames ? "other_games" : game_id.ToString());
    }

    public string GetIconAssetName()
    {
        if (isOtherGames)
            return "assets/LobbyIcons/other_games.png";

        return "assets/LobbyIcons/" + game_id.ToString() + ".png";
    }

	public void Load()
	{
		Transition.SetLockCollider(true);

		// LoadGame starts first so www exists before ShowLoadProgress checks it; that coroutine
		// also builds the bar at its start.
		StartCoroutine(LoadGame());
        StartCoroutine(ShowLoadProgress());
	}

    IEnumerator LoadGame()
    {
        www = new WWW(info.loadUrl);
        yield return www;

        if (www.error == null)
        {
            GameCache.SaveGame(info, www.bytes);
        }
        else
        {
            Debug.LogWarning("LOAD ERROR = " + www.error);
        }

        www.Dispose();
        // Clearing www ends the progress loop; colliders are unlocked on both success and failure.
        www = null;

        Transition.SetLockCollider(false);
    }

    IEnumerator ShowLoadProgress()
    {
        CreateProgress();

        while (www != null)
        {
            progressSprite.fillAmount = www.progress;
            yield return new WaitForSeconds(0.1f);
        }

        Destroy(progressObject);
        // Only a download that reached the cache counts as loaded.
        isLoaded = GameCache.isGameCached(info);
    }

    void CreateProgress()
    {
        // The lock sprite is hidden while the bar is built.
        lockSprite.enabled  = false;

        // An empty pixel-perfect sprite 236 units above the tile's centre holds the fill sprite,
        // whose fill runs horizontally from 0.
        UI2DSprite sp       = NGUITools.AddChild<UI2DSprite>(gameObject);
		progressObject = sp.gameObject;
		progressObject.transform.localPosition = new Vector3 (0, 236, 0);
        sp.MakePixelPerfect();

        progressSprite      = NGUITools.AddChild<UI2DSprite>(progressObject);
        progressSprite.sprite2D = LobbyScreen.current.progressSprite;
        progressSprite.MakePixelPerfect();

        progressSprite.type = UIBasicSprite.Type.Filled;
        progressSprite.fillDirection = UIBasicSprite.FillDirection.Horizontal;
        progressSprite.fillAmount = 0f;
    }
}
