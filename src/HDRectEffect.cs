/*
 * Moves a Trail transform around the border of the BasicSprite rectangle, which is centred on the
 * local origin. Start, or later PosSetting, places the trail on one of eight border points and
 * picks the edge it travels first. Update then steps it along that edge and turns at each corner.
 * Awake fixes the direction to anticlockwise, the only direction Update moves in.
 */
using UnityEngine;

public class HDRectEffect : MonoBehaviour {

    /// <summary>
    /// The transform that Update moves along the border each frame.
    /// </summary>
    public Transform Trail;
    /// <summary>
    /// Its width and height, read once in Awake, set the size of the rectangle.
    /// </summary>
    public UISprite BasicSprite;
    /// <summary>
    /// Stopped and restarted by PosSetting around each reposition.
    /// </summary>
    public ParticleSystem PS;
    private DataManager DM;

    /// <summary>
    /// Start point read by Start. PosSetting overwrites it.
    /// </summary>
    public RectEffectStartPos mRectEffectStartPos;
    private RectEffectDirect mRectEffectDirect;
    /// <summary>
    /// The edge the trail is travelling along. None leaves it in place.
    /// </summary>
    private RectEffectState mRectEffectState;

    /// <summary>
    /// Multiplied by Time.fixedDeltaTime rather than deltaTime, so each Update moves a fixed
    /// distance. With a fixed step of 0.02, a speed of 200 gives 4 units per frame.
    /// </summary>
    public float MoveSpeed = 200;
    /// <summary>
    /// Half of each component gives the edges. For a 200x100 sprite, x runs from -100 to 100 and y
    /// from -50 to 50.
    /// </summary>
    private Vector2 WH;

    /// <summary>
    /// Each value names the direction of travel, not the side the trail is on.
    /// </summary>
    public enum RectEffectState
    {
        None = 0,
        Left,
        Down,
        Right,
        Up,
        Max,
    }

    public enum RectEffectDirect
    {
        None = 0,
        Clockwise,          // 시계방향
        Anticlockwise,      // 반시계방향
    }

    public enum RectEffectStartPos
    {
        TopLeft,
        TopCenter,
        TopRight,
        CenterLeft,
        CenterRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
    }

	// Use this for initialization
	void Awake ()
    {
        mRectEffectState = RectEffectState.None;
        mRectEffectDirect = RectEffectDirect.Anticlockwise;
        // Read only here, so BasicSprite must already have its size when Awake runs. Later size
        // changes are not picked up.
        WH = new Vector2(BasicSprite.width, BasicSprite.height);
	}

    void Start()
    {
        // Each start point gets the edge that continues anticlockwise. Points on the left side go
        // Down, the bottom goes Right, the right side goes Up and the top goes Left. A corner
        // takes the edge that leaves it, for example TopLeft goes Down.
        switch (mRectEffectStartPos)
        {
            case RectEffectStartPos.TopLeft:
                Trail.localPosition = new Vector3(-WH.x * 0.5f, WH.y * 0.5f);
                mRectEffectState = RectEffectState.Down;
                break;
            case RectEffectStartPos.TopCenter:
                Trail.localPosition = new Vector3(0, WH.y * 0.5f);
                mRectEffectState = RectEffectState.Left;
                break;
            case RectEffectStartPos.TopRight:
                Trail.localPosition = new Vector3(WH.x * 0.5f, WH.y * 0.5f);
                mRectEffectState = RectEffectState.Left;
                break;

            case RectEffectStartPos.CenterLeft:
                Trail.localPosition = new Vector3(-WH.x * 0.5f, 0);
                mRectEffectState = RectEffectState.Down;
                break;
            case RectEffectStartPos.CenterRight:
                Trail.localPosition = new Vector3(WH.x * 0.5f, 0);
                mRectEffectState = RectEffectState.Up;
                break;

            case RectEffectStartPos.BottomLeft:
                Trail.localPosition = new Vector3(-WH.x * 0.5f, -WH.y * 0.5f);
                mRectEffectState = RectEffectState.Right;
                break;
            case RectEffectStartPos.BottomCenter:
                Trail.localPosition = new Vector3(0, -WH.y * 0.5f);
                mRectEffectState = RectEffectState.Right;
                break;
            case RectEffectStartPos.BottomRight:
                Trail.localPosition = new Vector3(WH.x * 0.5f, -WH.y * 0.5f);
                mRectEffectState = RectEffectState.Up;
                break;

        }
    }

    /// <summary>
    /// Calling SetActive(true) first makes Awake run on a first activation, so WH is filled before
    /// the switch uses it. The start point is stored before placing, so a Start that runs
    /// afterwards repeats the same placement. The particle system is stopped before the jump and
    /// played afterwards, which restarts emission at the new point.
    /// </summary>
    public void PosSetting(RectEffectStartPos rectPos)
    {
        gameObject.SetActive(true);
        PS.Stop();
        mRectEffectStartPos = rectPos;      
        switch (mRectEffectStartPos)
        {
            case RectEffectStartPos.TopLeft:
                Trail.localPosition = new Vector3(-WH.x * 0.5f, WH.y * 0.5f);
                mRectEffectState = RectEffectState.Down;
                break;
            case RectEffectStartPos.TopCenter:
                Trail.localPosition = new Vector3(0, WH.y * 0.5f);
                mRectEffectState = RectEffectState.Left;
                break;
            case RectEffectStartPos.TopRight:
                Trail.localPosition = new Vector3(WH.x * 0.5f, WH.y * 0.5f);
                mRectEffectState = RectEffectState.Left;
                break;

            case RectEffectStartPos.CenterLeft:
                Trail.localPosition = new Vector3(-WH.x * 0.5f, 0);
                mRectEffectState = RectEffectState.Down;
                break;
            case RectEffectStartPos.CenterRight:
                Trail.localPosition = new Vector3(WH.x * 0.5f, 0);
                mRectEffectState = RectEffectState.Up;
                break;

            case RectEffectStartPos.BottomLeft:
                Trail.localPosition = new Vector3(-WH.x * 0.5f, -WH.y * 0.5f);
                mRectEffectState = RectEffectState.Right;
                break;
            case RectEffectStartPos.BottomCenter:
                Trail.localPosition = new Vector3(0, -WH.y * 0.5f);
                mRectEffectState = RectEffectState.Right;
                break;
            case RectEffectStartPos.BottomRight:
                Trail.localPosition = new Vector3(WH.x * 0.5f, -WH.y * 0.5f);
                mRectEffectState = RectEffectState.Up;
                break;

        }
        PS.Play();
    }

	// Update is called once per frame
	void Update ()
    {
        // Each case moves one step, and if the trail passes the corner it is clamped back onto
        // that corner and the next edge is chosen. Any overshoot is discarded.
        if (mRectEffectDirect == RectEffectDirect.Anticlockwise)
        {
            switch (mRectEffectState)
            {
                case RectEffectState.Down:
                    Trail.localPosition = new Vector3(Trail.localPosition.x, Trail.localPosition.y - Time.fixedDeltaTime * MoveSpeed, 0);
                    // Example: in a 100-high rectangle, y at -48 minus a step of 4 gives -52. That
                    // is below -50, so y is set to -50 and the trail turns Right.
                    if (Trail.localPosition.y < -WH.y * 0.5f)
                    {
                        Trail.localPosition = new Vector3(Trail.localPosition.x, -WH.y * 0.5f, 0);
                        mRectEffectState = RectEffectState.Right;
                    }
                    break;
                case RectEffectState.Right:
                    Trail.localPosition = new Vector3(Trail.localPosition.x + Time.fixedDeltaTime * MoveSpeed, Trail.localPosition.y, 0);
                    // Passing the right edge clamps x to half the width and turns upward.
                    if (Trail.localPosition.x > WH.x * 0.5f)
                    {
                        Trail.localPosition = new Vector3(WH.x * 0.5f, Trail.localPosition.y, 0);
                        mRectEffectState = RectEffectState.Up;
                    }
                    break;
                case RectEffectState.Up:
                    Trail.localPosition = new Vector3(Trail.localPosition.x, Trail.localPosition.y + Time.fixedDeltaTime * MoveSpeed, 0);
                    // Passing the top edge clamps y to half the height and turns left.
                    if (Trail.localPosition.y > WH.y * 0.5f)
                    {
                        Trail.localPosition = new Vector3(Trail.localPosition.x, WH.y * 0.5f, 0);
                        mRectEffectState = RectEffectState.Left;
                    }
                    break;
                case RectEffectState.Left:
                    Trail.localPosition = new Vector3(Trail.localPosition.x - Time.fixedDeltaTime * MoveSpeed, Trail.localPosition.y, 0);
                    // Passing the left edge clamps x and turns down, which closes the loop.
                    if (Trail.localPosition.x < -WH.x * 0.5f)
                    {
                        Trail.localPosition = new Vector3(-WH.x * 0.5f, Trail.localPosition.y, 0);
                        mRectEffectState = RectEffectState.Down;
                    }
                    break;

            }
        }
        else//Clockwise
        {

        }

	}
}
