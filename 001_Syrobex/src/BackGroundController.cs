/*
 * Drives a UI background built from a gradient-colored default layer, an image layer, an optional
 * blur, and prefabs placed under a root transform. UpdateBackGround is the main entry: it clears
 * everything, then applies the blur, the colors and the one layer the option picks. Images load
 * into bgImage directly. With the effect on, ChangeBackGround loads into bgNextImage and fires an
 * animator trigger, and its animation event later loads the pending name into bgImage and runs the
 * stored callback. lastDisplayedBackGroundFileName lets a repeated load of the same file name be
 * skipped. Prefabs loaded here are tracked so that resets can destroy them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using System;
using System.Collections.Generic;

public class BackGroundController : MonoBehaviour
{
    [Header("BG_TYPE.DEFAULT")]
    [SerializeField]
    [DisplayName("ベース背景")]
    GameObject defaultBg = null;

    [SerializeField]
    [DisplayName("背景色グラデ")]
    UiEffect.GradientColor gradient = null;

    [SerializeField]
    [DisplayName("キラキラ")]
    GameObject kirakiraBack = null;


    [Header("BG_TYPE.IMAGE")]
    [SerializeField]
    [DisplayName("ベース画像オブジェクト")]
    GameObject imageBg = null;

    [SerializeField]
    Animator animator;

    [SerializeField]
    [DisplayName("背景画像(設定中)")]
    GameImageView bgImage = null;

    [SerializeField]
    [DisplayName("背景画像(変化後)")]
    GameImageView bgNextImage = null;

    [SerializeField]
    [DisplayName("背景のdefualt画像")]
    Texture2D defaultImage = null;

    [Header("その他")]
    [SerializeField]
    [DisplayName("ぼかしエフェクト")]
    BlurOptimized blurEffect = null;

    [SerializeField]
    [DisplayName("配置prefabのroot")]
    Transform trnPrefabRoot = null;

    /// <summary>
    /// Name that the animation event loads into bgImage. Direct name loads also set it.
    /// </summary>
    string nextFileName;
    /// <summary>
    /// Completion callback stored by ChangeBackGround, run either at once or from the animation
    /// event. Each call overwrites it.
    /// </summary>
    System.Action callback;

    // 配置したprefabのList
    List<PrefabBehaviour> makedPrefabs = new List<PrefabBehaviour>();

    //背景色　色を決める
    Color32 greyTopColor = new Color32(245, 255, 255, 255);//245,255,255,255
    Color32 greyButtomColor = new Color32(188, 226, 232, 255);//188,226,232,255
    Color32 blueTopColor = new Color32(125, 255, 255, 255);//125,255,255,255
    Color32 blueButtomColor = new Color32(83, 192, 255, 255);//83,192,255,255
    Color32 greenTopColor = new Color32(130, 255, 235, 255);//130,255,235,255
    Color32 greenButtomColor = new Color32(25, 222, 202, 255);//25,222,202,255

    /// <summary>
    /// Name last requested by file name. Texture loads, id-based loads and resets empty it, so the
    /// next request by name always loads.
    /// </summary>
    string lastDisplayedBackGroundFileName = string.Empty;

    /// <summary>
    /// Turns off the useTexture2DCash flag on both image views before any image is loaded through
    /// them.
    /// </summary>
    void Awake()
    {
        if (bgNextImage != null)
        {
            bgNextImage.useTexture2DCash = false;
        }
        if (bgImage != null)
        {
            bgImage.useTexture2DCash = false;
        }
    }


    /// <summary>
    /// オプションに従って背景を更新する
    /// </summary>
    public void UpdateBackGround(BackGroundOption option)
    {
        //一度全てをリセット
        ResetAll();

        //ブラーのON/OFF
        if (blurEffect != null)
        {
            // The option decides the blur state on every update, so a value set earlier through
            // SetBlurEffect does not survive.
            blurEffect.enabled = option.useBlour;
        }

        //背景色を変える　
        ChangeRootBgColor(option.colorType);

        //BG_TYPEによって表示するオブジェクトを変更
        switch (option.bgType)
        {
            // Any BG_TYPE other than these two leaves both layers hidden after the reset.
            case AppDefine.BG_TYPE.DEFAULT:

                defaultBg.SafeActive(true);

                break;
            case AppDefine.BG_TYPE.IMAGE:

                imageBg.SafeActive(true);

                break;
        }

    }


    /// <summary>
    /// すべてのオプションをリセットする
    /// </summary>
    public void ResetAll()
    {
        //DEFAULT
        defaultBg.SafeActive(false);

        //IMAGE
        ResetBackGroundImage();
        // ResetBackGroundImage runs first, so the image goes back to defaultImage and the
        // remembered name is cleared before the layer is hidden.
        imageBg.SafeActive(false);

        //MAKED_PREFAB
        foreach (var prefab in makedPrefabs)
        {
            // Entries already destroyed elsewhere compare equal to null under Unity's rules and
            // are skipped. The list is emptied afterwards either way.
            if (prefab != null) Destroy(prefab.gameObject);
        }
        makedPrefabs.Clear();
    }

    /// <summary>
    /// 背景色を変える
    /// </summary>
    public void ChangeRootBgColor(AppDefine.BG_COLOR_TYPE colorType)
    {
        switch (colorType)
        {
            // Only GRAY shows kirakiraBack. A color type not listed here leaves both the gradient
            // and kirakiraBack as they were.
            case AppDefine.BG_COLOR_TYPE.GRAY:
                TopButtomColorSetting(greyTopColor, greyButtomColor);
                kirakiraBack.SetActive(true);
                break;

            case AppDefine.BG_COLOR_TYPE.BLUE:
                TopButtomColorSetting(blueTopColor, blueButtomColor);
                kirakiraBack.SetActive(false);
                break;

            case AppDefine.BG_COLOR_TYPE.GREEN:
                TopButtomColorSetting(greenTopColor, greenButtomColor);
                kirakiraBack.SetActive(false);
                break;

        }
    }
    /// <summary>
    /// The Color32 arguments convert implicitly to Color on the call, and both ends of the gradient
    /// are written.
    /// </summary>
    void TopButtomColorSetting(Color colorTop, Color colorbuttom)
    {
        gradient.colorTop = colorTop;
        gradient.colorBottom = colorbuttom;
    }

    /// <summary>
    /// Destroys only the tracked prefabs and leaves the layers, colors and image untouched.
    /// </summary>
    public void ResetMadePrefabs()
    {
        foreach (var prefab in makedPrefabs)
        {
            if (prefab != null) Destroy(prefab.gameObject);
        }
        makedPrefabs.Clear();
    }

    //ぼかしエフェクトを無くす
    public void DestroyBlueEffect()
    {
        if (blurEffect != null)
        {
            // Once the destruction takes effect, the null checks in SetBlurEffect and
            // GetBlurEffect fail, so from then on they do nothing and return false.
            Destroy(blurEffect);
        }
    }

    ///背景用のぼかし効果　有
    public void SetBlurEffect(bool isActive)
    {
        if (blurEffect != null)
        {
            blurEffect.enabled = isActive;
        }
    }

    //ぼかし効果の確認
    public bool GetBlurEffect()
    {
        if (blurEffect != null)
        {
            return blurEffect.enabled;
        }
        // A missing blur component counts as off.
        return false;
    }

    /// <summary>
    /// 背景に指定したprefabを配置する
    /// </summary>
    public void LoadBGPrefab<T>(string prefabPath, System.Action<T> callback)
        where T : PrefabBehaviour
    {
        // The instance is tracked before the caller sees it, so a later reset destroys it too. The
        // callback is invoked without a null check, so callers must pass one.
        PrefabBehaviour.Load<T>(prefabPath, trnPrefabRoot, _ins =>
          {
              makedPrefabs.Add(_ins);
              callback(_ins);

          }, Cache.CACHE_TYPE.PANEL);
    }



    public void SetBackGroundImage(string fileName)
    {
        // Two calls with the same name load only once, until a reset, a texture load or an id load
        // clears the remembered name.
        if (lastDisplayedBackGroundFileName == fileName) return;
        // With no bgImage, nothing changes, not even the remembered name.
        if (bgImage != null)
        {
            imageBg.SafeActive(true);

            lastDisplayedBackGroundFileName = fileName;
            nextFileName = fileName;
            bgImage.LoadImageName(fileName);
        }
    }

    public void SetBackGroundImage(Texture2D texture)
    {
        if (bgImage != null)
        {
            imageBg.SafeActive(true);

            bgImage.SetTexture(texture);

            lastDisplayedBackGroundFileName = string.Empty;
        }
    }

    public void SetBackGroundImage(DEFINE_FILE.IMAGE_TYPE imageTpe, int id, int subId = -1)
    {
        if (bgImage != null)
        {
            imageBg.SafeActive(true);

            // With the default subId of -1 the two-argument load is used. A subId of 0 or more is
            // passed on to the three-argument load.
            if (subId >= 0)
                bgImage.LoadImage(imageTpe, id, subId);
            else
                bgImage.LoadImage(imageTpe, id);

            lastDisplayedBackGroundFileName = string.Empty;
        }
    }

    public void ResetBackGroundImage()
    {
        if (bgImage != null)
        {
            // The default texture is set before ResetImage is called on the view.
            bgImage.SetTexture(defaultImage);
            bgImage.ResetImage();
            lastDisplayedBackGroundFileName = string.Empty;
        }
    }

    public void ChangeBackGround(string nextFileName, bool isEffect = true, System.Action callback = null)
    {
        imageBg.SafeActive(true);

        //背景の切り替えが終わったあとの処理
        this.callback = callback;

        if (isEffect)
        {
            this.nextFileName = nextFileName;

            // The name is remembered before the animation swaps the images, so a
            // SetBackGroundImage call with the same name during the swap is skipped.
            lastDisplayedBackGroundFileName = nextFileName;
            // The next image loads into bgNextImage while the trigger starts the animation.
            // bgImage changes only when the animation event runs.
            bgNextImage.LoadImageName(nextFileName);
            animator.SetTrigger("ChangeBgTrigger");
            return;
        }
        else
        {
            // Without the effect the image is set directly and the callback runs at once.
            SetBackGroundImage(nextFileName);
            // SetBackGroundImage may skip an unchanged name, but the callback still runs even if
            // nothing was loaded.
            if (callback != null) callback();
        }

    }

    //AnimationEvent
    void AnimationChageBackground()
    {
        // Runs from the animation event. It loads the pending name into bgImage and then calls the
        // stored callback, which stays set for any later event.
        bgImage.LoadImageName(nextFileName);

        if (callback != null) callback();
    }
}
