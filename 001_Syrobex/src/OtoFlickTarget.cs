using UnityEngine;

public class OtoFlickTarget : MonoBehaviour {
	public string BulletTag = "Bullet";

	public SpriteRenderer mySprite;
	private float colorTime;

	// Use this for initialization
	void Start () 
	{
		if(mySprite == null)
		{
			mySprite = gameObject.GetComponent<SpriteRenderer>();
		}

		mySprite.color = Color.white;
		colorTime = 0f;

	}
	
	// Update is called once per frame
	void Update () 
	{
		// colorTime counts down per frame; when it runs out, the sprite goes back to white.
		if(colorTime > 0f)
		{
			colorTime -= Time.deltaTime;

			if(colorTime <= 0f)
			{
				mySprite.color = Color.white;
			}
		}

	}
}
