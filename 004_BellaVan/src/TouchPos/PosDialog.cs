/*
 * Base form for borderless popup dialogs. The constructor removes the Windows frame and reserves a
 * padding band, which OnPaint fills with a colored border, and CreateParams adds a drop-shadow
 * class style. On load the client size is shrunk to fit the working area, and the window is
 * centered on its owner, or on the screen under the cursor, and clamped on screen. Subclasses call
 * MakeDraggable on header or footer controls so that a left press there acts like a title-bar
 * press, and WndProc keeps the moving window inside the working area. MoveFocus lets subclasses
 * move focus between controls with the arrow keys, and Escape sets Cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BellaVan.TouchPos;

/// <summary>
/// پایه پنجره‌های پاپ‌آپ: بدون نوار عنوان ویندوز، با سایه و حاشیه رنگی؛
/// اندازه در محدوده صفحه و جای آن وسط پنجره مالک؛
/// قابل جابه‌جایی با گرفتن هر کنترلی که MakeDraggable شده.
/// </summary>
public class PosDialog : Form
{
   /// <summary>
   /// With WM_NCLBUTTONDOWN and HTCAPTION, Windows treats a press as one on the title bar and runs
   /// its own move loop. During that loop WM_MOVING hands WndProc the proposed rectangle, which it
   /// may rewrite.
   /// </summary>
   const int WM_MOVING = 0x0216, WM_NCLBUTTONDOWN = 0xA1, HTCAPTION = 2;
   /// <summary>
   /// ScreenMargin is the number of pixels kept free on each side when sizing. FrameWidth is both
   /// the padding and the pen width, so docked children stop short of the painted border.
   /// </summary>
   const int CS_DROPSHADOW = 0x20000, ScreenMargin = 20, FrameWidth = 3;

   /// <summary>
   /// Sequential layout matches the Win32 RECT, so Marshal can read and write the rectangle that
   /// WM_MOVING's lParam points to.
   /// </summary>
   [StructLayout(LayoutKind.Sequential)]
   struct RECT { public int Left, Top, Right, Bottom; }

   [DllImport("user32.dll")] static extern bool ReleaseCapture();
   [DllImport("user32.dll")] static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

   public PosDialog()
   {
      FormBorderStyle = FormBorderStyle.None;
      // Manual, so the Location computed in OnLoad is not replaced by automatic placement.
      StartPosition = FormStartPosition.Manual;
      ShowInTaskbar = false;
      Padding = new Padding(FrameWidth);
      // Without ResizeRedraw only newly exposed strips repaint after a resize, leaving stale
      // border lines.
      SetStyle(ControlStyles.ResizeRedraw, true);
   }

   protected override CreateParams CreateParams
   {
      get
      {
         var p = base.CreateParams;
         p.ClassStyle |= CS_DROPSHADOW;
         return p;
      }
   }

   /// <summary>چسبیدن به منطقهٔ قابل گرفتن پنجره (عنوان، نوار بالا، فوتر)</summary>
   protected void MakeDraggable(Control handle)
   {
      handle.Cursor = Cursors.SizeAll;
      // The message goes to the dialog's own Handle rather than to the pressed control's, so the
      // whole window moves. The capture is released first because the control took it on
      // MouseDown.
      handle.MouseDown += (s, e) =>
      {
         if (e.Button != MouseButtons.Left) return;
         try { ReleaseCapture(); } catch (TypeLoadException) { return; } // no user32 under Mono: the window is not dragged
         SendMessage(Handle, WM_NCLBUTTONDOWN, (IntPtr)HTCAPTION, IntPtr.Zero);
      };
   }

   protected override void OnLoad(EventArgs e)
   {
      base.OnLoad(e);
      var area = (Owner != null ? Screen.FromControl(Owner) : Screen.FromPoint(Cursor.Position)).WorkingArea;
      // Only shrinks the size, never grows it. Example: a 728-pixel-high working area caps a
      // 900-pixel client height at 728 - 40 = 688.
      ClientSize = new(Math.Min(ClientSize.Width, area.Width - ScreenMargin * 2), Math.Min(ClientSize.Height, area.Height - ScreenMargin * 2));
      // A minimized owner's bounds do not describe a visible window, so the working area is used
      // as the centering reference instead.
      var ref_ = Owner != null && Owner.WindowState != FormWindowState.Minimized ? Owner.Bounds : area;
      int left = ref_.Left + (ref_.Width - Width) / 2;
      int top = ref_.Top + (ref_.Height - Height) / 2;
      // Min keeps the right and bottom edges on screen, and Max is applied last, so a dialog
      // larger than the area keeps its left and top edges visible. Example: a computed left of -50
      // becomes area.Left.
      Location = new(Math.Max(area.Left, Math.Min(left, area.Right - Width)), Math.Max(area.Top, Math.Min(top, area.Bottom - Height)));
   }

   protected override void WndProc(ref Message m)
   {
      // هنگام جابه‌جایی، پنجره درون محدوده کاری صفحه می‌ماند
      if (m.Msg == WM_MOVING)
      {
         // The window keeps its size and only its position is clamped. The screen is the one the
         // dragged rectangle overlaps most. Returning 1 without calling base tells Windows to use
         // the rewritten rectangle.
         var r = (RECT)Marshal.PtrToStructure(m.LParam, typeof(RECT));
         int width = r.Right - r.Left, height = r.Bottom - r.Top;
         var area = Screen.FromRectangle(Rectangle.FromLTRB(r.Left, r.Top, r.Right, r.Bottom)).WorkingArea;
         r.Left = Math.Max(area.Left, Math.Min(r.Left, area.Right - width));
         r.Top = Math.Max(area.Top, Math.Min(r.Top, area.Bottom - height));
         r.Right = r.Left + width;
         r.Bottom = r.Top + height;
         Marshal.StructureToPtr(r, m.LParam, false);
         m.Result = (IntPtr)1;
         return;
      }
      base.WndProc(ref m);
   }

   /// <summary>
   /// جابه‌جایی فوکوس با کلیدهای جهت‌نما به نزدیک‌ترین کنترل قابل انتخاب در همان جهت
   /// </summary>
   protected bool MoveFocus(Keys arrow)
   {
      // کنترل فعالِ واقعی درون قاب‌های تو در تو
      var current = ActiveControl;
      // A nested ContainerControl reports itself as active, so this walks down to the control that
      // actually has focus.
      while (current is ContainerControl container && container.ActiveControl != null)
         current = container.ActiveControl;
      var candidates = new List<Control>();
      CollectFocusable(this, current, candidates);
      if (candidates.Count == 0) return false;
      // With no focused control, or one that has no parent to measure from, focus goes to the
      // first candidate in control-tree order.
      if (current == null || current.Parent == null) return candidates[0].Focus();
      var source = current.Parent.RectangleToScreen(current.Bounds);
      Control best = null;
      double bestScore = double.MaxValue;
      foreach (var control in candidates)
      {
         var bounds = control.Parent.RectangleToScreen(control.Bounds);
         double along, across, delta;
         switch (arrow)
         {
            // along must be positive, meaning the candidate's center lies beyond the source's
            // leading edge. across is the center-to-center distance in the arrow's direction, and
            // delta is the gap between the two controls' extents on the other axis. Example,
            // pressing Right from x 100–200, y 0–40: a candidate centered at x 260 with the same
            // rows scores 110 + 0 = 110, while one centered at x 230 but at y 100–140 scores 80 +
            // 3 × 60 = 260, so the first wins.
            case Keys.Left: along = source.Left - Center(bounds).X; across = Center(source).X - Center(bounds).X; delta = Gap(source.Top, source.Bottom, bounds.Top, bounds.Bottom); break;
            case Keys.Right: along = Center(bounds).X - source.Right; across = Center(bounds).X - Center(source).X; delta = Gap(source.Top, source.Bottom, bounds.Top, bounds.Bottom); break;
            case Keys.Up: along = source.Top - Center(bounds).Y; across = Center(source).Y - Center(bounds).Y; delta = Gap(source.Left, source.Right, bounds.Left, bounds.Right); break;
            case Keys.Down: along = Center(bounds).Y - source.Bottom; across = Center(bounds).Y - Center(source).Y; delta = Gap(source.Left, source.Right, bounds.Left, bounds.Right); break;
            // Any non-arrow key returns false, even when candidates exist.
            default: return false;
         }
         if (along <= 0) continue;
         double score = across + delta * 3;
         if (score < bestScore) { bestScore = score; best = control; }
      }
      // best.Focus() can still return false if the control refuses focus.
      return best != null && best.Focus();
   }

   /// <summary>
   /// Walks depth first, in Controls order. A hidden or disabled control's whole subtree is
   /// skipped. The excluded control is left out itself, but its children are still visited.
   /// </summary>
   static void CollectFocusable(Control parent, Control except, List<Control> into)
   {
      foreach (Control child in parent.Controls)
      {
         if (!child.Visible || !child.Enabled) continue;
         if (!ReferenceEquals(child, except) && child.TabStop && child.CanSelect) into.Add(child);
         CollectFocusable(child, except, into);
      }
   }

   static PointF Center(Rectangle r) => new(r.Left + r.Width / 2f, r.Top + r.Height / 2f);

   /// <summary>
   /// Distance between the intervals [a1,a2] and [b1,b2], or 0 when they overlap. Example: 0–40
   /// against 100–140 gives max(100 - 40, 0 - 140) = 60.
   /// </summary>
   static double Gap(int a1, int a2, int b1, int b2) => Math.Max(0, Math.Max(b1 - a2, a1 - b2));

   protected override void OnKeyDown(KeyEventArgs e)
   {
      base.OnKeyDown(e);
      // For a modal dialog, assigning DialogResult also closes it.
      if (e.KeyCode == Keys.Escape) DialogResult = DialogResult.Cancel;
   }

   /// <summary>حاشیه رنگی دور پنجره</summary>
   protected override void OnPaint(PaintEventArgs e)
   {
      base.OnPaint(e);
      using var pen = new Pen(PosTheme.Header, FrameWidth);
      // A pen draws centered on its line, so offsetting by half the width and shrinking by the
      // full width puts the whole stroke inside the padding band.
      e.Graphics.DrawRectangle(pen, FrameWidth / 2f, FrameWidth / 2f, ClientSize.Width - FrameWidth, ClientSize.Height - FrameWidth);
   }
}
