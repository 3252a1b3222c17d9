/*
 * Asset holding the prefab for each kind of run-game note object.
 */
using UnityEngine;

public class RungameObjectConf : ScriptableObject
{
	public GameObject normalTopObject;

	public GameObject normalBotObject;

	public GameObject longObject;

	public GameObject attackTopObject;

	public GameObject attackBotObject;

	public GameObject itemObject;
}
