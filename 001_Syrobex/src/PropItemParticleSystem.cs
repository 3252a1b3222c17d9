/*
 * Each frame, draws this object's particles just above a chosen sprite renderer by copying its
 * sorting layer and its sorting order plus an offset.
 */
using UnityEngine;

public class PropItemParticleSystem : MonoBehaviour {

	[SerializeField]
	private SpriteRenderer targetOrderInLayer;
	private ParticleSystemRenderer particleSystemRenderer;

	[SerializeField]
	private int
	addNumberAtOrderInLayer = 1;

	// Use this for initialization
	void Start () {
		particleSystemRenderer = GetComponent<ParticleSystemRenderer> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (null != particleSystemRenderer && null != targetOrderInLayer) {
			// With the default offset of 1, a sprite at order 5 puts the particles at order 6.
			particleSystemRenderer.sortingOrder = targetOrderInLayer.sortingOrder + addNumberAtOrderInLayer;
			particleSystemRenderer.sortingLayerID = targetOrderInLayer.sortingLayerID;
		}
	}
}
