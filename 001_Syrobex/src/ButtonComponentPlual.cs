/*
 * Declares ButtonComponentPlual, a subclass of ButtonComponent with no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Syrobex;

public class ButtonComponentPlual : ButtonComponent
{

}
