using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 通知カテゴリ
/// </summary>
[Serializable]
public class NotificationCategory {

	public enum Type {
		None,
		Topis,		//トピックス
		Important,	//お知らせ
		Event,		//イベント
		Gasha,		//ガチャ
		Bug,		//不具合
		Max
	}
	public Image image;		//カテゴリ画像
	public Text text;		//カテゴリ用のテキスト
	/// <summary>
	/// One colour per enum value, indexed by the category int; a type at or above Max or below zero
	/// throws.
	/// </summary>
	public Color[] colorArray = new Color[(int)Type.Max];

	/// <summary>
	/// カテゴリ情報をデータ通知から設定
	/// </summary>
	public void SetData(int type) {
		image.color = colorArray[type];
		// Text id is 1200 plus the type, e.g. Event (3) reads id 1203.
		var categoryText = AppTextData.GetText("Home", (1200 + type));		//ファイルの行数をプラス
		text.SetLabel(categoryText);
	}
}
