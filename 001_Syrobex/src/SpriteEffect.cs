/*
 * Play runs again each time the object is enabled, which resets the timer. Stop only clears the
 * flag; the object stays active, and only IsAlive reports that it has ended.
 */
using UnityEngine;

/// <summary>
/// スプライトのエフェクト. 表示されると再生を始め、再生時間（0：止めるまで）が過ぎるか Stop で止まる. IsAlive は再生中か.
/// </summary>
public class SpriteEffect : MonoBehaviour
{
	[SerializeField, DisplayName("再生時間（秒, 0：止めるまで）")]
	private float lifeTime = 1f;

	private float elapsed;
	private bool isPlaying;

	void OnEnable()
	{
		Play();
	}

	void Update()
	{
		// A lifeTime of 0 or less never ends on time.
		if (isPlaying && 0f < lifeTime)
		{
			elapsed += Time.deltaTime;
			if (elapsed >= lifeTime)
			{
				Stop();
			}
		}
	}

	public virtual void Play()
	{
		elapsed = 0f;
		isPlaying = true;
	}

	public virtual void Stop()
	{
		isPlaying = false;
	}

	public virtual bool IsAlive()
	{
		return isPlaying;
	}
}
