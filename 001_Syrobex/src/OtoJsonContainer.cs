/*
 * Stores up to two JSON strings and a comment as a serialisable asset. Static helpers turn score
 * JSON into OtoEventData.EventSequence values or timeline path data. EventSequencesFromJson parses
 * a whole track array, and the track-number overloads pick one track from it by 1-based number.
 * ExtractEventSequenceFromMiniJson builds a sequence field by field from a MiniJson tree, while
 * ExtractLastEventSequence parses only the final track in the container's text.
 */
#define DEBUG

using UnityEngine;
using System;
using System.Linq;

using LitJson;

[Serializable]
public class OtoJsonContainer : ScriptableObject
{
	/// <summary>
	/// 1つめのJSON文字列
	/// [ NOT NULL ]
	/// </summary>
	public string Json;

	/// <summary>
	/// 2つめのJSON文字列
	/// [ NULLABLE ]
	/// 
	/// [Change from v0.14 to v0.15]
	/// Many Inspector's property bindings had been broken.
	/// We added this property for retrieving [Bindings].
	/// </summary>
	public string JsonSub;

	/// <summary>
	/// コメント
	/// </summary>
	public string Comment;


	public void OnEnable()
	{
	}

	public void OnDisable()
	{
	}

	public void OnDestroy()
	{
	}

	public override string ToString()
	{
		return "name = " + this.name + ", Json = " + this.Json;
	}

    public static OtoEventData.EventSequence[] EventSequencesFromJson(string json)
    {
        OtoEventData.Validators.Register();

        OtoEventData.EventSequence[] tempTracks = JsonMapper.ToObject<OtoEventData.EventSequence[]>(json);

        return tempTracks;
    }

	/// <summary>
	/// JSON文字列をパースする
	/// </summary>
    public static OtoEventData.EventSequence ExtractEventSequence(string json)
    {
        return JsonMapper.ToObject<OtoEventData.EventSequence>(json);
    }

	/// <summary>
	/// mini json版
	/// </summary>
	public static OtoEventData.EventSequence ExtractEventSequenceFromMiniJson(string json)
	{
		OtoEventData.EventSequence res = new OtoEventData.EventSequence();
		// Null or empty input returns a freshly constructed sequence rather than throwing.
		if( string.IsNullOrEmpty(json) || json.Length == 0 ) {
			return res;
		}
		var data = MiniJsonData.Deserialize(json);

		res.clockFrequency = (int)data["clockFrequency"];
		res.clockOffset = (int)data["clockOffset"];

		int i = 0;
		foreach( AppData tempNode in data["tempoMap"] ) {
			OtoEventData.SetTempoEvent addTemp = new OtoEventData.SetTempoEvent();

			addTemp.type = (OtoEventData.EVENT_TYPE)((int)tempNode["type"]);
			addTemp.spans = new OtoEventData.TimeSpan() {
				from = (int)tempNode["spans"]["from"],
				to = (int)tempNode["spans"]["to"],
			};
			addTemp.ticksPerQuarterNote = (int)tempNode["ticksPerQuarterNote"];
			addTemp.microsecPerQuarterNote = (int)tempNode["microsecPerQuarterNote"];
			addTemp.timeSignatureNumerator = (int)tempNode["timeSignatureNumerator"];
			addTemp.timeSignatureDenominator = (int)tempNode["timeSignatureDenominator"];

			// The array grows by one element per node, and each resize copies into a new array, so
			// it ends with exactly as many entries as there were nodes. With no nodes it keeps
			// whatever the constructor gave it.
			Array.Resize(ref res.tempoMap, i+1);
			res.tempoMap[i] = addTemp;

			++i;
		}

		i = 0;
		foreach( AppData evNode in data["events"] ) {
			OtoEventData.Event addEv = new OtoEventData.Event();

			addEv.type = (OtoEventData.EVENT_TYPE)((int)evNode["type"]);
			addEv.lineNum = (int)evNode["lineNum"];
			addEv.spans = new OtoEventData.TimeSpan() {
				from = (int)evNode["spans"]["from"],
				to = (int)evNode["spans"]["to"],
			};

			// Same one-at-a-time growth as the tempo map, so the events array ends with one entry
			// per event node.
			Array.Resize(ref res.events, i+1);
			res.events[i] = addEv;

			++i;
		}

		return res;
	}

    public static OtoEventData.EventSequence ExtractEventSequence(string json, int trackNumber)
    {
        OtoEventData.EventSequence[] tempTracks = EventSequencesFromJson(json);

        return ExtractEventSequence(tempTracks, trackNumber);
    }

    public static OtoEventData.EventSequence ExtractEventSequence(OtoEventData.EventSequence[] sequences, int trackNumber)
    {
        // Track numbers are 1-based: trackNumber 1 picks sequences[0]. A value of 0, a negative
        // number or one past the end yields the type's default value instead of an exception.
        if ( trackNumber >= 1 && trackNumber <= sequences.Length )
        {
            int index = trackNumber - 1;

            OtoEventData.EventSequence res = sequences[index];

            return res;
        }
        else
        {
            return default(OtoEventData.EventSequence);
        }
    }

    public static OtoEventData.EventSequence ExtractLastEventSequence(OtoJsonContainer container)
    {
        var json = container.Json;

        // Keeps the text from the last object that opens with the clockFrequency key to the end,
        // prefixes "[", and reuses the original closing bracket. For
        // [{"clockFrequency":..A},{"clockFrequency":..B}] it parses [{"clockFrequency":..B}]. If
        // the key is absent, LastIndexOf returns -1 and Substring throws
        // ArgumentOutOfRangeException.
        int extractStart = json.LastIndexOf("{\"clockFrequency\"");
        var json_ = "[" + json.Substring( extractStart, json.Length - extractStart );

        OtoEventData.EventSequence[] tempTracks = JsonMapper.ToObject<OtoEventData.EventSequence[]>(json_);

        // The rebuilt array holds one track, so track number 1 selects it.
        OtoEventData.EventSequence res = ExtractEventSequence(tempTracks, 1);
        return res;
    }

    /// <summary>
    /// Parses the whole Json string as one path after registering the path validators; the two log
    /// calls bracket the mapping.
    /// </summary>
    public static OtoVectorPathData.Path ExtractTimelineShape(OtoJsonContainer container)
    {
        string json = container.Json;
        OtoVectorPathData.Validators.Register();

        AppDebug.Log("End:Validators.Register:" +  json, "Develop");

        OtoVectorPathData.Path pathData = JsonMapper.ToObject<OtoVectorPathData.Path>(json);

        AppDebug.Log("End:pathData", "Develop");

        return pathData;
    }
}
