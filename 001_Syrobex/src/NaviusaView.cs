/*
 * Empty prefab-backed view; all behaviour comes from its PrefabBehaviour base.
 */
using UnityEngine;

public class NaviusaView : PrefabBehaviour 
{

}
