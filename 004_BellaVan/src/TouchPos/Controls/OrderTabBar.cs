/*
 * Declares the data of one order tab (title, subtitle, colour, selection flag and a free Tag
 * object) and the event arguments that carry a tab.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan.TouchPos.Controls
{
    public class OrderTab
    {
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public Color Color { get; set; }
        public bool Selected { get; set; }
        public object Tag { get; set; }
    }

    public class OrderTabEventArgs : EventArgs
    {
        public OrderTabEventArgs(OrderTab tab) { Tab = tab; }
        public OrderTab Tab { get; private set; }
    }
}
