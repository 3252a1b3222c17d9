using UnityEngine;
using Syrobex;

/// <summary>
/// MeltaniaLand page controller.
/// </summary>
public class MeltaniaLandPageController : PageController
{
    protected override void ViewActionWillApper()
    {
        // Only calls the base class.
        base.ViewActionWillApper();
    }
}
