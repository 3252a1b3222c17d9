/*
 * One falling gimmick piece. SetObjectInfo stores its start position and whether x is random, then
 * loads its sprite. When the view appears, the piece is placed at that position. AddForce throws
 * it upward, and the controller polls IsVelocityLessThanThreshold to find out when it has come to
 * rest.
 */
using UnityEngine;
using UnityEngine.UI;

public class LivelyGimmickObject : PrefabBehaviour
{
    const float TRESHOLD_VELOCITY_Y = 0.1f;

    [SerializeField] Image objectRenderer = null;    // 自分自身
    [SerializeField] Rigidbody2D objRigidBody2D = null; // 自分自身RigidBody

    Vector2 createTargetPos;                             // 生成時にTargetとする場所
    bool useRandomPos;

    protected override void ViewActionWillApper()
    {
        var targetPos = this.createTargetPos;

        // ランダムの配置の場合はこっちで指定する
        if(this.useRandomPos) targetPos.x = Random.Range(-40f, 40f);

        // Uses createTargetPos, with x replaced by a value in [-40, 40] when randomized.
        this.rectTransform.localPosition = targetPos;
    }

    public void SetObjectInfo(string path, Vector2 targetPos, bool useRandom = true)
    {
        // An empty path returns before anything is stored, so the earlier position and random flag
        // stay in place and no sprite is loaded.
        if (path == string.Empty) return;
        this.createTargetPos = targetPos;
        this.useRandomPos = useRandom;
        AppUtility.Load<Sprite>(path, (Sprite sprite) => { objectRenderer.sprite = sprite; });
    }

    /// <summary> 力を加え@弾けたりする </summary>
    public void AddForce()
    {
        // 最低限右にも左にもいくようにする
        var force = new Vector2(UnityEngine.Random.Range(-16.0f, 16f), 10.0f);
        // An upward impulse of 10 with a sideways part anywhere from -16 to 16.
        this.objRigidBody2D.AddForce(force, ForceMode2D.Impulse);
    }

    /// <summary> 指定のスピード値以下になったかどうか(Default非常に遅い) </summary>
    public bool IsVelocityLessThanThreshold(bool isY = true)
    {
        var remeignSpeed = isY?  objRigidBody2D.velocity.y : objRigidBody2D.velocity.x;
        // The bounds are inclusive. Example: a speed of exactly 0.1 counts as stopped.
        return remeignSpeed >= -TRESHOLD_VELOCITY_Y && remeignSpeed <=TRESHOLD_VELOCITY_Y;
    }
}
