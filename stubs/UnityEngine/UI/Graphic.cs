// Stand-in for the Unity engine (UnityEngine.UI): Graphic and the components that draw (Text, Image,
// RawImage). They keep what is set on them; nothing is drawn. Text's preferred size and best fit come
// from the TextGenerator estimate (see TextGenerator.cs).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;
		[SerializeField] Material m_Material;

		public virtual Color color { get => m_Color; set => m_Color = value; }
		public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
		public virtual Material material { get => m_Material; set => m_Material = value; }
		public RectTransform rectTransform => (RectTransform)transform;
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		[SerializeField] int m_FontSize = 14;
		[SerializeField] FontStyle m_FontStyle;
		[SerializeField] TextAnchor m_Alignment;
		[SerializeField] float m_LineSpacing = 1f;
		[SerializeField] bool m_RichText = true;
		[SerializeField] bool m_BestFit;
		[SerializeField] int m_MinSize = 10;
		[SerializeField] int m_MaxSize = 40;
		[SerializeField] HorizontalWrapMode m_HorizontalOverflow;

		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
		public int fontSize { get => m_FontSize; set => m_FontSize = value; }
		public FontStyle fontStyle { get => m_FontStyle; set => m_FontStyle = value; }
		public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }
		public float lineSpacing { get => m_LineSpacing; set => m_LineSpacing = value; }
		public bool supportRichText { get => m_RichText; set => m_RichText = value; }
		public bool resizeTextForBestFit { get => m_BestFit; set => m_BestFit = value; }
		public HorizontalWrapMode horizontalOverflow { get => m_HorizontalOverflow; set => m_HorizontalOverflow = value; }

		/// <summary>Pixels a unit; the canvas is not scaled, so 1.</summary>
		public float pixelsPerUnit => 1f;

		/// <summary>Width of the text on one line (no wrapping).</summary>
		public float preferredWidth => Measure(Vector2.zero).width / pixelsPerUnit;

		/// <summary>Height of the text wrapped at the rect's width.</summary>
		public float preferredHeight => Measure(new Vector2(rectTransform.rect.width, 0f)).height / pixelsPerUnit;

		TextGenerator Measure(Vector2 extents)
		{
			var generator = new TextGenerator();
			var settings = GetGenerationSettings(extents);
			settings.resizeTextForBestFit = false;
			generator.Populate(m_Text, settings);
			return generator;
		}

		public TextGenerationSettings GetGenerationSettings(Vector2 extents)
		{
			return new TextGenerationSettings
			{
				fontSize = m_FontSize, lineSpacing = m_LineSpacing, richText = m_RichText, scaleFactor = pixelsPerUnit,
				resizeTextForBestFit = m_BestFit, resizeTextMinSize = m_MinSize, resizeTextMaxSize = m_MaxSize,
				horizontalOverflow = m_HorizontalOverflow, generationExtents = extents,
			};
		}
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		[SerializeField] Sprite m_Sprite;
		[SerializeField] Type m_Type;
		[SerializeField] float m_FillAmount = 1f;

		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public Type type { get => m_Type; set => m_Type = value; }
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
		public Texture mainTexture => m_Sprite != null ? m_Sprite.texture : null;

		/// <summary>Sizes the rect to the sprite's size in pixels.</summary>
		public void SetNativeSize()
		{
			if (m_Sprite != null) rectTransform.sizeDelta = m_Sprite.rect.size;
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		[SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture { get => m_Texture; set => m_Texture = value; }
		public Rect uvRect { get => m_UVRect; set => m_UVRect = value; }
	}
}
