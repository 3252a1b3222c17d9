/*
 * Holds an item view and two count labels for a modal whose opening step adds nothing to the base
 * modal's.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiveResultRequestItemModalController : ModalController {
    [SerializeField]
    ItemDataView itemView;
    [SerializeField]
    Text txtNowCount;
    [SerializeField]
    Text txtAfterCount;

    protected override void ViewActionWillApper() {
        base.ViewActionWillApper();
    }
}
