/*
 * Runs a light wave: PlayWave shows a chip container and resets the counters. Update then moves
 * the container up by onceMoveLength each time intervalTime passes, and hides it and stops once it
 * reaches maxPoint.
 */
using UnityEngine;

public class OtoLineLight : OtoBehavior
    {
    public GameObject lightChipPrefab;
    Transform LightChipsParent;
    public bool isActive;
    int nowCount;
	public float intervalTime = 0.05f;
    public float onceMoveLength = 75.0f;
	public float maxPoint = 3500.0f;
    float nowTime;

    protected override void Awake() {
        base.Awake();
        if (LightChipsParent == null) {
            if (lightChipPrefab != null) {
                LightChipsParent = InstantiateObjects(lightChipPrefab, transform).transform;
                LightChipsParent.localEulerAngles = Vector3.zero;
            } else {
                // Without a prefab, the first child is used as the container.
                LightChipsParent = transform.GetChild(0);
            }
        }
    }

    public void SetUnActive() {
        LightChipsParent.gameObject.SetActive(false);
    }

    public void PlayWave()
    {
        if (gameObject.activeInHierarchy)
        {
            isActive = true;
            if (LightChipsParent != null)
            {
                LightChipsParent.gameObject.SetActive(true);
            }
            nowCount = 0;
            nowTime = 0.0f;
        }
    }

    void Update() {
        if (isActive) {
			nowTime += Time.deltaTime;
			// nowTime is reset to zero, so any leftover time is dropped. With the defaults the
			// container stops at step 47, where y = 3525, after 48 moves of just over 0.05 s each.
			if (nowTime > intervalTime) {
                Vector3 pos = Vector3.zero; 
                pos.y = nowCount * onceMoveLength;
                LightChipsParent.localPosition = pos;
                if(pos.y>= maxPoint) {
                    LightChipsParent.gameObject.SetActive(false);
                    isActive = false;
                }
                nowCount++;
                nowTime = 0.0f;
            }
        }
    }
}
