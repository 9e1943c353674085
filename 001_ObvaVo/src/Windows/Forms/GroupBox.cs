/*
 * Adds no members, so it behaves exactly as the base group box.
 */
using System.Windows.Forms;

namespace ObvaVo.Windows.Forms
{
    public class GroupBox : System.Windows.Forms.GroupBox
    {
    }
}
