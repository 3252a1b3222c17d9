/*
 * Plays a scroll sound while a UniScrollRect's content moves, and a separate sound once it settles
 * on a centred child. Checking is armed by a mouse button release. From then on, each frame
 * compares the content position on the chosen axis with the previous frame's, and movement above
 * SCROLL_SPACE plays the scroll sound and disarms the check until the next release. In
 * CenterOnChild mode, after such movement the content is compared with the centred child every
 * WAIT_FRAME frames, and the end sound plays once they are within SCROLLEND_SPACE.
 */
using UnityEngine;

/// <summary>
/// Scroll SE.
/// </summary>
public class ScrollSEComponent : ContentsBehaviour
{
	const float SCROLL_SPACE = 0.1f;
    const float SCROLLEND_SPACE = 10f;
    const int WAIT_FRAME = 5;

	public enum Direction
	{
		Horizontal,
		Vertical,
	}

    [SerializeField, DisplayName("UniScrollRect")]
	private UniScrollRect uniScrollRect;
    [SerializeField, DisplayName("CenterOnChild")]
    private bool isCenterOnChild;
	[SerializeField]
	private Direction direction;

    private int frameCount;
    private CenterOnChild centerOn;
	private Vector2 beforeScrollPos;
	private bool isSlideEndPlay;
    private Transform contentTransform;

    private bool isSlidePlay = true;

    void Awake()
    {
        if (uniScrollRect != null)
        {
            // CenterOnChild is looked up on the content and may be absent; the end check tests for
            // null before using it.
            centerOn = uniScrollRect.content.GetComponent<CenterOnChild>();
            contentTransform = uniScrollRect.content.transform;
        }
        if (contentTransform != null)
        {
            beforeScrollPos = contentTransform.position;
        }
    }

	void Update ()
	{
		if (null == uniScrollRect
			|| null == uniScrollRect.content)
		{
			return;
		}

		var targetPos = contentTransform.position;

        // beforeScrollPos is refreshed every frame here, so the test measures movement per frame,
        // not total movement.
        if (!isSlidePlay)
        {
            if (direction == Direction.Horizontal)
            {
                SlideSE(beforeScrollPos.x, targetPos.x);
            }
            else if (direction == Direction.Vertical)
            {
                SlideSE(beforeScrollPos.y, targetPos.y);
            }

            beforeScrollPos = targetPos;
        }

		if (Input.GetMouseButtonUp(0) && isSlidePlay)
		{
			isSlidePlay = false;
			// The baseline is reset on release, so movement made while the button was held is not
			// counted.
			beforeScrollPos = targetPos;
		}

        // 引数true、かつ、再生中はスクロール終了時の音判定
        if (isCenterOnChild && isSlideEndPlay)
        {
            frameCount++;

            // The counter restarts after each check, so the end check runs every fifth frame until
            // the end sound plays.
            if (frameCount == WAIT_FRAME)
            {
                // Without a centred object, the content is compared against zero.
                Vector2 centerPos = Vector2.zero;

                //CenterOnChildに遅延させながら計算して値が反映されるので
                //フレーム数待ってから処理する
                if (null != centerOn
                 && null != centerOn.centeredObject)
                {
                    centerPos = centerOn.GetCenterPos(centerOn.centeredObject.transform);
                }

                if (direction == Direction.Horizontal)
                {
                    SlideEndSE(centerPos.x, contentTransform.localPosition.x);
                }
                else if (direction == Direction.Vertical)
                {
                    SlideEndSE(centerPos.y, contentTransform.localPosition.y);
                }

                frameCount = 0;
            }
        }
	}

    private void SlideSE(float workBeforeScrollPos, float workTargetPos)
    {
        // Movement counts only above SCROLL_SPACE in either direction, so 0.05 units of jitter
        // plays nothing.
        if (workBeforeScrollPos - workTargetPos > SCROLL_SPACE
                 || workTargetPos - workBeforeScrollPos > SCROLL_SPACE)
        {
            AppAudioManager.PlaySE(eSE.V_STATUS_SCROLL, Cache.CACHE_TYPE.PANEL);

            isSlidePlay = true;
            isSlideEndPlay = true;
        }
    }

    private void SlideEndSE(float centerPos, float targetPos)
    {
        // The band is inclusive: with a centre of 0, content at 10 plays the sound, while content
        // at 10.5 does not.
        if (centerPos + SCROLLEND_SPACE >= targetPos
            && centerPos - SCROLLEND_SPACE <= targetPos)
        {
            AppAudioManager.PlaySE(eSE.V_STATUS_SCROLL_END, Cache.CACHE_TYPE.PANEL);
            isSlideEndPlay = false;
        }
    }
}
