/*
 * Moves one flick marker from where it stands to a stored end point over a span given in 48 kHz
 * sample counts, then fades and retires it. ReserveInitBullet must run first to store the
 * callback, lane, times and end point. InitBullet then takes the start position, works out a
 * sideways push and picks one trail and color from the game's current attribute. UpdateApearance
 * gets the current sample time each frame and places the marker on an arch plus a sideways curve.
 * Past 1.3 of the span, HitTarget hides the marker and hands it back through the callback.
 */
using UnityEngine;

public class OtoFlickBullet : OtoBehavior
{
	public enum MARKER_TYPE
	{
		NORMAL,
		FLICK,
	}

	public SpriteRenderer mySprite;
	public string flickSpriteName;
	public string normalSpriteName;

	private TrailRenderer usingTrail;

	public TrailRenderer trailRed;
	public TrailRenderer trailBlue;
	public TrailRenderer trailGreen;
	public TrailRenderer trailNormal;

	public ParticleSystem[] particles;
	/// <summary>
	/// Start colors copied from each particle system in Awake, in the same order as particles;
	/// alpha is set on these copies each frame, so the original alpha is never multiplied in twice.
	/// </summary>
	private Color[] particleColors;

	public Color redColor;           //!< カラー情報(赤)
	public Color blueColor;         //!< カラー情報(青)
	public Color greenColor;         //!< カラー情報(緑)

	protected System.Action<OtoFlickBullet> endCallback;

	private bool isActive;
	private bool effectingParticle;
	private bool emmitEffect;

	public float baseTrailScale = 0.2f;

	private int startTime;           //!< 生成時刻
	private int endTime;             //!< 到達時刻

	private Vector3 startPosition;   //!< 開始(原点)座標
	private Vector3 endPosition;     //!< 終点座標

	private float moveHeight;    //!< 上下座標の移動量
	private float moveWidth;     //!< 左右座標の移動量
	private float moveDepth;     //!< 奥行き座標の移動量

	public float parabolickRate = 2.5f;

	/// <summary>
	/// Sideways launch speed: initVector.x times addSpeedRate, clamped to plus or minus
	/// maxFirstSpeed.
	/// </summary>
	private float addFirstSpeed;
	/// <summary>
	/// Set to -addFirstSpeed / reachTime, so the sideways offset (v0 + a*t)*t is back to zero
	/// exactly at arrival.
	/// </summary>
	private float addAccelHalf;
	private float addSpeedRate = 0.1f;
	private float maxFirstSpeed = 3f;

	public int lineNumber;  //!< ノーツの色

	private OtoGameRunner runner;  //!< シーン情報

	/// <summary>
	/// Turns sample counts into seconds; 48000 samples give 1.
	/// </summary>
	private const float recpSampleRate = (1f / 48000f); // 1/48000
	private const float disapearStartPoint = 0.6f;
	private const float disapearEndPoint = 1f;
	private float endSize = 0.2f;
	/// <summary>
	/// Equals -2.5, so GetAlpha falls from 1 at rate 0.6 to 0 at rate 1.
	/// </summary>
	private float disapearRate = 1f / (disapearStartPoint - disapearEndPoint);

	private float defaultStartWidth;
	private float defaultEndWidth;
	private float defaultTime;
	/// <summary>
	/// Counts update calls until the trail's saved widths and time come back; InitBullet sets it to
	/// 1, so they return on the second call, and it then stays at -1.
	/// </summary>
	private int waitCount;
	private float prevRate;


	protected override void Awake()
	{
		base.Awake();
		particleColors = new Color[particles.Length];
		for (int i = 0; i < particles.Length; i++)
		{
			particleColors[i] = particles[i].main.startColor.color;
		}
	}

	/// <summary>
	/// Only stores values; InitBullet later reads endPosition, startTime and endTime from here.
	/// </summary>
	public void ReserveInitBullet(System.Action<OtoFlickBullet> endCallback, OtoJudge.QUALITY quality, Vector3 endPosition, int lineNum, int nowTime, int endTime)
	{
		this.endCallback = endCallback;
		lineNumber = lineNum;
		startTime = nowTime;
		this.endTime = endTime;

		emmitEffect = false;

		this.endPosition = endPosition;
	}



	/// <summary>
	/// Call once the object is at its launch point, because that position becomes the path origin.
	/// </summary>
	public void InitBullet(MARKER_TYPE markerType, Vector2 initVector)
	{
		startPosition = transform.position;

		moveHeight = endPosition.y - startPosition.y;
		moveWidth = endPosition.x - startPosition.x;
		moveDepth = endPosition.z - startPosition.z;

		float reachTime = (float)(endTime - startTime) * recpSampleRate;

		addFirstSpeed = initVector.x * addSpeedRate;

		if (addFirstSpeed > maxFirstSpeed)
		{
			addFirstSpeed = maxFirstSpeed;
		}
		else if (addFirstSpeed < -maxFirstSpeed)
		{
			addFirstSpeed = -maxFirstSpeed;
		}

		// Example: initVector.x 20 gives speed 2; with reachTime 1 this is -2, so the offset peaks
		// at 0.5 when t is 0.5 and is 0 again at t 1.
		addAccelHalf = (-addFirstSpeed * 1) * reachTime / (reachTime * reachTime);


		runner = OtoGameRunner.Instance;
		isActive = true;

		effectingParticle = true;
		foreach (var p in particles)
		{
			var em = p.emission;
			em.enabled = effectingParticle;
		}

		if (trailBlue != null)
		{
			trailBlue.enabled = false;
		}

		if (trailGreen != null)
		{
			trailGreen.enabled = false;
		}

		if (trailRed != null)
		{
			trailRed.enabled = false;
		}

		if (trailNormal != null)
		{
			trailNormal.enabled = false;
		}

		// The default case covers any other attribute and keeps the sprite's current color.
		usingTrail = null;

		// color check
		switch (runner.Game.GetNowAttribute())
		{
			case AppDefine.PARAM_ATTRIBUTE.RED:
			mySprite.color = redColor;
			usingTrail = trailRed;
			break;
			case AppDefine.PARAM_ATTRIBUTE.BLUE:
			mySprite.color = blueColor;
			usingTrail = trailBlue;
			break;
			case AppDefine.PARAM_ATTRIBUTE.YELLOW:
			mySprite.color = greenColor;
			usingTrail = trailGreen;
			break;
			default:
			usingTrail = trailNormal;
			break;
		}

		// The chosen trail's widths and time are saved and then zeroed, so it draws nothing until
		// UpdateApearance restores them.
		defaultStartWidth = usingTrail.startWidth;
		defaultEndWidth = usingTrail.endWidth;
		defaultTime = usingTrail.time;

		usingTrail.startWidth = 0;
		usingTrail.endWidth = 0;
		usingTrail.time = 0;
		waitCount = 1;
	}

	/// <summary>
	/// time is the current sample time. Nothing happens while inactive or paused, and a paused
	/// frame leaves waitCount and prevRate as they were.
	/// </summary>
	public void UpdateApearance(int time)
	{
		if (isActive && runner.State != runner.StatePaused)
		{
			if (waitCount == 0)
			{
				usingTrail.startWidth = defaultStartWidth;
				usingTrail.endWidth = defaultEndWidth;
				usingTrail.time = defaultTime;
			}

			if (waitCount >= 0)
			{
				waitCount--;
			}
			float nowRate = GetNowPosRate(time);

			if (nowRate <= 1f)
			{
				float sclaeRate = 1f;
				Vector3 nowLocalPos = GetVirtualPosition(nowRate);

				float nowTravle = (time - startTime) * recpSampleRate;

				float nowXspeed = addFirstSpeed + addAccelHalf * nowTravle;

				nowLocalPos.x += (nowXspeed * nowTravle * sclaeRate);

				transform.position = ChangeRealPosition(nowLocalPos, sclaeRate);
				transform.localScale = new Vector3(sclaeRate, sclaeRate, 1f);
				if (usingTrail != null)
				{
					if (!usingTrail.enabled)
					{
						usingTrail.enabled = true;
					}
					// Overwrites the restored start width on each moving frame; with sclaeRate
					// fixed at 1 this is just baseTrailScale.
					usingTrail.startWidth = baseTrailScale * sclaeRate;
				}

				float alpha = GetAlpha(nowRate);

				if (mySprite != null)
				{
					Color tempColor = mySprite.color;
					tempColor.a = alpha;
					mySprite.color = tempColor;
				}

				for (int i = 0; i < particles.Length; i++)
				{
					Color tempColor = particleColors[i];
					tempColor.a = alpha;
					var m = particles[i].main;
					m.startColor = tempColor;
					particles[i].transform.localScale = Vector3.one * sclaeRate;
				}

			}
			else if (!emmitEffect)
			{
				// The first frame past arrival only sets this flag, so HitTarget runs on a later
				// frame, once the rate is above 1.3.
				emmitEffect = true;
			}
			else if (nowRate > 1.3f)
			{
				HitTarget();
			}

			// Emission stops once, on the frame the rate first goes past 1.
			if (nowRate > 1f && prevRate <= 1f)
			{
				effectingParticle = false;
				foreach (var p in particles)
				{
					var em = p.emission;
					em.enabled = effectingParticle;
				}
			}

			prevRate = nowRate;
		}
	}

	// 達成率取得
	private float GetNowPosRate(int time)
	{
		// Integer math truncates the rate to thousandths: 24000 of 48000 samples gives 500, then
		// 0.5. reachTime must not be zero.
		int moveTime = time - startTime;
		int reachTime = endTime - startTime;

		int subRate = moveTime * 1000 / reachTime;

		return (float)subRate * 0.001f;
	}

	/// <summary>
	/// Shrinks linearly from 1 at rate 0 to endSize at rate 1.
	/// </summary>
	private float GetNowScale(float rate)
	{
		float result = (1 - rate) * (1f - endSize) + endSize;
		return result;
	}

	/// <summary>
	/// Fully opaque below rate 0.6, then -2.5*(rate-1), so 0.8 gives 0.5; past 1 the negative value
	/// is clamped to 0.
	/// </summary>
	private float GetAlpha(float rate)
	{
		if (rate < disapearStartPoint)
		{
			return 1f;
		}

		float alpha = disapearRate * (rate - 1f);

		if (alpha < 0)
		{
			alpha = 0;
		}

		return alpha;
	}

	private Vector3 GetVirtualPosition(float rate)
	{
		// updown is 0 at rates 0 and 1 and -0.25 at 0.5, so with parabolickRate 2.5 the height
		// reaches 1.125 of moveHeight at the midpoint and lands at 1, while x and z move linearly.
		float updown = (rate - 0.5f) * (rate - 0.5f) - 0.25f;

		float height = -updown * parabolickRate + rate;

		float subY = (height) * moveHeight + startPosition.y;
		float subX = (rate) * moveWidth + startPosition.x;
		float subZ = (rate) * moveDepth + startPosition.z;

		return new Vector3(subX, subY, subZ);
	}

	/// <summary>
	/// Returns the virtual position unchanged; dispScale is not applied.
	/// </summary>
	private Vector3 ChangeRealPosition(Vector3 virtualPos, float dispScale)
	{
		Vector3 subV = virtualPos;

		return subV;

	}

	/// <summary>
	/// isActive is cleared first so later updates do nothing; the object is hidden before the owner
	/// gets it back through endCallback.
	/// </summary>
	public void HitTarget()
	{
		isActive = false;

		SetActivate(false);

		endCallback(this);
	}

	/// <summary>
	/// All four trails are switched off whatever isActive is; only the sprite follows isActive.
	/// </summary>
	public override void SetActivate(bool isActive)
	{
		base.SetActivate(isActive);
		if (mySprite)
		{
			mySprite.enabled = isActive;
		}
		if (trailRed)
		{
			trailRed.enabled = false;
		}
		if (trailBlue)
		{
			trailBlue.enabled = false;
		}
		if (trailGreen)
		{
			trailGreen.enabled = false;
		}
		if (trailNormal)
		{
			trailNormal.enabled = false;
		}

	}
}
