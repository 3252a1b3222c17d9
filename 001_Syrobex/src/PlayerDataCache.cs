/*
 * Keeps one lazily created shared cache of the chosen BGM and MIDI paths with the loaded audio
 * clip and score; IsCache turns true only after both loaded objects are assigned.
 */
using UnityEngine;

public class PlayerDataCache {

        //シングルトン
        private static PlayerDataCache _instance;
        /// <summary>
        /// Private so the Instance getter is the only way to get an object.
        /// </summary>
        private PlayerDataCache()
        {
            MusicalScore = null;
            BgmClip = null;
        }
        public static PlayerDataCache Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayerDataCache();
                }
                return _instance;
            }
        }

        public string BgmPath {
            get;
            set;
        }

        public string MidiPath {
            get;
            set;
        }
        //音データ
        public AudioClip BgmClip {
            get;
            set;
        }
        //楽譜
        public OtoJsonContainer MusicalScore {
            get;
            set;
        }
        //すべてロードできているかどうか
        public bool IsCache {
            get {
                // Paths are not checked, so setting BgmPath or MidiPath alone leaves this false.
                if( MusicalScore == null ) return false;
                if( BgmClip == null ) return false;
                return true;
            }
        }
}
