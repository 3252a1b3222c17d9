/*
 * API settings asset. It keeps options as a serialized array and rebuilds a lookup by api string
 * each time Unity deserializes it.
 */
using System.Collections.Generic;

namespace Syrobex {
    [SettingsAttribute("API設定", "説明", -100)]
    public class APISetting : SyrobexScriptableObject<APISetting>, UnityEngine.ISerializationCallbackReceiver
    {
        [System.Serializable]
        public class Option
        {
            public int id;
            public string api;
            public bool dummy;
        }

        public Option[] options = new Option[0];

        public Dictionary<string, Option> dicOption;

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            if (options != null)
            {

                // The existing dictionary is reused and cleared, so old entries never survive a
                // reload.
                if (dicOption == null)
                { dicOption = new Dictionary<string, Option>(options.Length); }
                else
                { dicOption.Clear(); }

                foreach (var arrayData in options)
                {
                    // Add throws if two options share an api value or an api is null.
                    dicOption.Add(arrayData.api, arrayData);
                }

            }
        }
    }
}
