// Part of a working replacement for Telerik's WinForms controls, built on System.Windows.Forms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    /// <summary>Names a visual value of an element, so it can be reset to its default.</summary>
    public sealed class RadProperty
    {
        /// <summary>
        /// Imitates Telerik's element and property model with a table of locally set values per
        /// element. It gives RadControl a lazily built element tree whose hit test the subclasses
        /// supply.
        /// </summary>
        public string Name { get; private set; }
        public RadProperty(string name) { Name = name; }
        public override string ToString() { return Name; }
    }

    [Flags]
    public enum ValueResetFlags { None = 0, Local = 1, Style = 2, Animation = 4, Binding = 8, All = 15 }
    public enum ValueSource { Unknown, DefaultValue, Inherited, Style, Local, Animation }
    public enum GradientStyles { Solid, Linear, Radial, Glass, OfficeGlass, OfficeGlassRect, Vista, Gel }
    public enum ElementVisibility { Visible, Hidden, Collapsed }
    public enum BorderBoxStyle { SingleBorder, FourBorders, OuterInnerBorders }
    public enum RadGridViewBeginEditMode { BeginEditOnKeystroke, BeginEditOnKeystrokeOrF2, BeginEditOnF2, BeginEditOnEnter, BeginEditProgrammatically }

    /// <summary>A drawable part of a control. Values set locally are kept in a table so they can be reset.</summary>
    public class RadElement
    {
        protected readonly Dictionary<RadProperty, object> values = new Dictionary<RadProperty, object>();
        public static readonly RadProperty VisibilityProperty = new RadProperty("Visibility");
        public static readonly RadProperty EnabledProperty = new RadProperty("Enabled");

        protected T Get<T>(RadProperty p, T def) { object v; return values.TryGetValue(p, out v) ? (T)v : def; }
        protected void Set(RadProperty p, object v) { values[p] = v; OnPropertyChanged(p); }
        protected virtual void OnPropertyChanged(RadProperty p) { }

        public ElementVisibility Visibility { get { return Get(VisibilityProperty, ElementVisibility.Visible); } set { Set(VisibilityProperty, value); } }
        public bool Enabled { get { return Get(EnabledProperty, true); } set { Set(EnabledProperty, value); } }
        public object Tag { get; set; }
        public string Name { get; set; }
        public RadElement Parent { get; set; }
        public Control ElementTreeControl { get; set; }
        public bool IsSet(RadProperty p) { return values.ContainsKey(p); }

        /// <summary>
        /// Reports only Local or DefaultValue, because styles, inheritance and animation are not
        /// modelled in this stub, unlike Telerik.
        /// </summary>
        public ValueSource GetValueSource(RadProperty p) { return values.ContainsKey(p) ? ValueSource.Local : ValueSource.DefaultValue; }
        public object GetValue(RadProperty p) { object v; values.TryGetValue(p, out v); return v; }
        public void SetValue(RadProperty p, object v) { Set(p, v); }
        public void ResetValue(RadProperty p) { ResetValue(p, ValueResetFlags.All); }
        /// <summary>
        /// The flags are ignored and only the local value is removed, whereas in Telerik they
        /// choose which value layers are reset.
        /// </summary>
        public void ResetValue(RadProperty p, ValueResetFlags flags) { if (values.Remove(p)) OnPropertyChanged(p); }
        public virtual void Invalidate() { if (ElementTreeControl != null) ElementTreeControl.Invalidate(); }

        public RadElementTree ElementTree { get { var rc = ElementTreeControl as RadControl; return rc != null ? rc.ElementTree : ElementTreeControl == null ? null : new RadElementTree(ElementTreeControl, null); } }
        public Rectangle ControlBounds { get; set; }
        public virtual Rectangle ControlBoundingRectangle { get { return ControlBounds; } }
        public string AccessibleName { get; set; }
        public string AccessibleDescription { get; set; }
        public bool IsMouseOver { get; internal set; }
        public bool AutoSize { get; set; } = true;
        public event EventHandler MouseEnter, MouseLeave;
        protected internal void RaiseMouseEnter() { IsMouseOver = true; var h = MouseEnter; if (h != null) h(this, EventArgs.Empty); }
        protected internal void RaiseMouseLeave() { IsMouseOver = false; var h = MouseLeave; if (h != null) h(this, EventArgs.Empty); }
        /// <summary>The nearest parent element of type T, or null.</summary>
        public T FindAncestor<T>() where T : RadElement { for (var p = Parent; p != null; p = p.Parent) { var t = p as T; if (t != null) return t; } return null; }
    }

    /// <summary>A shape for element borders; the look follows Windows Forms, so only its presence is kept.</summary>
    public class ElementShape { }

    /// <summary>An element with colours and a font.</summary>
    public class VisualElement : RadElement
    {
        public static readonly RadProperty ForeColorProperty = new RadProperty("ForeColor");
        public static readonly RadProperty BackColorProperty = new RadProperty("BackColor");
        public static readonly RadProperty FontProperty = new RadProperty("Font");
        public static readonly RadProperty SmoothingModeProperty = new RadProperty("SmoothingMode");

        public Color ForeColor { get { return Get(ForeColorProperty, Color.Empty); } set { Set(ForeColorProperty, value); } }
        public Color BackColor { get { return Get(BackColorProperty, Color.Empty); } set { Set(BackColorProperty, value); } }
        public Font Font { get { return Get<Font>(FontProperty, null); } set { Set(FontProperty, value); } }
    }

    /// <summary>Finds the element of a control under a point.</summary>
    public class RadElementTree
    {
        readonly Func<Point, RadElement> hitTest;
        public Control Control { get; private set; }
        public RadElement RootElement { get; private set; }
        public RadElementTree(Control control, Func<Point, RadElement> hitTest)
        {
            Control = control; this.hitTest = hitTest;
            RootElement = new RadElement { ElementTreeControl = control, ControlBounds = control == null ? Rectangle.Empty : control.Bounds };
        }
        public RadElement GetElementAtPoint(Point p) { return hitTest != null ? hitTest(p) : null; }
    }

    public class ToolTipTextNeededEventArgs : EventArgs
    {
        public ToolTipTextNeededEventArgs(string text) { ToolTipText = text; }
        public string ToolTipText { get; set; }
        public ToolTip ToolTip { get; set; }
    }
    public delegate void ToolTipTextNeededEventHandler(object sender, ToolTipTextNeededEventArgs e);

    /// <summary>Base of the controls: a Windows Forms control with a theme name and an element tree.</summary>
    [ToolboxItem(false)]
    public class RadControl : ScrollableControl, ISupportInitialize
    {
        RadElementTree tree;
        int initCount;
        public RadControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }
        /// <summary>Kept for the callers; the look follows Windows Forms.</summary>
        public virtual string ThemeName { get; set; }
        public RadElementTree ElementTree { get { return tree ?? (tree = new RadElementTree(this, HitTest)); } }
        public RadElement RootElement { get { return ElementTree.RootElement; } }
        public bool EnableAnalytics { get; set; }
        public bool IsInitializing { get { return initCount > 0; } }
        /// <summary>The element at an index below the root; index 0 is the control's main element.</summary>
        public virtual RadElement GetChildAt(int index) { return index == 0 ? RootElement : null; }
        protected virtual RadElement HitTest(Point p) { return null; }
        public event EventHandler Initialized;
        public virtual void BeginInit() { initCount++; }
        public virtual void EndInit() { if (initCount > 0 && --initCount == 0) OnInitialized(EventArgs.Empty); }
        protected virtual void OnInitialized(EventArgs e) { var h = Initialized; if (h != null) h(this, e); }
        public event ToolTipTextNeededEventHandler ToolTipTextNeeded;
        protected void RaiseToolTipTextNeeded(ToolTipTextNeededEventArgs e) { var h = ToolTipTextNeeded; if (h != null) h(this, e); }
        public void LoadElementTree() { }
    }

    /// <summary>Theme registry: remembers theme names and sets them on a control tree.</summary>
    public static class ThemeResolutionService
    {
        /// <summary>
        /// Only stored. Setting it does not restyle existing controls, unlike Telerik, which
        /// applies the application theme to its controls.
        /// </summary>
        public static string ApplicationThemeName { get; set; }
        public static void ApplyThemeToControlTree(Control root, string themeName)
        {
            if (root == null) return;
            var rc = root as RadControl;
            if (rc != null) rc.ThemeName = themeName;
            foreach (Control c in root.Controls) ApplyThemeToControlTree(c, themeName);
        }
    }
}
