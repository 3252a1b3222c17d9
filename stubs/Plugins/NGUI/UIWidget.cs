// Stand-in for NGUI's widgets and panels: UIWidget, UILabel, UISprite, UISlider, UIPanel, UIGrid,
// and UIRoot, UIScrollView, SpringPanel, UICenterOnChild, UIAnchor (components the game only finds
// or enables). They keep what is set on them and draw nothing. UIGrid.Reposition lays the active
// children out in one row, cellWidth apart.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
}

public class UISlider : MonoBehaviour
{
	float mValue = 1f;

	/// <summary>0 to 1, as NGUI clamps it.</summary>
	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UIPanel : MonoBehaviour
{
	public Vector2 clipOffset;
	public Vector4 baseClipRegion;
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public bool repositionNow;

	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(cellWidth * i++, 0f, child.localPosition.z);
		}
	}

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}
}

public class UIRoot : MonoBehaviour { }

public class UIScrollView : MonoBehaviour { }

public class SpringPanel : MonoBehaviour { }

public class UICenterOnChild : MonoBehaviour { }

public class UIAnchor : MonoBehaviour { }
