/*
 * Declares an internal class in the Syrobex namespace that holds no state and whose constructor
 * has no body.
 */
namespace Syrobex
{

    internal class PanelControler {

        public PanelControler() {

        }


    }


}
