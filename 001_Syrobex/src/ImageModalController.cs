/*
 * Modal that holds a single image view field and adds no behavior of its own.
 */
using UnityEngine;

public class ImageModalController : ModalController
{
	#region Field
	public GameImageView imageView;

	#endregion Field

	#region Function

	// Use this for initialization
	void Start ()
	{
	
	}
		
	#endregion Function
}
