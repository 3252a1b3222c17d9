/*
 * Declares NGUI-style input callbacks such as hover, press, click, drag, key and activation, each
 * with an empty body, so these events run no code here.
 */
using UnityEngine;

public class OtoNGUIDebug : MonoBehaviour
{
	public void OnHover ( bool isOver )
	{
	}

	public void OnPress ( bool isDown )
	{
	}

	public void OnSelect ( bool selected )
	{
	}

	public void OnClick ()
	{
	}

	public void OnDoubleClick ()
	{
	}

	public void OnDrag ( Vector2 delta )
	{
	}

	public void OnDrop ( GameObject drag )
	{
	}

	public void OnInput ( string text )
	{
	}

	public void OnTooltip ( bool show )
	{
	}

	public void OnScroll ( float delta )
	{
	}

	public void OnKey ( KeyCode key )
	{
	}

	public void OnActivate ( bool isActive )
	{
	}
}
