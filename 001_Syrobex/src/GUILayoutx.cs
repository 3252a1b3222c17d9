/*
 * Immediate-mode list widget that reserves a layout rect for each entry. A single click on an
 * entry selects it, a double click fires the callback, and a repaint draws each entry with its
 * hover and selected states. The shorter overloads default to the "List Item" style and no
 * callback. Each call returns the possibly updated index, which the caller must store and pass
 * back on the next pass.
 */
using UnityEngine;
 
public class GUILayoutx {
 
	public delegate void DoubleClickCallback( int index );
 
	public static int SelectionList( int selected, GUIContent[] list ) {
		// The string is converted to a GUIStyle looked up by that name in the current GUI skin.
		return SelectionList( selected, list, "List Item", null );
	}
 
	public static int SelectionList( int selected, GUIContent[] list, GUIStyle elementStyle ) {
		return SelectionList( selected, list, elementStyle, null );
	}
 
	public static int SelectionList( int selected, GUIContent[] list, DoubleClickCallback callback ) {
		return SelectionList( selected, list, "List Item", callback );
	}
 
	/// <summary>
	/// This must be called from OnGUI with the same list on every event pass, because GetRect
	/// layout and the hit tests depend on matching calls across layout, input and repaint.
	/// </summary>
	public static int SelectionList( int selected, GUIContent[] list, GUIStyle elementStyle, DoubleClickCallback callback ) {
		for (int i = 0; i < list.Length; i++) {
			Rect buttonRect = GUILayoutUtility.GetRect( list[i], elementStyle );
			bool hover = buttonRect.Contains( Event.current.mousePosition );
 
			// Use consumes the event so that no other control reacts to the same click.
			if (hover && Event.current.type == EventType.MouseDown && Event.current.clickCount == 1) {
				selected = i;
				Event.current.Use();
			} else if (hover && callback != null && Event.current.type == EventType.MouseDown && Event.current.clickCount == 2) {
				callback(i);
				Event.current.Use();
			} else if (Event.current.type == EventType.Repaint) {
				// If selected is out of range, for example -1, no entry is drawn as on.
				bool on = (i == selected);
				elementStyle.Draw(buttonRect, list[i], hover, false, on, false);
			}
		}
 
		return selected;
	}
 
	public static int SelectionList( int selected, string[] list ) {
		return SelectionList( selected, list, "List Item", null );
	}
 
	public static int SelectionList( int selected, string[] list, GUIStyle elementStyle ) {
		return SelectionList( selected, list, elementStyle, null );
	}
 
	public static int SelectionList( int selected, string[] list, DoubleClickCallback callback ) {
		return SelectionList( selected, list, "List Item", callback );
	}
 
	public static int SelectionList( int selected, string[] list, GUIStyle elementStyle, DoubleClickCallback callback ) {
		for (int i = 0; i < list.Length; i++) {
			
			// The string is wrapped in a GUIContent only to size the rect; drawing uses the string
			// directly.
			Rect buttonRect = GUILayoutUtility.GetRect( new GUIContent(list[i]), elementStyle );
			bool hover = buttonRect.Contains( Event.current.mousePosition );
 			
			if(hover && Event.current.type == EventType.MouseDown && Event.current.clickCount == 1 )	//  シングルクリックされたら選択指標を移す
			{
				selected = i;
				Event.current.Use();
			}
			else if(hover && callback != null && Event.current.type == EventType.MouseDown && Event.current.clickCount == 2)	//	ダブルクリックされたら、callback
			{
				callback(i);
				Event.current.Use();
			}
			else if(Event.current.type == EventType.Repaint)
			{
				elementStyle.Draw(buttonRect, list[i], hover, false, i == selected, false);
			}
		}
 
		return selected;
	}
}
