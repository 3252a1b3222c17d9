using UnityEngine;

public class GarnotiaRelativeScaler2 : MonoBehaviour {
	
	protected Transform _transform;
	
	public bool useStartScale = false;
	public Vector3 neutralScale = Vector3.one;
	
	public Vector3 relativeScale = Vector3.one;
					
	public void Awake()
	{
		_transform = transform;
		
		// The object's starting local scale replaces the inspector value, so relativeScale then
		// multiplies that starting scale.
		if (useStartScale)
			neutralScale = _transform.localScale;
	}
	
	public void Start()
	{
		Reflect();
	}
	
	public void Update()
	{
		Reflect();
	}
	
	public void Reflect()
	{
		// The scale is a per-axis product: neutral (2,1,1) with relative (0.5,3,1) gives (1,3,1).
		Vector3 newScale = Vector3.Scale(neutralScale, relativeScale);
		
		if (transform.localScale != newScale)
			_transform.localScale = newScale;
	}

}
