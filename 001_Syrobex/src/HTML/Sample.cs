/*
 * Builds UI objects under root from the markup in a text asset when the component awakes.
 * BuildContents feeds the text through ParseHTML, and ordinary characters, minus whitespace,
 * gather in a buffer. Each tag steers what happens to that buffer: div and a create a Text object,
 * and the closing tag writes the buffer into it. An img tag creates an image at once, and font
 * wraps buffered text in rich-text size and color tags. A running counter names every created
 * object in creation order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using HTML;

namespace HTML
{
public class Sample : ContentsBehaviour
{
	/// <summary>
	/// 変数定義
	/// </summary>
	public TextAsset text = null;
	public GameObject gmoImage;
	public GameObject gmoText;
	public GameObject root;

	void Awake()
	{
		BuildContents(text.text);
	}
	/**
     * コンテンツコンポーネントを構築する
     * @param[in] source 入力ストリーム
     */
	private	void	BuildContents( string source )
	{
		// Shared by images and texts. Each creation takes the next number, which is formatted as a
		// four-digit name, e.g. 7 becomes "0007".
		int count = 0;

		string strTmp = string.Empty;

		UnityEngine.UI.Text uiTextTmp = null;

		bool sizeFlag = false;
		bool colorFlag = false;

		ParseHTML parse = new ParseHTML();

		parse.Source = source;
		while ( !parse.Eof() )
		{
			char chTmp = parse.Parse();

			if ( '\0' != chTmp )
			{
				// Whitespace is dropped outright, so "Hello world" gathers as "Helloworld".
				if ( !Parse.IsWhiteSpace( chTmp ) )
					strTmp += chTmp;
				continue;
			}				

			var parameter = parse.GetTag();

			AppDebug.Log(string.Format("Tag Name = {0}", parameter.Name), "Develop");

			switch(parameter.Name)
			{
			case "img" :
				BuildImage(count++, parameter.List);
				break;
			case "div" :
				//画面テキスト追加
				uiTextTmp = BuildText( count++ );
				break;
			case "/div" :
				//画面テキスト確定
				strTmp = strTmp.Replace("&nbsp;", string.Empty);
				uGUITextExtension.SetLabel( uiTextTmp, strTmp );
				AppDebug.Log(strTmp, "Develop");
				strTmp = string.Empty;
				break;
			case "br" :
			case "/br" :
				//NL
				strTmp += "\n";
				break;
			// Each size or color attribute opens a rich-text tag, e.g. size="20" color="red"
			// appends <size=20><color=red>. The flags record which tags were opened so the closing
			// font tag can close them.
			case "font" :
				foreach( Attribute param in parameter.List )
				{

					AppDebug.Log(string.Format("Attribute Name = {0} Delim = {1} Value = {2}",param.Name, param.Delim, param.Value), "Develop");

					if (param.Name == "size")
					{
						sizeFlag = true;
						strTmp += string.Format("<size={0}>",param.Value);
					}
					else if ( param.Name == "color" )
					{
						colorFlag = true;
						strTmp += string.Format("<color={0}>",param.Value);
					}
				}
				break;
			case "/font" :
				// Closes color before size whatever order the attributes had, then clears both
				// flags.
				if (colorFlag)
					strTmp += "</color>";
				if (sizeFlag)
					strTmp += "</size>";
				sizeFlag = false;
				colorFlag = false;
				break;
			case "a" :
				uiTextTmp = BuildText( count++ );
				break;
			case "/a" :
				uGUITextExtension.SetLabel( uiTextTmp, strTmp );
				strTmp = string.Empty;
				break;
			default :
				break;
			}
		}
	}

	/// <summary>
	/// Instantiates the image prefab under root, names it by count and loads the value of the src
	/// attribute. If several src attributes exist, the last one wins, and with no src an empty name
	/// is loaded. Returns null when the object or its GameImageView is missing.
	/// </summary>
	private GameImageView BuildImage( int count, ArrayList list )
	{
		GameImageView gameImage = null;
		GameObject gmo = Syrobex.ObjectManager.Instantiate( gmoImage, root.transform);
		
		if( null != gmo )
		{
			gmo.name = string.Format("{0:D4}", count);
			gameImage = gmo.GetComponent<GameImageView>();
		}

		string strSrc = string.Empty;
		
		foreach( Attribute param in list )
		{
			AppDebug.Log(string.Format("Attribute Name = {0} Delim = {1} Value = {2}",param.Name, param.Delim, param.Value), "Develop");
			if ( "src" == param.Name )
			{
				strSrc = param.Value;
			}
		}
		
		if( null != gameImage )
		{
			gameImage.LoadImageName( strSrc );
		}

		return gameImage;
	}

	private UnityEngine.UI.Text BuildText( int count ){
		UnityEngine.UI.Text uiText = null;
		GameObject gmo = Syrobex.ObjectManager.Instantiate( gmoText, root.transform);
		
		if( null != gmo )
		{
			gmo.name = string.Format("{0:D4}", count);
			uiText = gmo.GetComponent<UnityEngine.UI.Text>();
		}
		return uiText;
	}
}
}
