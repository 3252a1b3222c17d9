/*
 * Assigns a camera to the Canvas on this object in Awake, but only when its worldCamera is still
 * unset. It scans every active Camera in the scene. A non-empty tagName decides alone. Otherwise a
 * camera matches if its layer equals the layer named by layerName or this object's own layer.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Canvas))]
public class FindCanvasCamera : ContentsBehaviour 
{
	Canvas mCanvas;


    [SerializeField, Header("入力したら下記で検索。未入力なら自レイヤと一致するカメラを使用")]
    [DisplayName("該当レイヤのカメラを使用")]
    string layerName = string.Empty;
    
    [SerializeField, DisplayName("該当tagのカメラ使用")]
    string tagName = string.Empty;
    
    void Awake ()
	{
        mCanvas = gameObject.GetComponent<Canvas>();
    
        // Holds a layer index, not a bit mask, and is compared directly with each camera's layer;
        // a name that is not a defined layer gives -1, which matches no camera.
        int layerMask = LayerMask.NameToLayer(layerName);

		if(mCanvas.worldCamera == null)
		{
	        Camera[] cameraList = GameObject.FindObjectsOfType<Camera>();
        
	        // There is no break, so later matches overwrite earlier ones and the last matching
	        // camera in FindObjectsOfType order wins.
	        foreach (Camera camera in cameraList)
	        {
                if( !String.IsNullOrEmpty(tagName))
	            {
                    if( tagName == camera.gameObject.tag )
                    {
                         mCanvas.worldCamera = camera;
                    }
	            }else if (layerMask == camera.gameObject.layer)
	            {
                    mCanvas.worldCamera = camera;
                }else if (this.gameObject.layer == camera.gameObject.layer)
	            {
                    mCanvas.worldCamera = camera;
					
	            }
	        }
		}

	}

}
