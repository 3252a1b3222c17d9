/*
 * Adds getter and setter extension methods to Unity's AudioSource, each reading or writing one
 * property. Volume, time, sample position, spatial blend, doppler, spread, priority and stereo pan
 * pass through an OtoAudioUtil assertion call both on the way in and on the way out. Pitch, clip,
 * velocity mode, distances and rolloff are passed straight through. OtoAudioSource and
 * OtoAudioUtil call several of these, such as SetVolume, SetClip and SetTimeSamples.
 */
using UnityEngine;

public static class OtoAudioSourceExtensions
{
	public static float GetVolume (this AudioSource audio)
	{
		// The range assertion runs on the value read, as SetVolume runs it on the value written.
		float result = audio.volume;
		OtoAudioUtil.AssertFloat01 (result);
		return result;
	}

	public static void SetVolume (this AudioSource audio, float val)
	{
		OtoAudioUtil.AssertFloat01 (val);
		audio.volume = val;
	}


	public static float GetPitch (this AudioSource audio)
	{
		float result = audio.pitch;
		return result;
	}

	public static void SetPitch (this AudioSource audio, float val)
	{
		audio.pitch = val;
	}


	public static float GetTime (this AudioSource audio)
	{
		float result = audio.time;
		OtoAudioUtil.AssertPositiveFloat (result);
		return result;
	}

	public static void SetTime (this AudioSource audio, float val)
	{
		OtoAudioUtil.AssertPositiveFloat (val);
		audio.time = val;
	}

	public static int GetTimeSamples (this AudioSource audio)
	{
		// Unity reports the position as int; OtoAudioSource casts its long sample positions down
		// before calling SetTimeSamples.
		int result = audio.timeSamples;
		OtoAudioUtil.AssertPositiveInt (result);
		return result;
	}

	public static void SetTimeSamples (this AudioSource audio, int val)
	{
		OtoAudioUtil.AssertPositiveInt (val);
		audio.timeSamples = val;
	}

	public static AudioClip GetClip (this AudioSource audio)
	{
		AudioClip result = audio.clip;
		return result;
	}

	public static void SetClip (this AudioSource audio, AudioClip val)
	{
		audio.clip = val;
	}

	public static AudioVelocityUpdateMode GetVelocityUpdateMode (this AudioSource audio)
	{
		AudioVelocityUpdateMode result = audio.velocityUpdateMode;
		return result;
	}

	public static void SetVelocityUpdateMode (this AudioSource audio, AudioVelocityUpdateMode val)
	{
		audio.velocityUpdateMode = val;
	}

	// spatialBlend
	public static float GetPanLevel (this AudioSource audio)
	{
		float result = audio.spatialBlend;
		OtoAudioUtil.AssertFloat01 (result);
		return result;
	}

	// spatialBlend
	public static void SetPanLevel (this AudioSource audio, float val)
	{
		// A value of 0 makes the source fully 2D; CreatePolyAudioSource sets it that way.
		OtoAudioUtil.AssertFloat01 (val);
		audio.spatialBlend = val;
	}


	public static float GetDopplerLevel (this AudioSource audio)
	{
		float result = audio.dopplerLevel;
		OtoAudioUtil.AssertFloat01 (result);
		return result;
	}

	public static void SetDopplerLevel (this AudioSource audio, float val)
	{
		OtoAudioUtil.AssertFloat01 (val);
		audio.dopplerLevel = val;
	}

	public static float GetSpread (this AudioSource audio)
	{
		float result = audio.spread;
		OtoAudioUtil.AssertValidSpread (result);
		return result;
	}

	public static void SetSpread (this AudioSource audio, float val)
	{
		OtoAudioUtil.AssertValidSpread (val);
		audio.spread = val;
	}

	public static int GetPriority (this AudioSource audio)
	{
		int result = audio.priority;
		OtoAudioUtil.AssertValidPriority (result);
		return result;
	}

	public static void SetPriority (this AudioSource audio, int val)
	{
		OtoAudioUtil.AssertValidPriority (val);
		audio.priority = val;
	}

	public static float GetMinDistance (this AudioSource audio)
	{
		float result = audio.minDistance;
		return result;
	}

	public static void SetMinDistance (this AudioSource audio, float val)
	{
		audio.minDistance = val;
	}


	public static float GetMaxDistance (this AudioSource audio)
	{
		float result = audio.maxDistance;
		return result;
	}

	public static void SetMaxDistance (this AudioSource audio, float val)
	{
		audio.maxDistance = val;
	}

	// stereo pan, -1 is left,  1 is right
	public static float GetPan (this AudioSource audio)
	{
		float result = audio.panStereo;
		OtoAudioUtil.AssertValidPan (result);
		return result;
	}

	public static void SetPan (this AudioSource audio, float val)
	{
		OtoAudioUtil.AssertValidPan (val);
		audio.panStereo = val;
	}

	public static AudioRolloffMode GetRolloffMode (this AudioSource audio)
	{
		AudioRolloffMode result = audio.rolloffMode;
		return result;
	}

	public static void SetRolloffMode (this AudioSource audio, AudioRolloffMode val)
	{
		audio.rolloffMode = val;
	}
}
