/*
 * Serves voice master data: one shared voice resource object, the ms_voice table keyed by voice
 * id, and a view of that table grouped by character and then by voice type.
 */
using System.Collections.Generic;
using static AppDefine;

/// <summary>
/// マスタデータパック.
/// </summary>
public partial class MasterDataPack
{
    /// <summary>
    /// ボイスリソースデータ
    /// </summary>
    /// <returns>ボイスリソースデータデータ</returns>
    /// <param name="resourceId">リソースId</param>
    /// <param name="chara">キャラデータ</param>
    public MstVoiceResourceData GetVoiceResource(int resourceId, MstCharaData chara = null)
    {
        if (_voiceResourceData == null)
        {
            // Only one resource object exists, and a new resourceId updates it in place, so
            // earlier callers see the change. A call with the same resourceId returns it
            // unchanged, even if a different chara is passed.
            _voiceResourceData = new MstVoiceResourceData(resourceId, chara);
        }
        else if (_voiceResourceData.resourceId != resourceId)
        {
            _voiceResourceData.UpdateVoiceResource(resourceId, chara);
        }

        return _voiceResourceData;
    }

    /// <summary>
    /// ボイスデータ.
    /// </summary>
    IDictionary<int, MstVoiceData> dicVoice
    {
        get
        {
            // Reloads whenever the table is null or empty, relying on GetMasterData to set
            // _dicVoice through the ref argument; its return value is ignored.
            if (_dicVoice == null || _dicVoice.Count == 0)
            {
                GetMasterData(ref _dicVoice, "ms_voice", "voice_id");
            }

            return _dicVoice;
        }
    }

    /// <summary>
    /// ボイスデータ取得
    /// </summary>
    /// <returns>ボイスデータ.</returns>
    /// <param name="voiceId">シナリオボイスID</param>
    public MstVoiceData GetVoiceData(int voiceId)
    {
        return dicVoice.ContainsKey(voiceId) ? dicVoice[voiceId] : null;
    }

    /// <summary>
    /// シチュエーション別ボイスデータ.
    /// </summary>
    public IDictionary<int, IDictionary<int, List<MstVoiceData>>> voiceData
    {
        get
        {
            // Built once from dicVoice, nesting by charaId and then voiceType. Each list keeps
            // every voice of that type.
            if (_voiceByType == null)
            {
                _voiceByType = new Dictionary<int, IDictionary<int, List<MstVoiceData>>>();

                // マスタから取得
                foreach (KeyValuePair<int, MstVoiceData> pair in dicVoice)
                {
                    MstVoiceData data = pair.Value;

                    if (!_voiceByType.ContainsKey(data.charaId))
                    {
                        _voiceByType.Add(data.charaId, new Dictionary<int, List<MstVoiceData>>());
                    }

                    if (!_voiceByType[data.charaId].ContainsKey(data.voiceType))
                    {
                        _voiceByType[data.charaId].Add(data.voiceType, new List<MstVoiceData>());
                    }

                    _voiceByType[data.charaId][data.voiceType].Add(data);
                }
            }

            return _voiceByType;
        }
    }
}
