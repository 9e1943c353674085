/*
 * Describes one side-menu entry whose title and availability are computed on demand and whose
 * opener receives a form.
 */
using System;
using System.Windows.Forms;

namespace BellaVan
{
    internal sealed class SideMenuItem
    {
        public string Key;

        public Func<string> Title;
        public string Description;
        public string Icon;
        public Func<bool> Available;
        public Action<Form> Open;
    }
}
