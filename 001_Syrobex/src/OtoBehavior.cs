/*
 * Serves as a base MonoBehaviour that, in Start, destroys objects listed in the Inspector when
 * MusicInterface reports low or lowest spec mode, and gives subclasses shared helpers. A subclass
 * that overrides Start must call the base Start for that deletion to run. The instantiate helpers
 * load or clone a prefab and parent it while keeping its prefab-local pose. The wait helpers delay
 * a SetActive or a callback through coroutines. activateType decides whether SetActivate and
 * GetActive act on the whole GameObject or only on the listed renderers, behaviours and animators.
 */
using UnityEngine;
using System.Collections;

public class OtoBehavior : MonoBehaviour {
    private Transform _mTran;
    /// <summary>
    /// The first read stores transform, and later reads reuse that stored reference.
    /// </summary>
    public Transform mTran {
        get {
            if (_mTran == null) {
                _mTran = transform;
            }
            return _mTran;
        }
    }
    public GameObject[] lowSpeckDeleteObjects;
    public GameObject[] lowestSpeckDeleteObjects;

    /// <summary>
    /// Start sets this to true after the deletion, so a repeated call to Start skips it. A subclass
    /// that sets it to true beforehand skips the deletion entirely.
    /// </summary>
    protected bool isDeletedLowSpedkItem;

    protected virtual void Awake() { }

    protected virtual void Start() {
        // 低スペックモードの時は指定したオブジェクトは削除
        if (isDeletedLowSpedkItem == false) {
            // The two modes are checked independently, so when both flags are true both lists are
            // destroyed. Null entries, including objects already destroyed, are skipped.
            if(MusicInterface.Instance.isLowSpeckMode && lowSpeckDeleteObjects != null) {
                foreach(GameObject checkObject in lowSpeckDeleteObjects) {
                    if (checkObject == null)
                        continue;
                    Destroy(checkObject);
                }
            }
            if(MusicInterface.Instance.isLowestSpeckMode && lowestSpeckDeleteObjects != null) {
                foreach (GameObject checkObject in lowestSpeckDeleteObjects) {
                    if (checkObject == null)
                        continue;
                    Destroy(checkObject);
                }
            }

            isDeletedLowSpedkItem = true;
        }
    }

    protected GameObject InstantiateObjects(string path, string name, Transform parent) {
        // path and name are joined with no separator, so path must end with one; for example
        // "Prefabs/" + "Cube" loads "Prefabs/Cube".
        GameObject prefab = (GameObject)Resources.Load(path + name);
        return InstantiateObjects(prefab, parent);
    }
    protected GameObject InstantiateObjects(GameObject prefab, Transform parent) {
        GameObject instance = (GameObject)Object.Instantiate(prefab);
        if (instance != null) {
            // SetParent keeps the world pose by default, which changes the local values. Capturing
            // the prefab's local position, scale and rotation first and reapplying them afterwards
            // places the clone at those values relative to parent, so a local position of (0,1,0)
            // ends up one unit above parent's origin in parent space.
            Vector3 instantionPosition = instance.transform.localPosition;
            Vector3 instantionScale = instance.transform.localScale;
            Vector3 instantionAngle = instance.transform.localEulerAngles;
            instance.transform.SetParent(parent);
            instance.transform.localScale = instantionScale;
            instance.transform.localPosition = instantionPosition;
            instance.transform.localEulerAngles = instantionAngle;
        }
        return instance;
    }

    /* ----- Wait Functions ----- */
    public void WaitWithSetActive(GameObject target, bool isActive, float waitTime) {
        // The coroutine runs on this component, so it stops if this object is deactivated or
        // destroyed before waitTime elapses.
        StartCoroutine(_WaitWithSetActive(target, isActive, waitTime));
    }
    protected IEnumerator _WaitWithSetActive(GameObject target, bool isActive, float waitTime) {
        // waitTime秒待つ
        if(waitTime == 0) {
            yield return null;
        } else {
            yield return new WaitForSeconds(waitTime);
        }
        target.SetActive(isActive);
    }

    /// <summary>
    /// Chooses what SetActivate and GetActive act on: the whole GameObject, or only the components
    /// listed in the three arrays below.
    /// </summary>
    public enum ACTIVATE_TYPE { ACTIVATE_SELF, ACTIVATE_TARGET_COMPONENT }
    public ACTIVATE_TYPE activateType;
    public Renderer[] activateRenderes;
    public MonoBehaviour[] activateBehaviours;
    public Animator[] activateAnimators;

    protected void WaitAction(float waitTime, object argument, System.Action<object> action) {
        // The coroutine is started on AppMgrs.scene instead of this component, so the delayed call
        // follows that object's lifetime. Once waitTime seconds have passed, argument is handed
        // unchanged to action.
        AppMgrs.scene.StartCoroutine(WaitActionEnumerator(waitTime, argument, action));
    }
    IEnumerator WaitActionEnumerator(float waitTime, object argument, System.Action<object> action) {
        yield return new WaitForSeconds(waitTime);
        action(argument);
    }

    public virtual void SetActivate(bool isActive) {
        switch (activateType) {
            case(ACTIVATE_TYPE.ACTIVATE_SELF):
                gameObject.SetActive(isActive);
                break;
            case(ACTIVATE_TYPE.ACTIVATE_TARGET_COMPONENT):
                // Only the enabled flags change here and the GameObject stays active; null entries
                // are skipped.
                foreach(Renderer activateRenderer in activateRenderes) {
                    if (activateRenderer == null)
                        continue;
                    activateRenderer.enabled = isActive;
                }
                foreach (MonoBehaviour activateBehaviour in activateBehaviours) {
                    if (activateBehaviour == null)
                        continue;
                    activateBehaviour.enabled = isActive;
                }
                foreach (Animator activateAnimator in activateAnimators) {
                    if (activateAnimator == null)
                        continue;
                    activateAnimator.enabled = isActive;
                }
                break;
        }
    }
    /// <summary>
    /// Reports the enabled state of the first non-null entry, searching renderers first, then
    /// behaviours, then animators, and comparing no other entries. For example, with no renderers
    /// and behaviours {null, b}, it returns b.enabled. With every array empty or holding only
    /// nulls, it returns false.
    /// </summary>
    protected bool GetActive() {
        switch (activateType) {
            case (ACTIVATE_TYPE.ACTIVATE_SELF):
                return gameObject.activeSelf;
            case (ACTIVATE_TYPE.ACTIVATE_TARGET_COMPONENT):
                foreach (Renderer activateRenderer in activateRenderes) {
                    if (activateRenderer == null)
                        continue;
                    return activateRenderer.enabled;
                }
                foreach (MonoBehaviour activateBehaviour in activateBehaviours) {
                    if (activateBehaviour == null)
                        continue;
                    return activateBehaviour.enabled;
                }
                foreach (Animator activateAnimator in activateAnimators) {
                    if (activateAnimator == null)
                        continue;
                    return activateAnimator.enabled;
                }
                break;
        }
        return false;
    }

    protected void SetActive(GameObject obj, bool isActive) {
        if (obj == null) { return; }
        obj.SetActive(isActive);
    }
    /// <summary>
    /// Toggles the component's entire GameObject, not just the component's enabled flag; a null
    /// argument is ignored.
    /// </summary>
    protected void SetActive(MonoBehaviour obj, bool isActive) {
        if (obj == null) { return; }
        obj.gameObject.SetActive(isActive);
    }
}
