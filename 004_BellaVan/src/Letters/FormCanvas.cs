/*
 * Provides an editable page canvas for a letter form template: boxes (FormItem) are placed, moved,
 * resized and typed into over an image of the page, with all positions kept in millimetres and
 * converted to pixels through the current zoom. The outer panel scrolls and centres an inner
 * Surface control, which receives all mouse, key, paint and drag-drop events. Mouse and arrow-key
 * edits round to half millimetres, snap to other boxes and the page centre, clamp to the page and
 * then raise Changed. The inline TextBox exists only while a free-text box is being edited, and
 * most user actions close it first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan.Letters
{
  /// <summary>
  /// Scrolling host for the page; the page itself is the child Surface, sized to the paper at the
  /// current zoom.
  /// </summary>
  internal sealed class FormCanvas : Panel
  {
    // A control that passes navigation keys (used by keyboard resize/move) to its
    // KeyDown instead of consuming them for focus movement.
    private sealed class Surface : Control
    {
      /// <summary>
      /// User painting with double buffering redraws the whole page without flicker, and Selectable
      /// plus TabStop let the surface take focus so it receives KeyDown.
      /// </summary>
      public Surface()
      {
        SetStyle(ControlStyles.UserPaint | ControlStyles.Selectable | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        TabStop = true;
      }
      protected override bool IsInputKey(Keys keyData)
      {
        Keys key = keyData & Keys.KeyCode;
        // Claiming the four arrows as input keys keeps WinForms from using them to move focus, so
        // OnKey can nudge or resize the selected box.
        if (key == Keys.Left || key == Keys.Right || key == Keys.Up || key == Keys.Down) return true;
        return base.IsInputKey(keyData);
      }
    }

    // ── State ───────────────────────────────────────────────────
    private readonly Surface surface;
    /// <summary>
    /// Paper size in millimetres; it drives the surface size, clamping and the page-centre snap
    /// targets.
    /// </summary>
    private LetterPaper paper = LetterPaper.Plain();
    /// <summary>
    /// Draw order is list order, so later items paint on top and hit tests use LastOrDefault to
    /// pick the topmost box.
    /// </summary>
    private List<FormItem> items = new List<FormItem>();
    private FormItem selected;
    private float zoom = 1f;
    /// <summary>
    /// When true, Fit recomputes zoom from the panel width; a positive Zoom assignment turns it
    /// off.
    /// </summary>
    private bool fitWidth = true;
    /// <summary>
    /// Millimetres to pixels at 96 dpi (96 / 25.4), so an A4 width of 210 mm is about 794 px at
    /// zoom 1.
    /// </summary>
    private const float PxPerMm = 3.7795277f;// 96 dpi

    public event EventHandler SelectionChanged;
    public event EventHandler Changed;

    public FormCanvas()
    {
      Dock = DockStyle.Fill;
      AutoScroll = true;
      BackColor = Color.FromArgb(226, 232, 240);
      surface = new Surface { BackColor = Color.White, AllowDrop = true, Location = new Point(16, 16) };
      surface.Paint += PaintSurface;
      surface.MouseDown += OnDown;
      surface.MouseMove += OnMove;
      surface.MouseUp += (s, e) => EndDrag();
      // Losing capture mid-drag (for example, focus taken by another window) ends the drag, so a
      // missed MouseUp cannot leave it running.
      surface.MouseCaptureChanged += (s, e) => { if (drag != Drag.None && !surface.Capture) EndDrag(); };
      surface.KeyDown += OnKey;
      // Guides shown after a keyboard nudge stay until the key is released.
      surface.KeyUp += (s, e) => ClearGuides();
      surface.MouseDoubleClick += (s, e) =>
      {
        // Topmost box under the pointer; a double click opens the inline editor, which only
        // free-text boxes accept.
        FormItem hit = items.LastOrDefault(i => Rect(i).Contains(e.Location));
        if (hit != null && e.Button == MouseButtons.Left) { SelectItem(hit); BeginEdit(hit); }
      };
      // Only drags carrying this data format are accepted, and only as Copy; OnDrop reads the same
      // format.
      surface.DragEnter += (s, e) => { e.Effect = e.Data.GetDataPresent("IHesab.LetterField") ? DragDropEffects.Copy : DragDropEffects.None; };
      surface.DragOver += (s, e) => { e.Effect = e.Data.GetDataPresent("IHesab.LetterField") ? DragDropEffects.Copy : DragDropEffects.None; };
      surface.DragDrop += OnDrop;
      Controls.Add(surface);
      // An open editor would sit at stale pixel bounds after a re-zoom, so it is closed before
      // Fit.
      Resize += (s, e) => { EndEdit(); Fit(); }; // fit-width recalculates
    }

    public List<FormItem> Items
    {
      get { return items; }
      // The list is kept by reference, not copied, so callers and the canvas share it; null
      // becomes an empty list and the selection is cleared.
      set { items = value ?? new List<FormItem>(); SelectItem(null); surface.Invalidate(); }
    }

    public FormItem Selected { get { return selected; } }

    public LetterPaper Paper
    {
      get { return paper; }
      // A new paper invalidates the cached page image and the surface size.
      set { paper = value ?? LetterPaper.Plain(); DropUnderlay(); Fit(); }
    }

    public float Zoom
    {
      get { return zoom; }
      // Zero or a negative value switches back to fit-width; a positive value fixes the zoom, and
      // Fit applies it either way.
      set { fitWidth = value <= 0; if (!fitWidth) zoom = value; Fit(); }
    }

    // The page under the boxes: by default the saved background, optionally the scanned
    // form itself. The image is asked for once at design width (the caller caches it).
    private Func<int, Image> underlayProvider;
    private Image underlay;
    /// <summary>
    /// Surface width the cached underlay was produced for; 0 means nothing is cached.
    /// </summary>
    private int underlayWidth;

    public Func<int, Image> UnderlayProvider
    {
      get { return underlayProvider; }
      // The cached image came from the old provider, so it is dropped.
      set { underlayProvider = value; DropUnderlay(); surface.Invalidate(); }
    }

    public void RefreshUnderlay() { DropUnderlay(); surface.Invalidate(); }

    private void DropUnderlay()
    {
      // The canvas disposes images it got from the provider; the paper background returned by
      // LetterPrint is never disposed here.
      if (underlay != null) underlay.Dispose();
      underlay = null;
      underlayWidth = 0;
    }

    private Image PageImage()
    {
      // With no provider, the paper's own background is used directly and nothing is cached.
      if (underlayProvider == null) return LetterPrint.BackgroundOf(paper);
      // The image is asked for once at design width and kept — unless the canvas
      // got a different width; then re-ask once (not on every paint).
      if (underlay == null || underlayWidth != surface.Width)
      {
        // The provider is asked again only when the cache is empty or the surface width changed,
        // for example after a zoom change.
        DropUnderlay();
        try { underlay = underlayProvider(surface.Width); underlayWidth = surface.Width; }
        catch (Exception ex) { clsErrorLog.Write(ex, "کشیدن صفحه زیر کادرهای قالب نامه"); }
      }
      // A failed or null provider result falls back to the paper background, which may itself be
      // null; PaintSurface then draws the hint text.
      return underlay ?? LetterPrint.BackgroundOf(paper);
    }

    // Focusing a child control never scrolls the canvas.
    protected override Point ScrollToControl(Control activeControl)
    {
      // Returning the current scroll origin keeps focusing the surface or the edit box from
      // jumping the scroll position.
      return DisplayRectangle.Location;
    }

    protected override void Dispose(bool disposing)
    {
      // Only the cached underlay is owned here; the child controls are released by the base Panel.
      if (disposing) DropUnderlay();
      base.Dispose(disposing);
    }

    // ── Layout ──────────────────────────────────────────────────
    private void Fit()
    {
      // Page size in surface pixels at zoom 1.
      float pageW = (float)paper.PageWidth * PxPerMm, pageH = (float)paper.PageHeight * PxPerMm;
      if (fitWidth && ClientSize.Width > 100)
        zoom = Math.Max(0.3f, (ClientSize.Width - 32 - SystemInformation.VerticalScrollBarWidth) / pageW);
      surface.Size = new Size((int)(pageW * zoom), (int)(pageH * zoom));
      // Centres the page when it is narrower than the panel, else keeps a 16 px margin; adding
      // AutoScrollPosition.X (zero or negative) keeps it in place while scrolled.
      surface.Left = Math.Max(16, (ClientSize.Width - surface.Width) / 2) + AutoScrollPosition.X;
      surface.Invalidate();
    }

    /// <summary>
    /// Pixels per millimetre on screen; Rect and ToMm use it in opposite directions.
    /// </summary>
    private float PxScale { get { return PxPerMm * zoom; } }
    private RectangleF Rect(FormItem i) { return new RectangleF((float)i.X * PxScale, (float)i.Y * PxScale, (float)i.W * PxScale, (float)i.H * PxScale); }
    private PointF ToMm(Point p) { return new PointF(p.X / PxScale, p.Y / PxScale); }

    public void SelectItem(FormItem item)
    {
      // Assigning the same item still clears guides and raises SelectionChanged; null deselects.
      selected = item;
      guides.Clear();
      surface.Invalidate();
      if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
    }

    public void RefreshItems() { surface.Invalidate(); }

    private void RaiseChanged()
    {
      surface.Invalidate();
      if (Changed != null) Changed(this, EventArgs.Empty);
    }

    // ── Adding / removing ───────────────────────────────────────
    public FormItem Add(string field, string text, PointF mm)
    {
      // A box defaults to 45 x 7 mm at size 10, or 10 mm wide for the one field name tested here.
      var i = new FormItem { Field = field ?? "", Text = text ?? "", W = field == "ردیف" ? 10m : 45m, H = 7m, Size = 10m };
      // The drop point becomes the box's right edge (right-to-left forms) and its vertical middle:
      // a drop at (100.3, 50) mm gives X = Round(55.3) = 55.5 and Y = 46.5.
      i.X = Round((decimal)mm.X - i.W);
      i.Y = Round((decimal)mm.Y - i.H / 2);
      Clamp(i);
      items.Add(i);
      SelectItem(i);
      RaiseChanged();
      // Focus returns to the surface so arrow keys act on the new box at once.
      surface.Focus();
      return i;
    }

    public void RemoveSelected()
    {
      if (selected == null) return;
      // The editor may belong to the box being removed, so it is closed before the item leaves the
      // list.
      EndEdit();
      items.Remove(selected);
      SelectItem(null);
      RaiseChanged();
    }

    public void DuplicateSelected()
    {
      if (selected == null) return;
      FormItem copy = selected.Clone();
      // The copy lands 1 mm below the original's bottom; Clamp may pull it back up over the
      // original near the page foot.
      copy.Y = Round(copy.Y + copy.H + 1);
      Clamp(copy);
      items.Add(copy);
      SelectItem(copy);
      RaiseChanged();
    }

    /// <summary>
    /// Rounds to the nearest half millimetre, with halves going away from zero: 12.26 → 12.5, 1.25
    /// → 2.5 → 3 → 1.5.
    /// </summary>
    private static decimal Round(decimal mm) { return Math.Round(mm * 2m, MidpointRounding.AwayFromZero) / 2m; }

    private void Clamp(FormItem i)
    {
      // Sizes are clamped before positions so that PageWidth - W and PageHeight - H are never
      // negative.
      i.W = Math.Max(3m, Math.Min(i.W, paper.PageWidth));
      i.H = Math.Max(3m, Math.Min(i.H, paper.PageHeight));
      // Keeps the whole box on the page: X ranges over 0..PageWidth - W, and Y likewise.
      i.X = Math.Max(0m, Math.Min(i.X, paper.PageWidth - i.W));
      i.Y = Math.Max(0m, Math.Min(i.Y, paper.PageHeight - i.H));
    }

    private void OnDrop(object sender, DragEventArgs e)
    {
      string field = e.Data.GetData("IHesab.LetterField") as string;
      if (string.IsNullOrEmpty(field)) return;
      // DragEventArgs carries screen coordinates, so they are converted to surface pixels before
      // being turned into millimetres.
      Point p = surface.PointToClient(new Point(e.X, e.Y));
      // The "@free-text" marker creates an editable text box; any other value is a field name.
      if (field == "@free-text") AddFreeText(ToMm(p));
      else Add(field, "", ToMm(p));
    }

    // A plain-text box at a spot on the paper, ready to type in.
    public FormItem AddFreeText(PointF mm)
    {
      // An empty Field marks a free-text box, which is what lets BeginEdit proceed.
      FormItem item = Add("", "متن", mm);
      BeginEdit(item);
      return item;
    }

    // ── Inline text editing ─────────────────────────────────────
    private TextBox editBox;
    private FormItem editing;

    public void BeginEdit(FormItem item)
    {
      EndEdit();
      // Any previous editor is closed first; boxes bound to a field have no text to type and are
      // not edited.
      if (item == null || !string.IsNullOrEmpty(item.Field)) return;
      editing = item;
      RectangleF r = Rect(item);
      // Same font sizing as PaintSurface, so the text does not jump when editing starts.
      float fontPx = Math.Max(6f, (float)item.Size * zoom * 0.95f);
      editBox = new TextBox
      {
        Multiline = false,
        BorderStyle = BorderStyle.FixedSingle,
        RightToLeft = RightToLeft.Yes,
        TextAlign = item.Align == 1 ? HorizontalAlignment.Center : item.Align == 2 ? HorizontalAlignment.Left : HorizontalAlignment.Right,
        Font = LetterPrint.SafeFont(item.Font, fontPx, item.Bold ? FontStyle.Bold : FontStyle.Regular),
        Text = item.Text,
        MaxLength = 200,
        Bounds = Rectangle.Round(new RectangleF(r.X, r.Y, Math.Max(r.Width, 60f), Math.Max(r.Height, 22f)))
      };
      // Each keystroke is written straight into the item, so Escape keeps the typed text as Enter
      // does; there is no revert.
      editBox.TextChanged += (s, e) => { if (editing != null) { editing.Text = editBox.Text; RaiseChanged(); if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty); } };
      editBox.KeyDown += (s, e) =>
      {
        if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape) { e.Handled = e.SuppressKeyPress = true; EndEdit(); }
      };
      // Clicking elsewhere or tabbing away also ends editing.
      editBox.LostFocus += (s, e) => EndEdit();
      surface.Controls.Add(editBox);
      editBox.Focus();
      editBox.SelectAll();
    }

    private void EndEdit()
    {
      if (editBox == null) return;
      TextBox box = editBox;
      // Fields are cleared before the box is removed, so any nested EndEdit raised during removal
      // returns at the null check.
      editBox = null;
      editing = null;
      if (!box.IsDisposed) { surface.Controls.Remove(box); box.Dispose(); }
      surface.Focus();
      surface.Invalidate();
    }

    // ── Alignment guides (like setting up a worksheet template) ──
    private static readonly decimal SnapMm = 1m;
    /// <summary>
    /// A guide is drawn only when two lines coincide within 0.05 mm, which is effectively after a
    /// snap.
    /// </summary>
    private static readonly decimal AlignedMm = 0.05m;

    /// <summary>
    /// Left edge, centre and right edge of a box, in millimetres; Ys gives the top, middle and
    /// bottom.
    /// </summary>
    private static decimal[] Xs(FormItem i) { return new[] { i.X, i.X + i.W / 2m, i.X + i.W }; }
    private static decimal[] Ys(FormItem i) { return new[] { i.Y, i.Y + i.H / 2m, i.Y + i.H }; }

    private List<decimal> TargetsX(FormItem item)
    {
      // Targets are the three x-lines of every other box plus the page's vertical centre line.
      List<decimal> v = items.Where(i => i != item).SelectMany(Xs).ToList();
      v.Add(paper.PageWidth / 2m);
      return v;
    }

    private List<decimal> TargetsY(FormItem item)
    {
      List<decimal> v = items.Where(i => i != item).SelectMany(Ys).ToList();
      v.Add(paper.PageHeight / 2m);
      return v;
    }

    // Pulls the given candidate values onto the nearest target within the snap range.
    private static decimal SnapDelta(IEnumerable<decimal> mine, List<decimal> targets)
    {
      decimal best = 0m; bool found = false;
      foreach (decimal v in mine)
        foreach (decimal t in targets)
        {
          decimal d = t - v;
          if (Math.Abs(d) <= SnapMm && (!found || Math.Abs(d) < Math.Abs(best))) { best = d; found = true; }
        }
      // Returns 0 when no target is within range, leaving the value as it was.
      return best;
    }

    private void SnapMove(FormItem item)
    {
      // Horizontal and vertical snaps are independent; one axis may snap while the other does not.
      item.X += SnapDelta(Xs(item), TargetsX(item));
      item.Y += SnapDelta(Ys(item), TargetsY(item));
    }

    /// <summary>
    /// A resize snaps only the edge being dragged, not the box's centre or its fixed edge.
    /// </summary>
    private decimal SnapEdgeX(FormItem item, decimal v) { return v + SnapDelta(new[] { v }, TargetsX(item)); }
    private decimal SnapEdgeY(FormItem item, decimal v) { return v + SnapDelta(new[] { v }, TargetsY(item)); }

    private sealed class Guide { public bool Vertical; public decimal At, From, To; }
    private readonly List<Guide> guides = new List<Guide>();

    private void BuildGuides(FormItem item)
    {
      guides.Clear();
      if (item == null) return;
      // Merges guides at the same position (within 0.05 mm), widening the span, so coinciding
      // lines draw once.
      Action<bool, decimal, decimal, decimal> add = (vertical, at, from, to) =>
      {
        Guide g = guides.FirstOrDefault(x => x.Vertical == vertical && Math.Abs(x.At - at) < AlignedMm);
        if (g == null) guides.Add(new Guide { Vertical = vertical, At = at, From = from, To = to });
        else { g.From = Math.Min(g.From, from); g.To = Math.Max(g.To, to); }
      };
      foreach (decimal x in new[] { item.X, item.X + item.W / 2m, item.X + item.W })
      {
        // Matching the page centre draws a line the full height of the page.
        if (Math.Abs(x - paper.PageWidth / 2m) < AlignedMm) add(true, x, 0, paper.PageHeight);
        foreach (FormItem o in items.Where(i => i != item))
          if (Xs(o).Any(ox => Math.Abs(ox - x) < AlignedMm))
            add(true, x, Math.Min(item.Y, o.Y), Math.Max(item.Y + item.H, o.Y + o.H));
      }
      foreach (decimal y in new[] { item.Y, item.Y + item.H / 2m, item.Y + item.H })
      {
        if (Math.Abs(y - paper.PageHeight / 2m) < AlignedMm) add(false, y, 0, paper.PageWidth);
        foreach (FormItem o in items.Where(i => i != item))
          if (Ys(o).Any(oy => Math.Abs(oy - y) < AlignedMm))
            add(false, y, Math.Min(item.X, o.X), Math.Max(item.X + item.W, o.X + o.W));
      }
    }

    private void ClearGuides()
    {
      // Skips the repaint when nothing is shown.
      if (guides.Count == 0) return;
      guides.Clear();
      surface.Invalidate();
    }

    private void PaintGuides(Graphics g)
    {
      if (guides.Count == 0) return;
      using (var pen = new Pen(Color.FromArgb(225, 225, 29, 72), 1f) { DashStyle = DashStyle.Dash })
      using (CheckFormKit.Regular(8f))
      using (var brush = new SolidBrush(Color.FromArgb(225, 29, 72)))
        foreach (Guide guide in guides)
        {
          float at = (float)guide.At * PxScale, from = (float)guide.From * PxScale, to = (float)guide.To * PxScale;
          // Lines extend 6 px past each end of the span so short guides stay visible.
          if (guide.Vertical) g.DrawLine(pen, at, from - 6, at, to + 6);
          else g.DrawLine(pen, from - 6, at, to + 6, at);
        }
    }

    // ── Mouse: select / move / resize ───────────────────────────
    private const int DragThreshold = 4;    // px before a press counts as a drag
    private enum Drag { None, Move, Resize }
    private Drag drag = Drag.None;
    /// <summary>
    /// Corner index from HandleAt: 0 top-left, 1 top-right, 2 bottom-right, 3 bottom-left.
    /// </summary>
    private int handle;                       // 0..3
    private Point downAt;                    // where the press started
    private bool dragMoved;                  // crossed the threshold → real drag
    /// <summary>
    /// Pointer position in millimetres when the press began; deltas are measured from it, not from
    /// the previous move.
    /// </summary>
    private PointF dragStartMm;
    /// <summary>
    /// The box's geometry at press time, in millimetres (not pixels), so every move recomputes from
    /// the start and rounding does not accumulate.
    /// </summary>
    private RectangleF startRect;

    private int ActiveHandle(Point p)
    {
      if (selected == null) return -1;
      RectangleF r = Rect(selected);
      int h = HandleAt(r, p);
      // A corner of the selected box wins, but where another box overlaps that
      // corner's neighborhood, a click there belongs to that other box (so small
      // boxes stay selectable instead of being trapped by the selection's handles).
      if (h >= 0 && !r.Contains(p) && items.Any(i => i != selected && Rect(i).Contains(p))) return -1;
      return h;
    }

    private int HandleAt(RectangleF r, Point p)
    {
      PointF[] pts = { new PointF(r.Left, r.Top), new PointF(r.Right, r.Top),
                       new PointF(r.Right, r.Bottom), new PointF(r.Left, r.Bottom) };
      for (int k = 0; k < 4; k++)
        if (Math.Abs(pts[k].X - p.X) <= 5 && Math.Abs(pts[k].Y - p.Y) <= 5) return k;
      return -1;
    }

    private void OnDown(object sender, MouseEventArgs e)
    {
      // Any open inline edit is closed first, and focus goes to the surface so later arrow keys
      // reach OnKey.
      EndEdit();
      surface.Focus();
      if (e.Button != MouseButtons.Left) return;
      downAt = e.Location;
      dragMoved = false;
      if (selected != null)
      {
        int h = ActiveHandle(e.Location);
        if (h >= 0)
        {
          // Handles are checked before hit-testing, so a corner of the selected box wins over the
          // box beneath it.
          drag = Drag.Resize; handle = h; dragStartMm = ToMm(e.Location);
          startRect = new RectangleF((float)selected.X, (float)selected.Y, (float)selected.W, (float)selected.H);
          return;
        }
      }
      FormItem hit = items.LastOrDefault(i => Rect(i).Contains(e.Location));
      // Clicking empty paper deselects; a hit starts a move, which becomes real only after the
      // drag threshold.
      SelectItem(hit);
      if (hit != null)
      {
        drag = Drag.Move; dragStartMm = ToMm(e.Location);
        startRect = new RectangleF((float)hit.X, (float)hit.Y, (float)hit.W, (float)hit.H);
      }
    }

    private void OnMove(object sender, MouseEventArgs e)
    {
      // The button went up where we never saw it (focus/scroll moved to another
      // control) — don't let the drag keep running and rewriting the box.
      if (drag != Drag.None && e.Button != MouseButtons.Left) { EndDrag(); return; }

      if (drag == Drag.None)
      {
        Cursor cur = Cursors.Default;
        if (selected != null)
        {
          int h = ActiveHandle(e.Location);
          // Diagonal cursors follow the corner: top-left and bottom-right resize along one
          // diagonal, the other two along the other.
          if (h == 0 || h == 2) cur = Cursors.SizeNWSE;
          else if (h == 1 || h == 3) cur = Cursors.SizeNESW;
        }
        if (cur == Cursors.Default && items.Any(i => Rect(i).Contains(e.Location))) cur = Cursors.SizeAll;
        surface.Cursor = cur;
        return;
      }

      // Below the threshold it's just a click: don't jiggle the box a pixel.
      if (!dragMoved)
      {
        // The pointer must travel 4 px on at least one axis before the box moves at all; from then
        // on every move applies.
        if (Math.Abs(e.X - downAt.X) < DragThreshold && Math.Abs(e.Y - downAt.Y) < DragThreshold) return;
        dragMoved = true;
      }

      PointF cur2 = ToMm(e.Location);
      decimal dx = (decimal)(cur2.X - dragStartMm.X), dy = (decimal)(cur2.Y - dragStartMm.Y);
      decimal sx = (decimal)startRect.X, sy = (decimal)startRect.Y, sw = (decimal)startRect.Width, sh = (decimal)startRect.Height;
      // Holding Alt during the move disables snapping.
      bool snap = (ModifierKeys & Keys.Alt) == 0;   // Alt = no snapping

      if (drag == Drag.Move)
      {
        // In a move the position is rounded first and snapped afterwards, so snapped edges land
        // exactly on their targets.
        selected.X = Round(sx + dx); selected.Y = Round(sy + dy);
        if (snap) SnapMove(selected);
      }
      else
      {
        decimal nx = sx, ny = sy, nr = sx + sw, nb = sy + sh;
        // Handles 0 and 3 move the left edge, 1 and 2 the right; handles 0 and 1 move the top, 2
        // and 3 the bottom.
        if (handle == 0 || handle == 3) nx += dx; else nr += dx;
        if (handle == 0 || handle == 1) ny += dy; else nb += dy;
        if (snap)
        {
          if (handle == 0 || handle == 3) nx = SnapEdgeX(selected, nx); else nr = SnapEdgeX(selected, nr);
          if (handle == 0 || handle == 1) ny = SnapEdgeY(selected, ny); else nb = SnapEdgeY(selected, nb);
        }
        // Dragging an edge past the opposite one stops at a 3 mm box against the fixed edge: with
        // X 10, W 20 and handle 0 moved +25 mm, X = min(35, 27) = 27 and W = 3.
        selected.X = Round(Math.Min(nx, nr - 3m)); selected.Y = Round(Math.Min(ny, nb - 3m));
        selected.W = Round(Math.Max(3m, nr - nx)); selected.H = Round(Math.Max(3m, nb - ny));
      }
      Clamp(selected);
      BuildGuides(selected);
      surface.Invalidate();
      if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
    }

    private void EndDrag()
    {
      if (drag != Drag.None)
      {
        drag = Drag.None;
        // Changed fires only for a real drag, so a simple click does not mark the template as
        // modified.
        if (dragMoved) RaiseChanged();
        dragMoved = false;
      }
      ClearGuides();
    }

    private void OnKey(object sender, KeyEventArgs e)
    {
      if (selected == null) return;
      // Arrows move in 0.5 mm steps, or 5 mm with Shift.
      decimal step = e.Shift ? 5m : 0.5m;
      decimal dx = 0, dy = 0;
      switch (e.KeyCode)
      {
        case Keys.Left: dx = -step; break;
        case Keys.Right: dx = step; break;
        case Keys.Up: dy = -step; break;
        case Keys.Down: dy = step; break;
        case Keys.F2: BeginEdit(selected); e.Handled = true; return;
        case Keys.Delete: RemoveSelected(); e.Handled = true; return;
        // D without Ctrl falls through unhandled.
        case Keys.D: if (e.Control) { DuplicateSelected(); e.Handled = true; } return;
        default: return;
      }
      // With Ctrl held the arrows reshape the (selected) box; without it they move.
      if (e.Control) { selected.W = Math.Max(3m, selected.W + dx); selected.H = Math.Max(3m, selected.H + dy); }
      else { selected.X += dx; selected.Y += dy; }
      Clamp(selected);
      BuildGuides(selected);
      e.Handled = true;
      RaiseChanged();
      if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
    }

    // ── Paint ───────────────────────────────────────────────────
    private void PaintSurface(object sender, PaintEventArgs e)
    {
      Graphics g = e.Graphics;
      g.SmoothingMode = SmoothingMode.AntiAlias;
      g.InterpolationMode = InterpolationMode.HighQualityBicubic;

      // The saved background (lines, letterhead) — or the fallback page — under the boxes.
      Image back = PageImage();
      // The page image is stretched to the full surface size, so it scales with zoom.
      if (back != null) g.DrawImage(back, new Rectangle(0, 0, surface.Width, surface.Height));
      else using (Font f = CheckFormKit.Regular(10f))
      {
        var sf = new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        using (sf) g.DrawString("فرم چاپی را با «اسکن فرم» (یا «تصویر فرم از فایل») بالای همین بوم بگذارید\nو جای خالی\u200Cها را از فهرست روی آن بکشید",
          f, Brushes.Gray, new RectangleF(0, 0, surface.Width, surface.Height), sf);
      }
      using (var border = new Pen(Color.FromArgb(148, 163, 184))) g.DrawRectangle(border, 0, 0, surface.Width - 1, surface.Height - 1);

      foreach (FormItem it in items)
      {
        bool sel = it == selected;
        RectangleF r = Rect(it);
        bool bm = string.IsNullOrEmpty(it.Field);
        // Free-text boxes are green, multi-row boxes use the mission accent, and all other field
        // boxes use the standard accent.
        Color accent = bm ? Color.FromArgb(21, 128, 61) : it.Rows > 1 ? LetterKit.MissionAccent : LetterKit.Accent;

        // The stacked extra rows: the first box extended down — visible slots only.
        for (int slot = 1; slot < it.Rows; slot++)
        {
          // Each extra row is a copy of the first box shifted down by RowStep millimetres per
          // slot.
          RectangleF rs = new RectangleF(r.X, r.Y + (float)it.RowStep * slot * PxScale, r.Width, r.Height);
          // Rows are ordered downward, so the first one below the page ends the loop.
          if (rs.Top > surface.Height) break;
          using (var tint = new SolidBrush(Color.FromArgb(18, accent))) g.FillRectangle(tint, rs);
          using (var dot = new Pen(Color.FromArgb(90, accent)) { DashStyle = DashStyle.Dot })
            g.DrawRectangle(dot, rs.X, rs.Y, rs.Width, rs.Height);
        }

        // The selected box gets a stronger fill and a solid 2 px border; the others are dashed.
        using (var brush = new SolidBrush(Color.FromArgb(sel ? 60 : 34, accent)))
          g.FillRectangle(brush, r);
        using (var pen = new Pen(accent, sel ? 2f : 1f) { DashStyle = sel ? DashStyle.Solid : DashStyle.Dash })
          g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);

        // The text at its set size, scaled like the real form.
        float px = Math.Max(6f, (float)it.Size * zoom * 0.95f);
        using (Font f = LetterPrint.SafeFont(it.Font, px, it.Bold ? FontStyle.Bold : FontStyle.Regular))
        using (var sf = new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.NoWrap))
        using (var brush = new SolidBrush(Color.FromArgb(30, 41, 59)))
        {
          // Alignment 1 is centred and 2 is Far; any other value is Near. With right-to-left
          // layout Near is the right side, which matches the edit box.
          sf.Alignment = it.Align == 1 ? StringAlignment.Center : it.Align == 2 ? StringAlignment.Far : StringAlignment.Near;
          sf.LineAlignment = StringAlignment.Center;
          sf.Trimming = StringTrimming.EllipsisCharacter;
          // Multi-row boxes show their row count after the caption, and the whole caption passes
          // through clsDigits.Convert.
          string caption = clsDigits.Convert(it.Caption + (it.Rows > 1 ? "  ×" + it.Rows : ""));
          g.DrawString(caption, f, brush, r, sf);
        }

        if (sel)
          foreach (PointF p in new[] { new PointF(r.Left, r.Top), new PointF(r.Right, r.Top), new PointF(r.Right, r.Bottom), new PointF(r.Left, r.Bottom) })
          {
            // Corner handles are drawn only on the selected box, in the same corner order HandleAt
            // uses.
            g.FillRectangle(Brushes.White, p.X - 4, p.Y - 4, 8, 8);
            using (var hp = new Pen(accent, 1.5f)) g.DrawRectangle(hp, p.X - 4, p.Y - 4, 8, 8);
          }
      }

      // Guides are painted last so they sit above every box.
      PaintGuides(g);
    }
  }
}
