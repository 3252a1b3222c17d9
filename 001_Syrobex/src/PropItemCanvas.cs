/*
 * Each frame keeps this canvas sorted just above a target SpriteRenderer by copying its sorting
 * layer and adding an offset, so a renderer at order 5 puts the canvas at 6.
 */
using UnityEngine;

public class PropItemCanvas : MonoBehaviour {

	[SerializeField]
	private SpriteRenderer targetOrderInLayer;
	private Canvas canvas;
	[SerializeField]
	private int addNumberAtOrderInLayer = 1;

	void Start () 
	{
		canvas = this.GetComponent<Canvas>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(canvas)
		{
			canvas.overrideSorting = true;
			canvas.sortingOrder = targetOrderInLayer.sortingOrder + addNumberAtOrderInLayer;
			canvas.sortingLayerID = targetOrderInLayer.sortingLayerID;
		}
	}
}
