/*
 * Gives derived MonoBehaviours static shortcuts into the OtoGameRunner singleton: its beat clock
 * and tempo, the samples per frame, the current elapsed sample count, and conversions between
 * seconds and samples at the tempo's rate. Each value is fetched from OtoGameRunner.Instance on
 * every access, so nothing is cached between frames.
 */
using UnityEngine;



public class OtoBeatSyncBehaviour : MonoBehaviour
{
    protected static OtoBeatClock _beatClock
    {
        get
        {
            var runner = OtoGameRunner.Instance;
            var clock = runner.BeatClock;
            return clock;
        }
    }

    protected static OtoTempo _tempo
    {
        get
        {
            return _beatClock.Tempo;
        }
    }

    protected static double _invSamplesPerBeat
    {
        get
        {
            // Falls back to 1 when there is no beat clock.
            return _beatClock != null ? _tempo.InvSamplesPerBeat : 1;
        }
    }

    protected static int _samplesPerFrame
    {
        get
        {
            var runner = OtoGameRunner.Instance;
            return runner.SamplesPerFrame;
        }
    }

    protected static int _now
    {
        get
        {

            // Returns 0 when either the runner or its clock is missing; the long sample count is
            // truncated to int.
            if (OtoGameRunner.Instance == null) return 0;
            var clock = OtoGameRunner.Instance.Clock;
            return clock != null ? (int)clock.ElapsedSamples : 0;
        }
    }

    protected static float _inSeconds(int samples)
    {
        if (_beatClock != null)
        {
            return (float)_tempo.Samples2Seconds(samples);
        }
        return 0;
    }

    /// <summary>
    /// Truncates toward zero, so a rate of 48000 and 0.5 s give 24000; returns 0 without a beat
    /// clock.
    /// </summary>
    protected static int _inSamples(float seconds)
    {
        if (_beatClock != null)
        {
            return (int)(_tempo.SampleRate * seconds);
        }
        return 0;
    }



}
