/*
 * Fires a laser on random beats: while idle, PerformBeat counts beats until a random target is
 * reached. ShootLaser then turns the line on and sweeps RotateItemAngle across a random angle.
 * While shooting, beats count up to shootLength, and then StopLaser turns the line off and picks
 * the next target.
 */
using UnityEngine;

public class OtoLaserBeam : OtoBehavior {
    public Animator laserAnimator;

    public RotateItemAngle rotateLaser;
    public string paramLineActive = "LineActive";
    private int shootLength = 1;
    public Vector3[] rotateAngles;
    private bool nowShootingLaser = false;

    private int nextBeatTiming;
    private int nowBeatCount = 0;
    private int nowShootCount;
    private int min=1;
    private int max=4;

    public void PerformBeat(float beatInterval) {
        if (!nowShootingLaser) {
            nowBeatCount++;
            if (nowBeatCount >= nextBeatTiming) {
                ShootLaser(beatInterval);
            }
        } else {
            nowShootCount++;
            if (nowShootCount >= shootLength) {
                StopLaser();
            }
        }
    }

    public void EndBeat() {
        StopLaser();
    }

    void ShootLaser(float beatInterval) {
        nowShootingLaser = true;
        laserAnimator.SetBool(paramLineActive, nowShootingLaser);
        nowShootCount = 0;

        // Gives 0 to 2 beats. changeTime must be set before SetRotate, which reads it and snaps at
        // once when it is zero.
        shootLength = Random.Range(0, 3);
        Vector3 nextAngle = rotateAngles[Random.Range(0, rotateAngles.Length)];
        if (nextAngle == Vector3.zero) {
            rotateLaser.changeTime = 0.0f;
        } else {
            rotateLaser.changeTime = shootLength * beatInterval;
        }
        rotateLaser.SetRotate(-nextAngle, nextAngle);
    }

    void StopLaser() {
        nowShootingLaser = false;
        laserAnimator.SetBool(paramLineActive, nowShootingLaser);
        nowBeatCount = 0;
        // Int Random.Range excludes the upper bound, so this yields 1 to 4 idle beats.
        nextBeatTiming = Random.Range(min, max + 1);
    }

    protected override void Start() {
        base.Start();
        StopLaser();
    }
}
