/*
 * Extends LiveDataView with two serialized Text references and no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

/// <summary>
/// EventLiveDataView.
/// </summary>
public class EventLiveDataView : LiveDataView {
    [SerializeField] Text itemContrer;
    [SerializeField] Text needItemContrer;
}
