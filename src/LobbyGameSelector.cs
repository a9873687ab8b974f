/*
 * Arranges the carousel tiles evenly around a ring and turns it in response to the tiles' drag and
 * press events, which reach it through the static instance. Every turn goes through
 * SetDeltaPositions, which subtracts a delta from each tile's angle, repositions the tile and
 * reassigns draw depths. Releasing a drag either starts a fling that decays in Update, or calls
 * OnEndDrag. OnEndDrag picks a tile and lets Update ease it to the front at 180 degrees.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyGameSelector : MonoBehaviour
{
    List<LobbyGameItem_old> bkpItemsList;

	[SerializeField]
	public AnimationCurve rotationCurve = new AnimationCurve();
	public AnimationCurve deptCurve		= new AnimationCurve();
	public AnimationCurve posCurve		= new AnimationCurve();

    public float width  = 600f;
    public List<LobbyGameItem_old> itemsList = new List<LobbyGameItem_old>();

    public float z      = 1200f; 
    public float r      = 1200f; 
    public float r_coeff = 2f;

    int minIndex = 0;
    int maxIndex = 0;
    float x = 0;
    bool autoScroll  = false;
    bool speedScroll = false;
    float targetDelta = 0f;
    float timeScroll = 0f;
    float speed = 0f;
    Vector2 deltaScroll = Vector2.zero;

    public static LobbyGameSelector instance;

	void Awake()
	{
        bkpItemsList   = itemsList;
        // The last selector to wake becomes the one used by tiles and by the static curve helpers.
        instance = this;
	}

	// Use this for initialization
	void Start ()
    {
        SetItemsPositions();


        if (Game.current.currentGame != null)
        {
            // Returning to the lobby turns the ring so the current game's tile is at the front: a
            // tile at 108 gives a delta of −72, and subtracting it moves every tile 72 degrees
            // further round.
            LobbyGameItem_old target = itemsList.Find(i => i.game_id == Game.current.currentGame.game_id);

            if (target != null)
            {
                SetDeltaPositions(target.currentAngle - 180);
            }
        }
	}

    public void SetItemsPositions()
    {
        // Tiles are spaced evenly going down from 180: five tiles sit at 180, 108, 36, −36 and
        // −108.
        float cf = 360f / itemsList.Count;

        float angle = 180;

        foreach (LobbyGameItem_old item in itemsList)
        {
            item.currentAngle = angle;
            item.UpdateItemPosition(x, z, r, r_coeff);
            item.SetScale();
            angle -= cf;
        }

        SetDeltaPositions(0);
    }

    public void InitItems(List<GameInfo> gameInfoList , int initPosition)
    {
        foreach (LobbyGameItem_old item in itemsList)
        {
			// Tiles with game_id 0 are skipped; a game id missing from the list gives Init a null
			// info, which leaves that tile locked.
			if (item.game_id == 0) {continue;}
            GameInfo res = gameInfoList.Find(g => g.id == item.game_id);

            item.Init(res);
		}

        // A zero delta still refreshes positions and depths.
        SetDeltaPositions(0);
    }

    public void OnDrag(Vector2 v)
    {
        deltaScroll += v;
        // One degree of turn per 10 pixels of drag: 50 pixels turns the ring 5 degrees.
        SetDeltaPositions(v.x / 10);
    }

    public void OnPress(bool pressed)
    {
        if (pressed)
        {
            speedScroll = false;
            autoScroll  = false;
            deltaScroll = Vector2.zero;
            timeScroll = Time.time;
        }
        else
        {
            float time = Time.time - timeScroll;

            // A release within 0.4 seconds after more than 200 pixels counts as a fling: 300
            // pixels in 0.3 seconds gives 1000 / 10 = 100 degrees per second.
            if (time < 0.4f && Mathf.Abs(deltaScroll.x) > 200)
            {
                speed = deltaScroll.x / time;
                speed /= 10;
                speedScroll = true;
            }
            else
                OnEndDrag();
        }
    }

    void Update()
    {
        if (speedScroll)
        {
            SetDeltaPositions(Time.deltaTime * speed);
            // The fling loses 4% of its speed each frame and hands over to snapping once it drops
            // below 20 degrees per second.
            speed *= 0.96f;
            if (Mathf.Abs(speed) < 20)
            {
                speedScroll = false;
                autoScroll  = true;
                OnEndDrag();
            }
        }

        if (autoScroll)
        {
            float old = targetDelta;
            // targetDelta starts at the chosen tile's angle; moving it toward 180 at 30 degrees
            // per second, and turning the ring by the same step, carries that tile to the front
            // the shorter way round.
            targetDelta = Mathf.MoveTowardsAngle(targetDelta, 180, Time.deltaTime * 30);
            SetDeltaPositions(old - targetDelta);
            // MoveTowardsAngle lands exactly on 180, so equal values mean the snap is done.
            if (old == targetDelta)
                autoScroll = false;
        }
    }

	public static float GetRotation(float pos) {
		return instance.rotationCurve.Evaluate (pos);
	}

	/// <summary>
	/// Samples the inspector curves on the current instance: x comes from posCurve and z from
	/// deptCurve, and y stays 0.
	/// </summary>
	public static Vector3 GetPosition(float pos) {
		float dept = instance.deptCurve.Evaluate (pos);
		Vector3 result = Vector3.zero;
		result.x = instance.posCurve.Evaluate (pos);
		result.z = dept;
		return result;
	}

    public void SetDeltaPositions(float delta)
    {
        // Sorts farthest first by z as placed before this turn. Depths then run −60, −58 and so
        // on, so nearer tiles draw over farther ones, with each tile using two slots for itself
        // and its lock sprite.
        itemsList.Sort((item1, item2)=>{
            return (item2.transform.localPosition.z).CompareTo((item1.transform.localPosition.z));
        });

        int depth = -60;
        foreach (LobbyGameItem_old item in itemsList)
        {
            item.currentAngle -= delta;
            item.UpdateItemPosition(x, z, r, r_coeff);
            item.SetItemOrdering(depth);
            depth += 2;
        }
    }

    public void OnEndDrag()
    {
        // A drag under 100 pixels snaps to the tile nearest the front by absolute angle. Longer
        // drags pick the largest positive angle when dragging left, or the most negative angle
        // when dragging right. If none qualifies, the first tile in the list is kept.
        float dragDir   = deltaScroll.x > 0 ? -1f : 1f;
        LobbyGameItem_old lobbyItem = itemsList[0];
        float currAngle = 180f;

        foreach (LobbyGameItem_old item in itemsList)
        {
            if (Mathf.Abs(deltaScroll.x) < 100)
            {
                if (180 - Mathf.Abs(item.currentAngle) < currAngle)
                {
                    currAngle   = 180 - Mathf.Abs(item.currentAngle);
                    lobbyItem   = item;
                }
            }
            else if (dragDir > 0 && 180 - item.currentAngle < currAngle)
            {
                currAngle = 180 - item.currentAngle;
                lobbyItem = item;
            }
            else if (dragDir < 0 && 180 - item.currentAngle > currAngle)
            {
                currAngle = 180 - item.currentAngle;
                lobbyItem = item;
            }
        }

        targetDelta = lobbyItem.currentAngle;
        autoScroll  = true;
    }
}
