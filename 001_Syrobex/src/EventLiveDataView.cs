using UnityEngine;
using UnityEngine.UI;
using DorreTo.Utility;
using Syrobex;

/// <summary>
/// EventLiveDataView.
/// </summary>
public class EventLiveDataView : LiveDataView {
    [SerializeField] Text itemContrer;
    [SerializeField] Text needItemContrer;
}
