using UnityEngine;
using System;
using System.Collections.Generic;

namespace Syrobex
{
    /// <summary>
    /// モーションデータ
    /// </summary>
    [SettingsAttribute("モーション設定", "説明", -80)]
    public class MotionSetting : SyrobexScriptableObject<MotionSetting>, UnityEngine.ISerializationCallbackReceiver
    {
        #region Islands    

        [Serializable]
        public class GroupData
        {

            public AppDefine.AIType type;

            public string name
            {
                get
                {
                    return this.type.ToString();
                }
            }

            public Data[] motions = new Data[0];
        }

        public enum PET_STATE
        {
            WAIT,
            NORMAL,
            ACTIVE,
            MOVING,
            SLEEP,
            SLEEP_MINI,
            SLEEP_SITU,
        }

        [Serializable]
        public class Data
        {
            public Data()
            {
            }

            public Data(Data data)
            {
                this.id = data.id;
                this.tooltip = data.tooltip;
                this.keyword = data.keyword;
                this.petState = data.petState;
                this.useAssetBundleEffect = data.useAssetBundleEffect;
                this.createCharaIdPrefab = data.createCharaIdPrefab;
                this.bundlePrefabList = data.bundlePrefabList;
                this.startClip = data.startClip;
                this.loopClip = data.loopClip;
                this.endClip = data.endClip;
            }

            public int id;

            public string tooltip;

            /// <summary>
            /// モーション名
            /// </summary>
            public string keyword;

            /// <summary>
            /// ペットの状態
            /// </summary>
            public PET_STATE petState;

            /// <summary>
            /// エフェクト用AssetBundleファイル名
            /// </summary>
            public bool useAssetBundleEffect;

            /// <summary>
            /// 画像パスをキャラIDで作成するか
            /// </summary>
            public bool createCharaIdPrefab;

            /// <summary>
            /// プレハブ名を格納した一覧
            /// </summary>
            public List<string> bundlePrefabList;

            /// <summary>
            /// 開始
            /// </summary>
            public AnimationClip startClip;

            /// <summary>
            /// ループ
            /// </summary>
            public AnimationClip loopClip;

            /// <summary>
            /// 終了
            /// </summary>
            public AnimationClip endClip;
        }
        #endregion

        #region variable property

        public Dictionary<AppDefine.AIType, Dictionary<string, Data>> dicMotionGroup;

        public Data[] dataArray = new Data[0];

        /// <summary>
        /// データプロパティ
        /// </summary>
        public GroupData[] groupArray = new GroupData[0];

        #endregion

        #region  property method

        /// <summary>
        /// モーションを取得します.
        /// </summary>
        public Data GetMotion(int type, string keyword)
        {
            return GetMotion((AppDefine.AIType) type, keyword);
        }

        /// <summary>
        /// モーションを取得します.
        /// </summary>
        public Data GetMotion(AppDefine.AIType type, string keyword)
        {
            if (this.dicMotionGroup.ContainsKey(type))
            {
                #if UNITY_EDITOR
                if (!this.dicMotionGroup[type].ContainsKey(keyword))
                {
                    Debug.LogError(type + "/" + keyword + ":Not Found");    
                    return null;
                }
                
                #endif
                return this.dicMotionGroup[type].ContainsKey(keyword) ? this.dicMotionGroup[type][keyword] : null;
            }
            
            #if UNITY_EDITOR
            Debug.LogError(type + "/" + keyword + ":Not Found");    
            #endif
            return null;
        }

        /// <summary>
        /// 指定したグループのリストを返す
        /// </summary>
        public Dictionary<string, Data> GetMotionList(int type)
        {
            return GetMotionList((AppDefine.AIType) type);
        }

        /// <summary>
        /// 指定したグループのリストを返す
        /// </summary>
        public Dictionary<string, Data> GetMotionList(AppDefine.AIType type)
        {
            return this.dicMotionGroup.ContainsKey(type) ? this.dicMotionGroup[type] : null;
        }

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            if (groupArray != null)
            {

                if (dicMotionGroup == null)
                { dicMotionGroup = new Dictionary<AppDefine.AIType, Dictionary<string, Data>>(groupArray.Length); }
                else
                { dicMotionGroup.Clear(); }

                foreach (GroupData groupData in groupArray)
                {
                    if (!dicMotionGroup.ContainsKey(groupData.type))
                    {
                        dicMotionGroup.Add(groupData.type, new Dictionary<string, Data>());
                    }
                    foreach (Data data in groupData.motions)
                    {
                        if (!dicMotionGroup[groupData.type].ContainsKey(data.keyword))
                        {
                            dicMotionGroup[groupData.type].Add(data.keyword, data);
                        }
                        if (data.useAssetBundleEffect)
                        {
                            string name = string.Format(DEFINE_FILE.ASSET_BUNDLE.MOTION_EFFECT_PATH, data.keyword.ToLower());
                            if (!AssetBundleManager.instance.IsRegistAssetData(name))
                            {
                                AssetData assetData = new AssetData(Cache.ASSETBUNDLE_CACHE_TYPE.OTHER, false);
                                assetData.fileName = name;
                                assetData.bundleName = name;
                                foreach (string item in data.bundlePrefabList)
                                {
                                    assetData.AddContents(item);
                                }

                                
                                AssetBundleManager.instance.RegistAssetData(assetData);
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
