/*
 * Prefab-based view that adds no members to PrefabBehaviour.
 */
using UnityEngine;
using Syrobex;

public class FrontController : PrefabBehaviour
{

}
