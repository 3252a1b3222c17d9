/*
 * Displays one saved character set with its name, one icon per slot, and rename, save, load and
 * remove buttons. SetData stores the set and the parent's callbacks, and each button forwards the
 * stored Data to its callback, so SetData must run before any button is pressed. For an empty set,
 * load and remove are greyed out and disabled, and the save label switches between register and
 * overwrite. The nested Data class holds one set parsed from server data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StudioCharaSetView : PrefabBehaviour {

    [SerializeField] IconView[] charaIcons;
    [SerializeField] Text txtSetName;
    [SerializeField] ButtonComponent btnCharaSetName;
    [SerializeField] ButtonComponent btnSaveSet;
    [SerializeField] ButtonComponent btnLoadSet;
    [SerializeField] ButtonComponent btnRemoveSet;
    [SerializeField] Text txtBtnSaveSet;

    /// <summary>
    /// Null until SetData runs; passed unchanged to every callback.
    /// </summary>
    Data charaSetData;

    /// <summary>
    /// SetData defaults these to null, and the push handlers invoke them directly, so the parent
    /// must pass a callback for every button that can be pressed.
    /// </summary>
    System.Action<Data, string> actChangeSetName;
    System.Action<Data> actSaveSet;
    System.Action<Data> actLoadSet;
    System.Action<Data> actRemoveSet;

    #region override

    /// <summary>
    /// Bound once here; the handlers read fields that SetData fills later.
    /// </summary>
    private void Awake() {
        btnCharaSetName.SetBtnInit(OnPushCharaSetName);
        btnSaveSet.SetBtnInit(OnPushSaveCharaSet);
        btnLoadSet.SetBtnInit(OnPushLoadCharaSet);
        btnRemoveSet.SetBtnInit(OnPushRemoveCharaSet);
    }

    #endregion

    public void SetData(Data _charaSetData, System.Action<Data, string> _actChangeSetName = null, System.Action<Data> _actSaveSet = null, System.Action<Data> _actLoadSet = null, System.Action<Data> _actRemoveSet = null) {
        charaSetData = _charaSetData;
        actChangeSetName = _actChangeSetName;
        actSaveSet = _actSaveSet;
        actLoadSet = _actLoadSet;
        actRemoveSet = _actRemoveSet;
        // Both the visual State and the component's enabled flag follow isEmpty, so an empty set
        // can be neither loaded nor removed.
        if (btnLoadSet != null) {
            btnLoadSet.State = !charaSetData.isEmpty;
        }
        if (btnLoadSet != null) {
            btnLoadSet.enabled = !charaSetData.isEmpty;
        }
        if (btnRemoveSet != null) {
            btnRemoveSet.State = !charaSetData.isEmpty;
        }
        if (btnRemoveSet != null) {
            btnRemoveSet.enabled = !charaSetData.isEmpty;
        }
        txtSetName.SetLabel(charaSetData.setName);
        // Slots beyond the id count show the no-data object, e.g. 3 ids in 5 slots fill slots 0 to
        // 2 and blank slots 3 and 4; ids beyond the slot count are not shown.
        for (int i = 0; i < charaIcons.Length; i++) {
            if (charaIcons[i] == null) {
                //ない時は,エラー吐かずに抜けます.
                continue;
            }
            if (i < charaSetData.charaIds.Count) {
                //セットあり
                charaIcons[i].SetData(Cache.mst.GetCharaData( charaSetData.charaIds[i] ));
            }else{
                //がらんどう
                charaIcons[i].SetData(null);
            }
        }
        txtBtnSaveSet.SetLabel(charaSetData.isEmpty ? "現在のキャラを登録" : "現在のキャラを上書き登録");
    }

    void OnPushCharaSetName() {
        // Opens the shared text-input modal with a 10-character limit and the current name as
        // initial text; confirming calls OnDecideTextInput.
        ModalMonoManager.Open(new DisplayOption("Prefabs/Modal/Common/TextInputModal"), true, (ModalController modal) => {
            TextInputModalController input = modal as TextInputModalController;
            if (null != input) {
                input.SetData(OnDecideTextInput,
                    10, 
                    "キャラセット名変更",
                    charaSetData.setName, 
                    "セット名を入力してください", 
                    "※10文字以内");
                input.DisplayShadow(true);
            }
        });
    }
    /// <summary>
    /// Only reports the new name to the parent; this view's Data is not renamed here, since
    /// Data.UpdateName does that.
    /// </summary>
    void OnDecideTextInput(string newName) {
        actChangeSetName.Invoke(charaSetData, newName);
    }

    void OnPushSaveCharaSet() {
        actSaveSet.Invoke(charaSetData);
    }

    void OnPushLoadCharaSet() {
        actLoadSet.Invoke(charaSetData);
    }

    void OnPushRemoveCharaSet() {
        actRemoveSet.Invoke(charaSetData);
    }

    /// <summary>
    /// data.
    /// </summary>
    public class Data {

        public int setNo { get; private set; }
        public string setName { get; private set; }
        public List<int> charaIds { get; private set; }
        public bool isEmpty { get; private set; }

        /// <summary>
        /// Reads the set number, name and id list from server data. An empty name becomes the
        /// default label plus the number, e.g. set 2 becomes "キャラセット2". isEmpty is computed only
        /// here.
        /// </summary>
        public void UpdateData(AppData data) {
            setNo = (int)data["chara_set_no"];
            setName = (string)data["name"];
            if (string.IsNullOrEmpty(setName)) {
                setName = string.Format("キャラセット{0}", setNo);
            }
            charaIds = new List<int>();
            foreach (AppData cId in data["chara_ids"]) {
                int id = (int)cId;
                charaIds.Add(id);
            }
            isEmpty = (charaIds.Count == 0);
        }
        public void UpdateName(string name) {
            setName = name;
        }
        /// <summary>
        /// Stores the given list itself rather than a copy, and leaves isEmpty unchanged.
        /// </summary>
        public void UpdateCharaIds(List<int> newCharaIds) {
            charaIds = newCharaIds;
        }

        public void UpdateSetNo(int no) {
            setNo = no;
        }
    }

    [System.Serializable]
    class IconView {
        public CharaDataView charaImgView;
        public GameObject gmoNoData;
        /// <summary>
        /// With null, only the no-data object is shown; the image view keeps whatever character it
        /// last had.
        /// </summary>
        public void SetData(MstCharaData mstChara) {
            if (mstChara != null) {
                charaImgView.SetData(mstChara);
                gmoNoData.SafeActive(false);
            }else{
                gmoNoData.SafeActive(true);
            }
        }
    }
}
