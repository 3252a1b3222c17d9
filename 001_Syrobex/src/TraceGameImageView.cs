/*
 * Each frame copies the image held by traceTarget onto one display: a UI Image, else a Renderer's
 * material, else a SpriteRenderer, in that priority. Nothing changes while traceTarget is unset or
 * still loading.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  GameImageViewトレース用、オブジェクトにGameImageViewを参照するための窓口を用意する
/// UnityRendererに対応させました
/// Spriteに対応させました
/// </summary>
public class TraceGameImageView : ContentsBehaviour {
	public GameImageView traceTarget;
	public Image texture;
	public UnityEngine.Renderer unityRenderer;		// 既存ゲームオブジェクトに紐づく画像変更方法と違うので切り離しました
	public SpriteRenderer spriteRenderer;
	// Update is called once per frame
	void Update () {
		TraceTexture();
	}
	
	// 連動したテクスチャに変更する
	private void TraceTexture() {
		// レンダラーの指定が無い、又はアクセス中の場合はスキップ
		if(traceTarget == null) {
			return; 
		}
		if(traceTarget.isAccess) {
			return;
		}
		// Only the first display set is driven even if several are assigned, and it is updated
		// only when its image differs from the target's, not every frame.
		if(texture != null) {
			var tex = GetTargetTexture();
			if(texture.mainTexture != tex) {
				texture.SetImage(tex);
			}
		} else if(unityRenderer != null) {
			var tex = GetTargetTexture();
			if(unityRenderer.material.mainTexture != tex) {
				unityRenderer.material.mainTexture = tex;
			}
		} else if(spriteRenderer != null && traceTarget != null) {
			Sprite sprite = traceTarget.GetSprite();
			if(spriteRenderer.sprite != sprite) {
				spriteRenderer.sprite = sprite;
			}
		}
	}
	
	// 連動したテクスチャを取得する
	private Texture GetTargetTexture() {
		// レンダラーの指定がない場合はnull
		if(traceTarget != null) {
			return traceTarget.GetTexture();
		}
		return null;
	}
}
