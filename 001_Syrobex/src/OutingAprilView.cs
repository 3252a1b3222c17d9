/*
 * Slides a limited-time decoration leftward by its own width, over time seconds and in a loop,
 * while an outing is in progress. Create starts the loop at the phase matching the outing's
 * elapsed time, and Update advances it each frame until the outing is complete or finished.
 */
using UnityEngine;

/// <summary>
/// アパートお出かけ画面4月用
/// </summary>
public class OutingAprilView : PrefabBehaviour
{
    [SerializeField]
    [DisplayName("期間限定配置物移動時間")]
    float time;

    private UserOutingData userOutingData;
    private Vector3 startPosition = new Vector3(0f, 0f, 0f);
    private Vector3 endPosition = new Vector3(0f, 0f, 0f);
    private float deltaTime;

    private void Update()
    {
        if (userOutingData != null)
            UpdateView();
    }

    public void Create(UserOutingData outingData)
    {
        userOutingData = outingData;

        if (userOutingData != null)
        {
            if (!userOutingData.isFinished)
            {
                transform.localPosition = startPosition;
                // The end point is one rect width to the left of the start.
                endPosition = new Vector3(- GetComponent<RectTransform>().rect.width, 0f, 0f);

                // Example: with time 10 and 125 seconds elapsed, deltaTime is 5, so the object
                // starts halfway along.
                deltaTime = (float)userOutingData.elapsedTime.TotalSeconds % time;

                UpdateView();
            }
        }
    }

    private void UpdateView()
    {
        if (!userOutingData.IsComplete && !userOutingData.isFinished)
        {
            // Lerp clamps at the end point, so once deltaTime reaches time the object stays at the
            // end for a frame, then jumps back to the start and restarts.
            if (transform.localPosition.x <= endPosition.x)
            {
                transform.localPosition = startPosition;                
                deltaTime = 0f;
            }
            else
            {
                transform.localPosition = Vector3.Lerp(startPosition, endPosition, deltaTime / time);
                deltaTime += Time.deltaTime;
            }   
        }
    }
}
