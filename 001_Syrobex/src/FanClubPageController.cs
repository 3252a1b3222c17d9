/*
 * An empty PageController subclass, so all of its behaviour is inherited.
 */
using Syrobex;
using UnityEngine;
using UnityEngine.UI;

public class FanClubPageController : PageController {

}
