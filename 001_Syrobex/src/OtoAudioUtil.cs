/*
 * Creates and destroys the Unity objects that the audio code plays through: a plain AudioSource on
 * a new GameObject, or one wrapped by an OtoPolyAudioSource, plus a silent clip used when no clip
 * is given. The silent clip is cached in _blankAudioClip, either made lazily by
 * DefaultBlankAudioClip with the defaults or made by CreateDefaultBlankAudioClip, which destroys
 * the old one first. The Assert methods are called from the AudioSource extensions around each
 * checked property.
 */
using UnityEngine;
using UnityEngine.Audio;

public static class OtoAudioUtil
{
	
	private static AudioClip _blankAudioClip;

	public static void AssertFloat01(float val, string message = null) {
	}

	public static void AssertPositiveFloat(float val, string message = null) {
	}

	public static void AssertValidSpread(float val, string message = null) {
	}

	public static void AssertValidPan(float val, string message = null) {
	}


	// Length of clips
	public static void AssertPositiveInt(int val, string message = null) {
	}

	public static void AssertValidPriority(int val, string message = null) {
	}
	
	public static AudioSource CreateAudioSource(string name, AudioClip clip) {

		AppDebug.Log ("CreateAudioSource: clip = " + clip,"Develop");

		// Unity's object truth test treats a destroyed clip as missing too, so both cases fall
		// back to the silent clip.
		if ( !clip) {
			clip = DefaultBlankAudioClip;
		}

		var obj = new GameObject(name);
		var com = obj.AddComponent<AudioSource> ();

		com.SetClip(clip);
		com.playOnAwake = false;
		com.loop = false;
		com.bypassEffects = true;

		com.SetVolume(1);
		com.Stop ();   // Important!
		return com;
	}
	
	/// <summary>
	/// Always returns null, so the caller can clear its reference in one assignment.
	/// </summary>
	public static AudioSource DestroyAudioSource(AudioSource audio) {
		if (audio) {
			audio.Stop();
			GameObject.Destroy(audio.gameObject);
		}
		return null;
	}

	public static OtoPolyAudioSource CreatePolyAudioSource(string name, float volume, AudioMixerGroup mixerGroup = null) {
		var obj = new GameObject(name);
		AudioSource
		com = obj.AddComponent<AudioSource>();
		// The source starts disabled and at volume 0; the wrapper's Volume and the source volume
		// are both set to the requested level at the end.
		com.enabled = false;
		com.playOnAwake = false;
		com.loop = false;
		com.bypassEffects = true;

		com.SetVolume(0);
		if (mixerGroup != null) {
			com.outputAudioMixerGroup = mixerGroup;
		}

		// Panning completely breaks, so must disable.
		com.SetPanLevel(0);
		com.SetDopplerLevel(0);  // doesn't sound good. And it's untested.
		OtoPolyAudioSource
		sudioSource = obj.AddComponent<OtoPolyAudioSource>();

		sudioSource.Initialize();
		sudioSource.PlayAutomatically = false;
		sudioSource.Volume = volume;
		sudioSource.SetVolume(volume);
		return sudioSource;
	}

	public static AudioSource DestroyPolyAudioSource(OtoPolyAudioSource audio) {
		if (audio) {
			audio.Stop();
			GameObject.Destroy(audio.gameObject);
		}
		return null;
	}

	public static AudioClip CreateBlankAudioClip(string name, int freq = 48000, int numSamples = 48000, int numChannels = 1) {
		// The array length is samples times channels: the defaults give 48000 mono floats, one
		// second at 48000 Hz.
		float[] floats = new float[numSamples * numChannels];
		for (int i = 0; i < floats.Length; i++) floats[i] = 0.0f;

		bool stream = false;
		int offsetSamples = 0;

		AppDebug.Log ("CreateBlankAudioClip","Develop");
		var clip = AudioClip.Create(name, numSamples, numChannels, freq, stream);
		clip.SetData(floats, offsetSamples);
		return clip;
	}

	/// <summary>
	/// Any existing cached clip is destroyed first, so only one is kept, and it is then rebuilt in
	/// the given format.
	/// </summary>
	public static void CreateDefaultBlankAudioClip(string name, int freq, int numSamples, int numChannels) {
		DestroyDefaultBlankAudioClip ();
		_blankAudioClip = CreateBlankAudioClip ("Blank AudioClip", freq, numSamples, numChannels);
	}

	public static void DestroyDefaultBlankAudioClip() {
		if (_blankAudioClip) {
			GameObject.Destroy (_blankAudioClip);
			_blankAudioClip = null;
		}
	}

	public static AudioClip DefaultBlankAudioClip {
		get {
			// Made on first use with the defaults, and remade if the cached clip has been
			// destroyed.
			if (!_blankAudioClip) {
				_blankAudioClip = CreateBlankAudioClip ("Blank AudioClip");
			}
			return _blankAudioClip;
		}
	}

}
