/*
 * A tap effect that removes its own GameObject once the "tap" timer passes 0.7 while no drag is in
 * progress.
 */
using UnityEngine;

public class TapViewController : PanelController
{
    public Animator anim;
    public Transform tapWave;
    public ParticleSystem particle;

    private bool draggingFlg = false;
    private TimeMeasurement timeMeasurement = new TimeMeasurement();

    protected override void Update()
    {
        if (!draggingFlg && 0.7f < timeMeasurement.CheckTime("tap"))
        {
            timeMeasurement.Reset("tap", true);
            Destroy(this.gameObject);
        }
    }

    public void DragStart()
    {
        draggingFlg = true;
        timeMeasurement.Reset("tap", true);
    }

    public void DragEnd()
    {
        // Stopping the loop lets the particles run out, and the timer reset starts the 0.7
        // countdown from drag end.
        var main = particle.main;
        main.loop = false;
        draggingFlg = false;
        timeMeasurement.Reset("tap", true);
    }
}
