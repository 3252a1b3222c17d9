/*
 * Draws a line between two world points and handles its markers. UpdateDraw places the object at
 * startPosition, scales scaleRoot to the distance and turns toward endPosition. The marker calls
 * switch the end objects, a midpoint object and a circle that fades and grows after a hit. It also
 * runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteLineMaker : OtoBehavior {

    public Transform scaleRoot;
    public Vector3 startPosition;
    public Vector3 endPosition;
    bool isMain=false;
    bool isHited=false;

    public GameObject leftObject;
    public GameObject rightObject;
    public Transform midObjectWithTarget;
    public SpriteRenderer circleSprite;
    Vector3 circleSpriteBaseScale = Vector3.zero;
    float circleSpriteBaseAlpha = 0.0f;
    float alphaSpeedDisapear = 4.0f;

    Vector3 baseScale;
    Vector3 miniScale;
    float length=0.0f;
    public bool isHorizon = true;
    public SpriteRenderer spriteRenderer;

    public bool updateSprite;
    public bool ignoreZ = false;

    public float width = 1.0f;
    public float defaltWidth = 1.0f;
    float invLossyScale;

    protected override void Awake() {
        base.Awake();
        // Reset so the lossy scale read in UpdateDraw comes only from the parents.
        transform.localScale = Vector3.one;
    }

    public void InitLineMarker(bool isLeft) {
        length = 1.0f;
        isMain = false;
        isHited = false;
        leftObject.SafeActive(isLeft);
        rightObject.SafeActive(!isLeft);
        if (midObjectWithTarget != null) {
            midObjectWithTarget.gameObject.SetActive(false);
        }
        if(circleSprite != null) {
            circleSprite.gameObject.SetActive(false);

            // A zero scale or alpha means it has not been captured yet: the first call saves the
            // circle's scale and alpha, and later calls put the scale back.
            if (circleSpriteBaseScale == Vector3.zero) {
                circleSpriteBaseScale = circleSprite.transform.localScale;
            } else {
                circleSprite.transform.localScale = circleSpriteBaseScale;
            }
            if (circleSpriteBaseAlpha == 0.0f) {
                circleSpriteBaseAlpha = circleSprite.color.a;
            }
        }
    }

    public void SetMidObject(bool isMain) {
        this.isMain = isMain;
        if (midObjectWithTarget != null) {
            midObjectWithTarget.gameObject.SetActive(isMain);
        }
        if (circleSprite != null && MusicOptionData.isUseSyncCirlce) {
            circleSprite.gameObject.SetActive(true);
        }
    }

    public void SetVector(Vector3 start,Vector3 end) {
        startPosition = start;
        endPosition = end;
        updateSprite = true;
    }

    public void UpdateLineMarker(bool isDisapear) {
        if(circleSprite != null) {
            var argb = circleSprite.color;
            if (isHited && argb.a > 0.0f) {
                var alpha = argb.a;
                alpha -= Time.deltaTime * alphaSpeedDisapear;
                argb.a = alpha;
                circleSprite.color = argb;

                // Growth starts once alpha drops to 0.7: the scale is 1.6 times the base there and
                // 2.72 times the base at zero.
                if (alpha <= 0.7f) {
                    circleSprite.transform.localScale = circleSpriteBaseScale * (1.7f - alpha) * 1.6f;
                }
            } else if (isHited == false && argb.a < 1.0f) {
                argb.a = circleSpriteBaseAlpha;
                circleSprite.color = argb;
            }
        }
    }

    public void HitTarget() {
        isHited = true;
    }

	void Update () {
        if (updateSprite == false) {
            // The component turns itself off when no update is requested, but it still draws once
            // this frame.
            this.enabled = false;
        }
        UpdateDraw();
    }

    public void UpdateDraw() {
        length = Vector3.Distance(startPosition, endPosition);
        transform.position = startPosition;
        if (scaleRoot != null) {
            // Computed on the first draw and kept, so later changes to the parent scale are not
            // picked up. It makes scaleRoot's size match the world length. Example: a lossy scale
            // of 2 and a length of 10 give a local x of 5.
            if(invLossyScale == 0.0f) {
                invLossyScale = 1.0f / this.transform.lossyScale.x;
            }
            if (isHorizon) {
                scaleRoot.localScale = new Vector3(length * invLossyScale, width * invLossyScale, defaltWidth * invLossyScale);
            } else {
                scaleRoot.localScale = new Vector3(length * invLossyScale, (endPosition.y - startPosition.y) * invLossyScale, width * invLossyScale);
            }
        }
        if (isMain && midObjectWithTarget != null) {
            midObjectWithTarget.position = (startPosition + endPosition) * 0.5f;
        }
        if (ignoreZ) {
            // endPosition.z is overwritten with this object's z, so the line turns only within its
            // own plane; the length above was already measured.
            endPosition.z = this.transform.position.z;
        }
        transform.LookAt(endPosition);
    }
}
