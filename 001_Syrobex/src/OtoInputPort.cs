using System;
using UnityEngine;

#if UNITY_IPHONE
using System.Runtime.InteropServices;
#endif


/// <summary>
/// レーンごとの入力状態（押下・長押し・離し・フリック）を管理する
/// </summary>
public class OtoInputPort
{
    //--------------------------------------------------
    // PRIVATE MEMBERS
    //--------------------------------------------------

    // 最終更新フレーム
    protected int _lastFrame;

    // レーンのタッチオン・オフ状態
    protected bool[] _lineTap;
    protected bool[] _lineTapPrev;
    protected bool[] _lineTouch;
    protected bool[] _lineTouched;
    protected bool[] _linePerformed;
    protected OtoInput.FLICKTYPE[] _lineFlick;

    public bool[] flickSuccessed;

    // ボタン長押しの状態
    protected bool[] _ButtonHoldPrev;



    //--------------------------------------------------
    // SINGLETON PATTERN
    //--------------------------------------------------

    /// <summary>
    /// Hide constructor
    /// </summary>
    private OtoInputPort() {
        this.Initialize();
    }

    private static OtoInputPort _instance;

    //--------------------------------------------------
    // PUBLIC METHODS
    //--------------------------------------------------

    public OtoInput[] lineInput {
        get;
        private set;
    }

    public static OtoInputPort Instance {
        get {
            if (_instance == null) {
                _instance = new OtoInputPort ();
            }

            return _instance;
        }
    }


    /// <summary>
    /// Initialize instance.
    /// </summary>
    public void Initialize() {
        _lastFrame = Time.frameCount;
    }



    /// <summary>
    /// レーンごとのプロパティ初期化
    /// </summary>
    /// <param name="linecnt">Linecnt.</param>
    public void InitLineTypes(int linecnt) {
        _lineTap = new bool[linecnt];
        _lineTapPrev = new bool[linecnt];
        _lineTouch = new bool[linecnt];
        _lineTouched = new bool[linecnt];
        _linePerformed = new bool[linecnt];
        _lineFlick = new OtoInput.FLICKTYPE[linecnt];
        lineInput = new OtoInput[linecnt];
        flickSuccessed = new bool[linecnt];

        for (var i = 0; i < linecnt; i++) {
            lineInput [i] = new OtoInput ();
            _lineTap [i] = false;
            _lineTapPrev [i] = false;
            _linePerformed [i] = false;
            _lineFlick [i] = OtoInput.FLICKTYPE.OFFSET;
            flickSuccessed [i] = false;
        }

        _ButtonHoldPrev = new bool[linecnt];

        for (var i = 0; i < linecnt; i++) {
            _ButtonHoldPrev[i] = false;
        }
    }

    public void SetTargetPush(bool isTap, int linenum) {
        if (_lineTap.Length > linenum) {
            _lineTap [linenum] = isTap;
            if (!isTap) {
                lineInput [linenum].inputVector = Vector2.zero;
            }
        }
    }

    /// <summary>
    /// 入力をサンプリングする
    /// </summary>
    /// <returns>The in.</returns>
	/// <param name="now">Now.</param>
    /// <remarks>
    /// 最後にサンプリングしたフレームから経過したフレーム数から
    /// 入力を検出する。
    /// </remarks>
    public OtoInput[] In(int now) {
        // 重複フレームでのサンプリングはキャッシュしたものを返す

        int frame = Time.frameCount;
        if (frame != _lastFrame) {
            if (lineInput != null) {
                for (var i = 0; i < lineInput.Length; i++) {
                    Vector2 pos = lineInput[i].inputVector;
                    lineInput[i] = this._detectLineInput(i, now);
                    lineInput[i].inputVector = pos;

                    //離した時点でフリックを成立してないことにする
                    if (lineInput[i].Type == OtoInput.TYPE.RELEASE || lineInput[i].Type == OtoInput.TYPE.IDLE)
                    {
                        flickSuccessed[i] = false;
                    }
                }
            }
        }

        _lastFrame = frame;

        return lineInput;
    }

    /// <summary>
    /// サンプリングした時点の入力状態を得る
    /// </summary>
	/// <returns>OtoInput</returns>
    /// <param name="linenum">レーン番</param>
	/// <param name="timestamp">タイムスタンプ値</param>
    protected OtoInput _detectLineInput(int linenum, int timestamp) {
        bool isPress = false;

        bool isHold = this._lineTap[linenum];
        bool isHoldPrev = this._lineTapPrev[linenum];
        this._lineTapPrev[linenum] = isHold;

        if (isHold && !isHoldPrev) {
            isPress = true;
        }

        return this._detectMouseInput(isPress, isHold, isHoldPrev, this._lineFlick[linenum], timestamp);
    }

    protected OtoInput _detectMouseInput(bool isPress, bool isHold, bool isHoldPrev, OtoInput.FLICKTYPE flicktype, int timestamp) {
        OtoInput.TYPE ret = OtoInput.TYPE.IDLE;
        Vector2 notePos2 = Vector2.zero;

        if (isPress) {
            ret = OtoInput.TYPE.PRESS;
        }
        else if (isHold) {
            ret = OtoInput.TYPE.HOLDING;
        }
        else if (!isHold && isHoldPrev) {
            ret = OtoInput.TYPE.RELEASE;
        }

        if (ret != OtoInput.TYPE.IDLE) {
            notePos2 = Input.mousePosition;
        }

        return new OtoInput(ret, flicktype, timestamp, notePos2);
    }

    public OtoInput.FLICKTYPE checkFlick(Vector2 deltaPos, int lineNum, bool isHolding = false)
    {
        if (flickSuccessed[lineNum]) return OtoInput.FLICKTYPE.OFFSET;

        float FLICK_THRESHOLD_FAST = 0.02f;            // この距離を越えるとフリックアクションと判定
        float FLICK_THRESHOLD_SLOW = 0.02f;            // 長押し中のフリック判定距離

        float th = isHolding ? FLICK_THRESHOLD_SLOW : FLICK_THRESHOLD_FAST;   // フリック判定の距離閾値

        if (deltaPos.x > th)
            return OtoInput.FLICKTYPE.RIGHT;
        else if (deltaPos.x < -th)
            return OtoInput.FLICKTYPE.LEFT;
        else if (deltaPos.y > th)
            return OtoInput.FLICKTYPE.UP;
        else if (deltaPos.y < -th)
            return OtoInput.FLICKTYPE.DOWN;
        else return OtoInput.FLICKTYPE.OFFSET;
    }

    public void SetFlickSuccessed(int lineNum)
    {
        if (flickSuccessed.Length > lineNum)
        {
            flickSuccessed[lineNum] = true;
        }
    }

    //
    // デバッグで使うメソッドたち
    //

    public string TouchToString(Touch touch) {
        string ret;
        int id = touch.fingerId;
        Vector2 pos = touch.position;
        Vector2 deltapos = touch.deltaPosition;
        float  deltatime = touch.deltaTime;
        int tapcount = touch.tapCount;
        TouchPhase ph = touch.phase;

        ret = "[" + id + "]: phase = " + ph + ", tapCount = " + tapcount + ", deltaTime = " + (deltatime*1000) + "ms" +
            ", deltaPos = " + deltapos + ", pos = " + pos;
        return ret;
    }

    public void Log(string str) {
        System.Console.WriteLine (str);
    }
    
    public void DumpTouches(float now, int nowInSamples) {
        float time = Time.time;
        float deltatime = Time.deltaTime;
        int frame = Time.frameCount;
        if (Input.touchCount == 0){
            return;
        }
        
        Touch[] touches = Input.touches;
        
        Log ("frame[" + frame + "]: time = " + time + ", deltaTime = " + (deltatime*1000) + "ms" +
            ", touchCount = " + touches.Length +
            ", now = " + now + ", now [int] = " + nowInSamples);

        foreach (Touch touch in touches) {
            Log ("  touch" + this.TouchToString(touch));
        }
    }

    public void IOSPluginTest()
    {
#if UNITY_IPHONE
        DllTest.StartCheckTiltSensor();


        Debug.Log("return value start = " + DllTest.AddNumbers(10, 50));
        Debug.Log("return value end = " + DllTest.AddNumbers(2, 8));

        DllTest.StopCheckTiltSensor();
#endif
    }
}
