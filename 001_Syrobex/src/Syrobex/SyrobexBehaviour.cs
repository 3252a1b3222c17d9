using UnityEngine;

namespace Syrobex
{
	/// <summary>
	/// Syrobex のコンポーネントの基底.
	/// </summary>
	public class SyrobexBehaviour : MonoBehaviour
	{
	}
}
