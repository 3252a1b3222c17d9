/*
 * Holds an interior resource id set by Init and a list of position transforms; Load only logs an
 * error and returns null.
 */
using UnityEngine;
using Syrobex;

public class InteriorView : PrefabBehaviour
{
	[SerializeField]
	public Transform[] positionArray;

	private int id;

	public int ResourceId
	{
		get
		{
			return id;
		}
	}

	public static InteriorView Load(int id, Transform parent)
	{
		AppDebug.LogError("InteriorViewは廃棄されました", "Develop");
		return null;
	}

	public void Init(int _id)
	{
		id = _id;
	}
}
