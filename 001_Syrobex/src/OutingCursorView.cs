/*
 * Animates an image by cycling through sprits, moving to the next sprite once more than waitTime
 * seconds have built up.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutingCursorView : PrefabBehaviour
{
    [SerializeField]
    private Image image;

    [SerializeField]
    private Sprite[] sprits;

    private int index;

    private float deltaTime;

    [SerializeField]
    [DisplayName("切り替えるまでの時間(秒)")]
    private float waitTime = 0.05f;
    
    private void Awake()
    {
        if (this.sprits != null && 0 < sprits.Length)
        {
            this.index = 0;
            this.image.sprite = this.sprits[index];
        }
    }

    private void Update()
    {
        this.deltaTime += Time.deltaTime;
        if (waitTime < this.deltaTime)
        {
            // The sprite at index is shown before index advances, so the first switch shows sprite
            // 0 again after Awake; after the last sprite the index wraps to 0.
            this.image.sprite = this.sprits[this.index];
            ++this.index;
            if (index >= this.sprits.Length)
            {
                this.index = 0;
            }

            // Any time beyond waitTime is dropped, so real intervals are never shorter than
            // waitTime.
            this.deltaTime = 0f;
        }
    }
}
