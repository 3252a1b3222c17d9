/*
 * Displays one saved studio furniture layout with its name, icon and rename, save, load and remove
 * buttons. SetData stores the UserStudioFurniture and the callbacks, and each button forwards that
 * object to its callback. Load and remove buttons are optional in the prefab and are wired only
 * when present. Empty layouts disable load and remove, and the save label switches between
 * register and overwrite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StudioFurnitureSetView : PrefabBehaviour {

    [SerializeField] Text txtSetName;
    [SerializeField] Image imgIcon;
    [SerializeField] ButtonComponent btnFurnitureSetName;
    [SerializeField] ButtonComponent btnSaveSet;
    [SerializeField] ButtonComponent btnLoadSet;
    [SerializeField] ButtonComponent btnRemoveSet;
    [SerializeField] Sprite noImage;
    [SerializeField, DisplayName("保存ボタンのテキスト")] Text txtBtnSaveSet;

    UserStudioFurniture furnitureSetData;

    Action<UserStudioFurniture, string> actChangeSetName;
    Action<UserStudioFurniture> actSaveSet;
    Action<UserStudioFurniture> actLoadSet;
    Action<UserStudioFurniture> actRemoveSet;

    #region override

    /// <summary>
    /// Only load and remove are null-checked, so the name and save buttons must be assigned in the
    /// prefab.
    /// </summary>
    private void Awake() {
        btnFurnitureSetName.SetBtnInit(OnPushSetName);
        btnSaveSet.SetBtnInit(OnPushSaveSet);
        if (btnLoadSet != null) {
            btnLoadSet.SetBtnInit(OnPushLoadSet);
        }
        if (btnRemoveSet != null) {
            btnRemoveSet.SetBtnInit(OnPushRemoveSet);
        }
    }

    #endregion

    public void SetData(UserStudioFurniture _furnitureSetData, Texture2D iconImage, Action<UserStudioFurniture, string> _actChangeSetName = null, Action<UserStudioFurniture> _actSaveSet = null, Action<UserStudioFurniture> _actLoadSet = null, Action<UserStudioFurniture> _actRemoveSet = null) {
        furnitureSetData = _furnitureSetData;
        actChangeSetName = _actChangeSetName;
        actSaveSet = _actSaveSet;
        actLoadSet = _actLoadSet;
        actRemoveSet = _actRemoveSet;
        // State sets the look and enabled stops the component, so an empty layout can be neither
        // loaded nor removed.
        if (btnLoadSet != null) {
            btnLoadSet.State = !furnitureSetData.isEmpty;
        }
        if (btnLoadSet != null) {
            btnLoadSet.enabled = !furnitureSetData.isEmpty;
        }
        if (btnRemoveSet != null) {
            btnRemoveSet.State = !furnitureSetData.isEmpty;
        }
        if (btnRemoveSet != null) {
            btnRemoveSet.enabled = !furnitureSetData.isEmpty;
        }
        txtSetName.SetLabel(furnitureSetData.setName);
        // Icon choice: a non-empty layout shows the given texture; an empty one shows the noImage
        // sprite when a load button exists, otherwise it still shows the given texture.
        if (imgIcon != null) {
            if (!furnitureSetData.isEmpty) {
                imgIcon.SetImage( iconImage );
            }else{
                if (btnLoadSet != null) {
                    //配置可能なボタンあり.(ないやつは表示させとく＝＞ロード機能用)
                    imgIcon.sprite = noImage;
                }else{
                    imgIcon.SetImage(iconImage);
                }
            }
        }
        txtBtnSaveSet.SetLabel(furnitureSetData.isEmpty ? "現在の配置を登録" : "現在の配置を上書き登録");
    }

    void OnPushSetName() {
        // Same shared text-input modal as the character set, limited to 10 characters and
        // prefilled with the current name.
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/TextInputModal"), true, (ModalController modal) => {
            TextInputModalController input = modal as TextInputModalController;
            if (null != input) {
                input.SetData(OnDecideTextInput, 
                    10, 
                    "スタジオセット名変更", 
                    furnitureSetData.setName, 
                    "セット名を入力してください", 
                    "※10文字以内");
                input.DisplayShadow(true);
            }
        });
    }
    /// <summary>
    /// Invoked without a null check, so the parent must supply a rename callback; the stored layout
    /// is not renamed here.
    /// </summary>
    void OnDecideTextInput(string newName) {
        actChangeSetName.Invoke(furnitureSetData, newName);
    }

    /// <summary>
    /// The save, load and remove handlers likewise require their callbacks to be set.
    /// </summary>
    void OnPushSaveSet() {
        actSaveSet.Invoke(furnitureSetData);
    }

    void OnPushLoadSet() {
        actLoadSet.Invoke(furnitureSetData);
    }

    void OnPushRemoveSet() {
        actRemoveSet.Invoke(furnitureSetData);
    }
}
