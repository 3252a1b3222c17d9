/*
 * Rotates its transform from one Euler angle to another over changeTime seconds. SetRotate either
 * snaps at once or computes a per-second step. Update applies that step until each axis passes its
 * target or the time runs out, and then EndRotate snaps to the end and runs the callback.
 */
using UnityEngine;
using System;

public class RotateItemAngle : MonoBehaviour {
    public bool rotateFlg;
    public float changeTime = 0.5f;
    public Vector3 nowAngle;
    public Vector3 endEulerAngle;
    Action CallBack;
    float nowTime;
    Vector3 changeVector;

	void Start () {
	
	}
	
    public void SetCalBack(Action callback) {
        CallBack = callback;
    }

	public void SetRotate(Vector3 startAngle,Vector3 endAngle) {
        if (changeTime <= 0.0f) {
            changeTime = 0.0f;
            endEulerAngle = endAngle;
            EndRotate();
        }else {
            StartRotate(startAngle,endAngle);
        }
    }

    void StartRotate(Vector3 startAngle, Vector3 endAngle) {
        nowTime = 0.0f;
        nowAngle = startAngle;
        endEulerAngle = endAngle;
        // Example: going from z -30 to z 30 over 0.5 s gives 120 degrees per second on z.
        changeVector = (endEulerAngle - nowAngle) / changeTime;
        rotateFlg = true;
    }

    /// <summary>
    /// The callback set by SetCalBack is kept and runs after every finished rotation, including
    /// instant ones.
    /// </summary>
    void EndRotate() {
        rotateFlg = false;
        transform.localEulerAngles = endEulerAngle;
        if (CallBack != null) {
            CallBack();
        }
    }

    public void ResetAngle(Vector3 i_angle) {
        transform.localEulerAngles = i_angle;
    }

	void Update() {
        if (rotateFlg) {
            RotateItem();
        }
    }

    void RotateItem() {
        nowTime += Time.deltaTime;
        nowAngle += changeVector * Time.deltaTime;
        bool isEndX = CheckSpeed(changeVector.x,nowAngle.x,endEulerAngle.x);
        bool isEndY = CheckSpeed(changeVector.y, nowAngle.y, endEulerAngle.y);
        bool isEndZ = CheckSpeed(changeVector.z, nowAngle.z, endEulerAngle.z);
        if (isEndX) {
            nowAngle.x = endEulerAngle.x;
        }
        if (isEndY) {
            nowAngle.y = endEulerAngle.y;
        }
        if (isEndZ) {
            nowAngle.z= endEulerAngle.z;
        }
        if ((isEndX && isEndY && isEndZ) || nowTime >= changeTime) {
            EndRotate();
        } else {
            this.transform.localEulerAngles = nowAngle;
        }
    }

    /// <summary>
    /// A zero speed uses the &lt;= test, so an axis with no change counts as finished at once.
    /// </summary>
    bool CheckSpeed(float speed,float now,float end) {
        if (speed > 0.0f) {
            return now >= end;
        }else {
            return now <= end;
        }
    }
}
