using UnityEngine;

public class RunSlider : MonoBehaviour {
	[SerializeField]
	Transform trnMoveObj;
	[SerializeField]
	Transform trnStartPoint;
	[SerializeField]
	Transform trnEndPoint;
	[SerializeField]
	LineRenderer[] chainRopes;

	[SerializeField]
	int sliderLength;
	int nowPt;

	[SerializeField]
	float startPointHeight = 50f;

	public void InitSlider( int length )
	{
		sliderLength = length;
		// The mover starts at the top of the rope; the end point sits length units to the left at
		// height 0.
		trnMoveObj.SetLocalPosition(0, startPointHeight, 0);
		trnStartPoint.SetLocalPosition(0, startPointHeight, 0);
		trnEndPoint.SetLocalPosition(-length, 0, 0);
		
		foreach( var rope in chainRopes ) {
			rope.SetPosition( 0, new Vector3 (0, startPointHeight, 0));
			rope.SetPosition( 1, new Vector3 (-length, 0, 0));
		}
	}

	public void UpdateSliderPosition( int nowPos )
	{
		// Height falls linearly along the rope, e.g. length 100, pos 25 with height 50 gives 37;
		// sliderLength 0 divides by zero.
		float rate = (float)nowPos / (float)sliderLength;
		int height = (int)(startPointHeight * (1f - rate));
		trnMoveObj.SetLocalPosition(-nowPos, height, 0);
	}

	public int GetMoveItemHeight()
	{
		if (trnMoveObj == null) {
			return 0;
		}
		return (int)trnMoveObj.localPosition.y;
	}

	// Use this for initialization
	void Start () {
		InitSlider (sliderLength);
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButton (0)) {
			UpdateSliderPosition(nowPt);
			// Advances one sixtieth of the length (at least 1) per frame while held and wraps to 0 at the end.
			nowPt += Mathf.Max(1, sliderLength / 60);
			if (nowPt >= sliderLength) {
				nowPt = 0;
			}
		}
	}
}
