/*
 * Builds UI under a caller-given root from markup, prefixing image names with a path and loading
 * them as a chosen resource type. BuildContents buffers non-whitespace text and flushes it into
 * the Text created by the latest div or a tag. An img tag creates a sized image, and font adds
 * rich-text size and color tags. A link text gets a button whose href goes to OnLinkText. The
 * underline field, set by CreateLinkText, is what the closing a tag underlines.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using HTML;
using Syrobex;

namespace HTML
{
public class UIBuilder : MonoBehaviour
{
	//Inspectorで設定可能な変数
	public Transform root;
	public GameObject gmoImage;
	public GameObject gmoText;
	public GameObject gmoLinkText;

	//アンダーラインの色
	[SerializeField]
	private Color underLineColor = new Color32(247, 60, 230, 255);

	//アンダーラインを付与するオブジェクト (リンクテキスト)
	Underline underline = null;

	public void BuildContents( string source, string imagePath, DEFINE_FILE.RESOURCE_TYPE resourceType = DEFINE_FILE.RESOURCE_TYPE.HTML_IMAGE)
	{
		int count = 0;

		string strTmp = string.Empty;

		UnityEngine.UI.Text uiTextTmp = null;

		bool sizeFlag = false;
		bool colorFlag = false;
		Color c = new Color();
		ParseHTML parse = new ParseHTML();

		parse.Source = source;
		while ( !parse.Eof() )
		{
			char chTmp = parse.Parse();

			if ( '\0' != chTmp )
			{
				if ( !Parse.IsWhiteSpace( chTmp ) )
					strTmp += chTmp;
				continue;
			}
			
			var parameter = parse.GetTag();
			
			switch(parameter.Name)
			{
				//画像生成
			case "img" :
				// Each image takes the next counter value, shared with texts and links, so names
				// follow creation order.
				CreateImage( count++, parameter.List, root, imagePath, resourceType );
				break;
				//テキスト生成
			case "div" :
				uiTextTmp = CreateText( count++, root );
				break;
				//テキスト確定
			case "/div" :
				// Whitespace in the source is dropped, so "&nbsp;" is the only way to get a space
				// in the label.
				strTmp = strTmp.Replace("&nbsp;", " ");
				uGUITextExtension.SetLabel( uiTextTmp, strTmp );
				strTmp = string.Empty;
				break;
				//改行
			case "br" :
			case "/br" :
				strTmp += "\n";
				break;
				//文字サイズ, 色の変更
			case "font" :
				foreach( Attribute param in parameter.List )
				{
					
					if (param.Name == "size")
					{
						sizeFlag = true;
						strTmp += string.Format("<size={0}>",param.Value);
					}
					else if ( param.Name == "color" )
					{
						colorFlag = true;
						strTmp += string.Format("<color={0}>",param.Value);
						ColorUtility.TryParseHtmlString(param.Value, out c );
					}
				}
				break;
			case "/font" :
				if (colorFlag)
					strTmp += "</color>";
				if (sizeFlag)
					strTmp += "</size>";
				sizeFlag = false;
				colorFlag = false;
				break;
				//リンクテキストを表記
			case "a" :
				// Replaces uiTextTmp, so text buffered after this tag goes to the link object
				// until the closing a tag.
				uiTextTmp = CreateLinkText( count++, parameter.List, OnLinkText, root);
				break;
				//リンク先を確定 アンダーラインを付与
			case "/a" :
				// The underline spans from 0 to strTmp.Length, which counts every character in the
				// buffer, including rich-text tags from font, e.g. <size=20>Go</size> gives 18.
				// The underline component comes from the most recent link object and stays set for
				// later closing tags.
				uGUITextExtension.SetLabel( uiTextTmp, strTmp );
				if(null != underline)
					underline.UpdateUnderline(0, strTmp.Length, underLineColor);
				strTmp = string.Empty;
				break;
			default :
				break;
			}
		}
	}
	//画像生成
	public GameImageView CreateImage( int count, ArrayList list, Transform parent, string imagePath, DEFINE_FILE.RESOURCE_TYPE resourceType )
	{
		GameImageView gameImage = null;
		GameObject gmo = ObjectManager.Instantiate( gmoImage, parent);

		if( null != gmo )
		{
			gmo.SetActive(true);
			gmo.name = string.Format("{0:D4}", count);
			gameImage = gmo.GetComponent<GameImageView>();
		}

		string strSrc = string.Empty;
		// Width and height are percentages turned into rates. "50%" trims to 50 and becomes 0.5,
		// while "200" without a sign becomes 2. An absent attribute leaves its rate at 0, and a
		// value float.Parse cannot read throws.
		Vector2 v = new Vector2(0.0f, 0.0f);
		foreach( Attribute param in list )
		{
			if ( "src" == param.Name )
			{
				strSrc = param.Value;
			}
			else if ( "width" == param.Name )
			{
				v.x = float.Parse(param.Value.Trim(new char[] {'%'})) / 100.0f;
			}
			else if ( "height" == param.Name )
			{
				v.y = float.Parse(param.Value.Trim(new char[] {'%'})) / 100.0f;
			}
		}
		
		if( null != gameImage )
		{
			gameImage.SetChangeSizeRate (v);
			// The resource name is imagePath followed by src, e.g. "img/" and "a.png" give
			// "img/a.png".
			gameImage.LoadImageName( imagePath + strSrc, resourceType );
		}
		return gameImage;
	}
	//テキスト生成
	public UnityEngine.UI.Text CreateText( int count, Transform parent ){
		// Activates the copy and names it by count. Returns null when instantiation fails or the
		// copy has no Text.
		UnityEngine.UI.Text uiText = null;
		GameObject gmo = ObjectManager.Instantiate( gmoText, parent);
		
		if( null != gmo )
		{
			gmo.SetActive(true);
			gmo.name = string.Format("{0:D4}", count);
			uiText = gmo.GetComponent<UnityEngine.UI.Text>();
		}
		return uiText;
	}
	//リンクテキスト生成
	public UnityEngine.UI.Text CreateLinkText( int count, ArrayList list,System.Action<object> action  ,Transform parent)
	{
		UnityEngine.UI.Text uiText = null;
		GameObject gmo = ObjectManager.Instantiate( gmoLinkText, parent); //テキストオブジェクトからButtonコンポーネント等をつけた
		
		if( null != gmo )
		{
			gmo.SetActive(true);
			gmo.name = string.Format("{0:D4}", count);
			uiText = gmo.GetComponent<UnityEngine.UI.Text>();
			
			// When the copy has a ButtonComponent, the value of the last href attribute, or an
			// empty string if there is none, is handed to BtnInit together with the action, which
			// here is OnLinkText.
			var btnpar = gmo.GetComponent<ButtonComponent>();

			if (null != btnpar) {
				string str = string.Empty;
				foreach ( Attribute param in list ) {
					if ( "href" == param.Name )
					{
						//渡したいデータを入れる
						str = param.Value;
					}
				}
				btnpar.BtnInit( str, action );
			}
			//敷いたアンダーラインを付与
			underline = gmo.GetComponent<Underline>();
		}
		return uiText;
	}
	//リンクテキストの処理 渡したいデータはobject型にして渡す
	private void OnLinkText(object value) {
		//リンク先に飛ぶ
		string link = value as string;
		// The value is cast with as, so a non-string argument gives a null link.
		Application.OpenURL(link);
	}
}
}
