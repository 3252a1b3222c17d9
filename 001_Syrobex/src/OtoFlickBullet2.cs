/*
 * Moves a UI sprite marker along a simulated path each frame until its timer runs out or it is
 * hit, then hands it back through a callback. ReserveInitBullet stores the callback, side and
 * height ahead of time, and the short InitBullet reuses those stored values. UpdateApearance
 * advances virtualPosition, whose z acts as a height folded into y by ChangeRialPosition, and
 * shrinks the sprite as it rises.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OtoFlickBullet2 : MonoBehaviour {

    public enum MARKER_TYPE
    {
        NORMAL,
        FLICK
    }

    public UISprite mySprite;
    public string flickSpriteName;
    public string normalSpriteName;
    protected Action<OtoFlickBullet2> endCallback;
    private bool isActive;
    private Transform _transform;

    public Vector2 initVector;
    private Vector3 virtualPosition;

    private float gravity;
    private float baseMoveTime = 3;
    private float moveTime=3;
    private float baseGravity = 550;
    private float moveSpeed = 20;
    private float reciproclaMaxPos;
    private float maxPosY = 300;
    private float startPosY;
    private float dispScale = 1;
    private bool isLeft;

    private OtoGameRunner runner;
    private MARKER_TYPE markerType;

    void Awake()
    {
        this._transform = transform;
    }

    public void ReserveInitBullet( Action<OtoFlickBullet2> endCallback
                                  , float maxHeight, bool isLeft )
    {
        this.endCallback = endCallback;
        this.isLeft = isLeft;
       
        this.maxPosY = maxHeight;
        // The reciprocal is cached so that GetNowScale multiplies each frame instead of dividing.
        this.reciproclaMaxPos = 1 / maxPosY;
    }

    public void InitBullet( MARKER_TYPE markerType, string spriteName, Vector2 initVec, int nowTime, int endTime )
    {
        // ReserveInitBullet must run first so that endCallback, maxPosY and isLeft hold real
        // values.
        this.InitBullet ( this.endCallback, markerType, spriteName, this.maxPosY, this.isLeft, initVec, nowTime, endTime );
    }

	public void InitBullet( Action<OtoFlickBullet2> endCallback
					  , MARKER_TYPE markerType, string spriteName, float maxHeight, bool isLeft
	                  , Vector2 initVec, int nowTime, int endTime )
	{
		this.endCallback = endCallback;
		this.isLeft = isLeft;
		this.maxPosY = maxHeight;
		this.reciproclaMaxPos = 1 / maxPosY;
		this.initVector = initVec;
		this.markerType = markerType;

		// The marker starts from its current local position, and startPosY anchors the scale
		// calculation.
		this.virtualPosition = transform.localPosition;
		this.startPosY = virtualPosition.y;
        this.dispScale = 1;
        runner = OtoGameRunner.Instance;
		isActive = true;
        if (mySprite) {
            mySprite.spriteName = spriteName;
        }

        // FLICK travels straight at full speed for the full time. NORMAL halves both speed and
        // time, starts z at 20 and lowers it by 550 per second, so after 1.5 s z is 20 - 825 =
        // -805.
        switch (this.markerType) {
            case MARKER_TYPE.FLICK:
                this.gravity = 0;
                this.moveTime = this.baseMoveTime;
                break;
            case MARKER_TYPE.NORMAL:
                this.gravity = this.baseGravity;
                this.initVector *= 0.5f;
                this.moveTime = this.baseMoveTime * 0.5f;
                this.virtualPosition.z = 20;
                break;
        }
	}

    public void UpdateApearance(int time) {
        // While the runner is paused, both the timer and the motion stay frozen.
        if (isActive && runner.State != runner.StatePaused) {
            moveTime -= Time.deltaTime;
            if (0 < moveTime) {

                // The x velocity flips only while the marker is heading outward, so a marker still
                // past an edge does not flip back and forth every frame.
                if (_transform.position.x > runner.rightEnd.position.x) {
                    if (initVector.x > 0) {
                        initVector.x *= -1;
                    }
                } else if (_transform.position.x < runner.leftEnd.position.x) {
                    if (initVector.x < 0) {
                        initVector.x *= -1;
                    }
                }
                // The step is multiplied by the scale, so at scale 0.5 the marker moves half as
                // far and slows as it climbs.
                dispScale = GetNowScale(virtualPosition.y);

                virtualPosition.x += initVector.x * Time.deltaTime 
                    * moveSpeed * dispScale;
                virtualPosition.y += initVector.y * Time.deltaTime * moveSpeed
                    * dispScale;
                // Gravity lowers z at a constant rate rather than accelerating.
                virtualPosition.z -= Time.deltaTime*gravity;
                transform.localPosition = ChangeRialPosition (virtualPosition);
				transform.localScale = new Vector3 (dispScale, dispScale);
            } else {
                // The timer is clamped and the marker deactivated before the callback, so the
                // callback fires once.
                moveTime = 0;
                isActive = false;
                endCallback.Invoke (this);
            }
        }
    }
        
    /// <summary>
    /// Scale falls linearly from 1 as the marker rises above its start. With maxPosY 300, rising
    /// 150 gives 0.5 and rising 300 gives 0. Above that it goes negative. This stays 1 until a
    /// max height has been set.
    /// </summary>
    private float GetNowScale( float nowPosY ) {
        return (-reciproclaMaxPos) * ( nowPosY - startPosY ) + 1;
    }

    /// <summary>
    /// Adding z to y turns the simulated height into a vertical screen offset.
    /// </summary>
    Vector3 ChangeRialPosition(Vector3 virtualPos) {
        Vector3 realPos = virtualPos;
        realPos.y += virtualPos.z;
        return realPos;
    }



    /// <summary>
    /// This ends the marker early through the same steps as a timeout.
    /// </summary>
    public void HitTarget() {
        moveTime = 0;
        isActive = false;
        endCallback.Invoke (this);
    }

}
