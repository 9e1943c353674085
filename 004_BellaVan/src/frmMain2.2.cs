/*
 * Builds and skins the main form's dark side panel and renders its animated activity card. The
 * constructor runs the skinning and tab setup steps in a fixed order. ApplyDesktopSkin restyles
 * the existing labels, wires hover, paint, mouse and resize handlers on panel7, then calls
 * ArrangeSidePanel, which positions the logo, serial card, shortcut tiles and bot card in pixels.
 * PaintSidePanel draws the gradients, the rounded cards and the tile backgrounds behind
 * transparent child labels. LoadActivitySummary fills the counters and tips the card reads, and
 * StartActivityAnimation drives repaints from a 40 ms timer. The static helpers handle colour
 * fading, easing curves, right-to-left text and cached font sizing.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan;

public partial class frmMain2 : frmJaltelin
{
	/// <summary>
	/// Count of yesterday's invoices for the activity card; -1 means not loaded yet or the last
	/// query threw.
	/// </summary>
	private int yesterdayInvoices = -1;

	/// <summary>
	/// Count of yesterday's accounting documents, with the same -1 rule as yesterdayInvoices.
	/// </summary>
	private int yesterdayDocuments = -1;

	/// <summary>
	/// Set to Empty at the start of every PaintSidePanel pass. The animation timer repaints only
	/// while it is non-empty.
	/// </summary>
	private System.Drawing.Rectangle activityCardRect = System.Drawing.Rectangle.Empty;

	private int tipDir = 1;

	/// <summary>
	/// Replaced with InfoStart each time StartActivityAnimation runs.
	/// </summary>
	private double cardPageSince = 10.1;

	private System.Drawing.Rectangle tipPrevRect = System.Drawing.Rectangle.Empty;

	private System.Drawing.Rectangle tipNextRect = System.Drawing.Rectangle.Empty;

	private System.Drawing.Rectangle dotInfoRect = System.Drawing.Rectangle.Empty;

	private System.Drawing.Rectangle dotTipRect = System.Drawing.Rectangle.Empty;

	private int lastEmailServiceState = -1;

	private System.Collections.Generic.List<string> wallpaperFiles = new System.Collections.Generic.List<string>();

	private System.Collections.Generic.List<TblCustomer> tblCustomerInstance = new System.Collections.Generic.List<TblCustomer>();

	private System.Collections.Generic.List<TblStore> tblStoresInstance = new System.Collections.Generic.List<TblStore>();

	private frmTransferData frmTransferDataInstance = new frmTransferData();

	private frmSmsList frmSmsListInstance = new frmSmsList();

	private System.Drawing.Rectangle telFieldRect = System.Drawing.Rectangle.Empty;

	private readonly System.Collections.Generic.List<ObvaVo.Windows.Forms.Button> sideButtons = new System.Collections.Generic.List<ObvaVo.Windows.Forms.Button>();

	private bool calNotesAvailable = true;

	public frmMain2()
	{
		// InitializeComponent must run first, because every later step reads or restyles
		// designer-created controls.
		InitializeComponent();
		clsPrintCredit.Attach(printDocument1);
		ModernFields = false;
		ButtonStyler.Apply(this);
		ApplyMenuSkin();
		ApplyMenuPanels();
		lblDate.Cursor = Cursors.Hand;
		// Clicking the date opens the work-date dialog. After OK, the timer's tick handler runs at
		// once instead of waiting for the next tick.
		lblDate.Click += delegate
		{
			using (frmChangeWorkDate frmChangeWorkDate2 = new frmChangeWorkDate())
			{
				if (frmChangeWorkDate2.ShowDialog(this) == DialogResult.OK)
				{
					timDateTime_Tick(null, EventArgs.Empty);
				}
			}
		};
		ApplyDesktopSkin();
		ApplyTitleSkin();
		ApplyPagesSkin();
		AddWheelTab();
		AddCrmTab();
		AddMyButtonsTab();
		AddFormTabs();
		AddSideButtons();
		// Existing pages are removed first and tabPage1 is then added back, so it ends up as the
		// last tab.
		RemoveTabPage();
		tabControl1.TabPages.Add(tabPage1);
	}

	private void ApplyTitleSkin()
	{
		// Fallback for when none of the preferred families is installed.
		string family = "Tahoma";
		using (InstalledFontCollection installedFontCollection = new InstalledFontCollection())
		{
			string[] array = new string[4] { "Vazir", "IRANSans", "B Yekan", "Tahoma" };
			// The first installed name in the list wins, so order is priority. Names are compared
			// case-insensitively.
			foreach (string wanted in array)
			{
				if (installedFontCollection.Families.Any((FontFamily f) => string.Equals(f.Name, wanted, StringComparison.OrdinalIgnoreCase)))
				{
					family = wanted;
					break;
				}
			}
		}
		// GDI charset 178 is the Arabic charset, which selects the font's Arabic glyph set.
		lblTitr.Font = new System.Drawing.Font(family, 15f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
		lblTitr.UseCompatibleTextRendering = false;
		lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
	}

	private void ApplyDesktopSkin()
	{
		System.Drawing.Color color = System.Drawing.Color.FromArgb(241, 245, 249);
		System.Drawing.Color color2 = System.Drawing.Color.FromArgb(30, 41, 59);
		System.Drawing.Color text = System.Drawing.Color.FromArgb(30, 41, 59);
		System.Drawing.Color rowAlt = System.Drawing.Color.FromArgb(SerialBodyHeight, 56, 80);
		System.Drawing.Color separator = System.Drawing.Color.FromArgb(226, 232, 240);
		tabConect.BackColor = color;
		panel6.BackColor = color;
		panel6.Padding = new System.Windows.Forms.Padding(12);
		splitContainer1.Panel1.BackgroundImage = null;
		splitContainer1.Panel1.BackColor = color;
		panel7.BackColor = color2;
		panel7.BorderStyle = BorderStyle.None;
		panel7.AutoScroll = false;
		panel1.BorderStyle = BorderStyle.None;
		// All eight info rows are striped together, so they must be the same labels that get fonts
		// and paint handlers further down.
		StripeRows(new Control[8] { lblDate, lblTime, lblDbName, label13, lblWeb, lblVersion, label32, label33 }, text, rowAlt, separator);
		panel9.BackColor = System.Drawing.Color.Transparent;
		lblSerial.Dock = DockStyle.None;
		lblSerial.Anchor = AnchorStyles.Top | AnchorStyles.Left;
		lblSerial.BackColor = System.Drawing.Color.Transparent;
		lblSerial.ForeColor = System.Drawing.Color.White;
		lblSerial.Padding = new System.Windows.Forms.Padding(0, 0, 14, 0);
		Control[] array = new Control[4] { label14, lblDateOfGaranty, lblCustomerName, label7 };
		foreach (Control control in array)
		{
			control.BackColor = System.Drawing.Color.Transparent;
			control.Anchor = AnchorStyles.Top | AnchorStyles.Left;
		}
		label14.ForeColor = System.Drawing.Color.FromArgb(203, 213, 225);
		lblCustomerName.ForeColor = separator;
		label7.ForeColor = separator;
		lblWeb.LinkColor = System.Drawing.Color.FromArgb(147, 197, 253);
		lblWeb.ActiveLinkColor = System.Drawing.Color.White;
		lblWeb.VisitedLinkColor = System.Drawing.Color.FromArgb(147, 197, 253);
		if (lblWeb.Image != null)
		{
			lblWeb.Image = TintLightBlue(lblWeb.Image);
		}
		// Every entry must be an ObvaVo Label. The foreach below casts each one and throws
		// InvalidCastException otherwise.
		shortcutTiles = new Control[6] { lblInternet, lblEmailServiceStatus, lblMessage, btnTransderData, btnAppPath, lblTechnicalSupport };
		// The bot card is created here, before ArrangeSidePanel runs, which sizes it only when it
		// is non-null.
		botCard = new BellaVan.Classes.Ai.AiBotCard();
		panel7.Controls.Add(botCard);
		botCard.BringToFront();
		Control[] array2 = shortcutTiles;
		foreach (ObvaVo.Windows.Forms.Label label in array2)
		{
			label.BackColor = System.Drawing.Color.Transparent;
			label.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			label.Cursor = Cursors.Hand;
			Control tileControl = label;
			// hoverTile drives the highlight that PaintSidePanel draws behind the transparent
			// tile. That is why the whole panel is invalidated rather than the label.
			label.MouseEnter += delegate
			{
				hoverTile = tileControl;
				panel7.Invalidate();
			};
			label.MouseLeave += delegate
			{
				// Clears the hover only if it still points at this tile, so a MouseEnter on
				// another tile that already fired is not undone.
				if (hoverTile == tileControl)
				{
					hoverTile = null;
				}
				panel7.Invalidate();
			};
		}
		infoIcons = new System.Collections.Generic.Dictionary<Control, System.Drawing.Image>();
		System.Drawing.Font rowFont = new System.Drawing.Font(UiFontFamily(), 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
		System.Windows.Forms.Label[] array3 = new System.Windows.Forms.Label[8] { lblDate, lblTime, lblDbName, label13, lblWeb, lblVersion, label32, label33 };
		foreach (System.Windows.Forms.Label label2 in array3)
		{
			// Each row's icon is moved into infoIcons at InfoIconSize and removed from the label,
			// so the label itself no longer draws it.
			if (label2.Image != null)
			{
				infoIcons[label2] = FitIcon(label2.Image, InfoIconSize);
			}
			label2.Image = null;
			// The 44 px right padding reserves space on that side of the centred text.
			label2.Padding = new System.Windows.Forms.Padding(8, 0, 44, 0);
			label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		}
		System.Windows.Forms.Label[] array4 = new System.Windows.Forms.Label[8] { lblDate, lblTime, lblDbName, label13, lblWeb, lblVersion, label32, label33 };
		foreach (System.Windows.Forms.Label row in array4)
		{
			row.Font = rowFont;
			// Assigning the trimmed text raises TextChanged again, but the second time the text
			// already equals its trim, so the recursion stops after one step.
			row.TextChanged += delegate
			{
				string text2 = row.Text.Trim();
				if (text2 != row.Text)
				{
					row.Text = text2;
				}
			};
			row.Text = row.Text.Trim();
			row.Paint += PaintInfoRow;
		}
		// DoubleBuffered is protected, so reflection sets it. The panel repaints on every 40 ms
		// animation tick, and buffering avoids flicker.
		typeof(System.Windows.Forms.Panel).GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(panel7, true);
		panel7.Paint += PaintSidePanel;
		panel7.MouseMove += PanelCardMouseMove;
		panel7.MouseLeave += delegate
		{
			// Repaints only when a tip hover was active, so leaving the panel does not trigger
			// needless invalidations.
			if (tipHover != 0)
			{
				tipHover = 0;
				panel7.Cursor = Cursors.Default;
				panel7.Invalidate();
			}
		};
		panel7.MouseClick += PanelCardMouseClick;
		// Layout is pixel-based and does not track size by itself, so every resize recomputes
		// bounds and repaints.
		panel7.Resize += delegate
		{
			ArrangeSidePanel();
			panel7.Invalidate();
		};
		ArrangeSidePanel();
	}

	private void ArrangeSidePanel()
	{
		int width = panel7.ClientSize.Width;
		// A 6 px margin on each side. Every x offset of 6 below refers to this margin.
		int inner = width - 12;
		// Starts below panel1, plus the 3 px accent stripe PaintSidePanel draws there, plus one
		// SectionGap.
		int top = panel1.Bottom + 3 + SectionGap;
		System.Drawing.Image logoImage = pictureBox2.BackgroundImage;
		if (logoImage != null && logoImage.Height > 0)
		{
			int logoHeight = panel1.ClientSize.Height - 4;
			// Keeps the logo's aspect ratio at the available height, capped at the inner width.
			// Example: client height 44 gives height 40, and a 200x100 image gives width 80. The
			// logo is right-aligned 6 px from the edge and centred vertically.
			int logoWidth = System.Math.Min(inner, (int)System.Math.Round((double)logoHeight * logoImage.Width / logoImage.Height));
			pictureBox2.Bounds = new System.Drawing.Rectangle(width - 6 - logoWidth, (panel1.ClientSize.Height - logoHeight) / 2, logoWidth, logoHeight);
		}
		panel9.Bounds = new System.Drawing.Rectangle(6, top, inner, BotCardMinHeight);
		lblSerial.Bounds = new System.Drawing.Rectangle(0, 0, inner, 40);
		// Vertically centres label14 in the body area below the 40 px header, and right-aligns it
		// 14 px inside the card.
		label14.Location = new System.Drawing.Point(inner - 14 - label14.Width, 40 + (SerialBodyHeight - label14.Height) / 2);
		lblDateOfGaranty.Bounds = new System.Drawing.Rectangle(SectionGap, 46, label14.Left - 4 - SectionGap, 30);
		int count = shortcutTiles.Length;
		// Tiles are as tall as this truncated average width, so they come out about square.
		// Example: inner 288 and 6 tiles give (288-20)/6 = 44.
		int tileWidth = (inner - 4 * (count - 1)) / count;
		int tileTop = panel9.Bottom + SectionGap;
		for (int i = 0; i < count; i++)
		{
			// Tiles fill slots from the right, so shortcutTiles[0] lands in the rightmost slot (k
			// = count-1).
			int k = count - 1 - i;
			// Slot edges come from rounding k*(inner+4)/count, so rounding spreads over all tiles
			// instead of piling up at one end. Example: inner 288 and 6 tiles give edges 6, 55,
			// 103, 152, 201, 249.
			int x = 6 + (int)System.Math.Round((double)(k * (inner + 4)) / count);
			// The last slot's right edge is pinned to 6+inner+4, so after the 4 px gap is removed
			// the last tile ends exactly at the inner edge.
			int right = (k == count - 1) ? (6 + inner + 4) : (6 + (int)System.Math.Round((double)((k + 1) * (inner + 4)) / count));
			shortcutTiles[i].Bounds = new System.Drawing.Rectangle(x, tileTop, right - 4 - x, tileWidth);
		}
		if (botCard != null)
		{
			int botTop = tileTop + tileWidth + SectionGap;
			// Space left between the tile row and the bottom-docked rows.
			int botAvailable = InfoRowsTop() - SectionGap + 4 - botTop;
			// Below the minimum the card is hidden, though its bounds are still set at
			// BotCardMinHeight. Otherwise its height is clamped between BotCardMinHeight and
			// BotCardHeight.
			botCard.Visible = botAvailable >= BotCardMinHeight;
			botCard.Bounds = new System.Drawing.Rectangle(6, botTop, inner, System.Math.Max(BotCardMinHeight, System.Math.Min(BotCardHeight, botAvailable)));
		}
	}

	private int InfoRowsTop()
	{
		// Returns the client height minus every bottom-docked child's height, which is where the
		// bottom-docked stack begins. Example: 600 px with eight 30 px rows gives 360.
		int available = panel7.ClientSize.Height;
		foreach (Control control in panel7.Controls)
		{
			if (control.Dock == DockStyle.Bottom)
			{
				available -= control.Height;
			}
		}
		return available;
	}

	/// <summary>
	/// Four quarter arcs of diameter 2*radius, traced clockwise from top-left and then closed. The
	/// rectangle should be at least that diameter wide and tall, or the arcs overlap. The caller
	/// owns and disposes the returned path.
	/// </summary>
	private static System.Drawing.Drawing2D.GraphicsPath RoundRect(System.Drawing.Rectangle r, int radius)
	{
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		int d = radius * 2;
		path.AddArc(r.Left, r.Top, d, d, 180f, 90f);
		path.AddArc(r.Right - d, r.Top, d, d, 270f, 90f);
		path.AddArc(r.Right - d, r.Bottom - d, d, d, 0f, 90f);
		path.AddArc(r.Left, r.Bottom - d, d, d, 90f, 90f);
		path.CloseFigure();
		return path;
	}

	private void PaintSidePanel(object sender, PaintEventArgs e)
	{
		Graphics g = e.Graphics;
		System.Drawing.Rectangle bounds = panel7.ClientRectangle;
		// Skips painting when the panel is smaller than one SectionGap in either direction.
		if (bounds.Width < SectionGap || bounds.Height < SectionGap)
		{
			return;
		}
		g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
		using (System.Drawing.Drawing2D.LinearGradientBrush panelBrush = new System.Drawing.Drawing2D.LinearGradientBrush(bounds, System.Drawing.Color.FromArgb(30, 41, 59), System.Drawing.Color.FromArgb(12, 20, 38), 90f))
		{
			g.FillRectangle(panelBrush, bounds);
		}
		// A 3 px accent stripe directly under panel1, matching the 3 px ArrangeSidePanel leaves
		// below panel1.
		System.Drawing.Rectangle stripe = new System.Drawing.Rectangle(0, panel1.Bottom, bounds.Width, 3);
		using (System.Drawing.Drawing2D.LinearGradientBrush stripeBrush = new System.Drawing.Drawing2D.LinearGradientBrush(stripe, System.Drawing.Color.FromArgb(37, 99, 235), System.Drawing.Color.FromArgb(56, 189, 248), 0f))
		{
			g.FillRectangle(stripeBrush, stripe);
		}
		// Cleared on every pass, so if the activity area below is too short it stays Empty and the
		// timer stops repainting the card.
		activityCardRect = System.Drawing.Rectangle.Empty;
		if (shortcutTiles != null)
		{
			// The area starts 14 px below the bot card, or below the tile row when the bot card is
			// hidden. It ends 8 px above label33.
			int areaTop = ((botCard != null && botCard.Visible) ? botCard.Bottom : lblInternet.Bottom) + 14;
			int areaBottom = label33.Top - 8;
			// Drawn only when taller than 60 px. The clip is saved and restored so the glow and
			// rings cannot spill outside the area.
			if (areaBottom - areaTop > 60)
			{
				System.Drawing.Rectangle area = new System.Drawing.Rectangle(0, areaTop, bounds.Width, areaBottom - areaTop);
				System.Drawing.Drawing2D.GraphicsState activityState = g.Save();
				g.IntersectClip(area);
				System.Drawing.Point activityCenter = new System.Drawing.Point(bounds.Width / 2, area.Top + area.Height / 2);
				int glowRadius = System.Math.Max(area.Width, area.Height) / 2 + 40;
				using (System.Drawing.Drawing2D.GraphicsPath glowPath = new System.Drawing.Drawing2D.GraphicsPath())
				{
					glowPath.AddEllipse(activityCenter.X - glowRadius, activityCenter.Y - glowRadius, glowRadius * 2, glowRadius * 2);
					using System.Drawing.Drawing2D.PathGradientBrush glow = new System.Drawing.Drawing2D.PathGradientBrush(glowPath);
					glow.CenterColor = System.Drawing.Color.FromArgb(46, 59, 130, 246);
					glow.SurroundColors = new System.Drawing.Color[1] { System.Drawing.Color.FromArgb(0, 59, 130, 246) };
					g.FillPath(glow, glowPath);
				}
				// Draws rings at radii 36, 76, 116 and 156. The two under 100 get alpha 34 and the
				// outer two get alpha 20.
				for (int radius = 36; radius <= 156; radius += 40)
				{
					using System.Drawing.Pen ring = new System.Drawing.Pen(System.Drawing.Color.FromArgb(((radius >= 100) ? 20 : 34), 147, 197, 253), 1.2f);
					g.DrawEllipse(ring, activityCenter.X - radius, activityCenter.Y - radius, radius * 2, radius * 2);
				}
				PaintActivityCard(g, area);
				g.Restore(activityState);
			}
		}
		System.Drawing.Rectangle sp = panel9.Bounds;
		// The shadow is the same rounded shape shifted down 3 px and drawn before the card, so
		// only its lower edge shows.
		using (System.Drawing.Drawing2D.GraphicsPath shadow = RoundRect(new System.Drawing.Rectangle(sp.X, sp.Y + 3, sp.Width, sp.Height), SectionGap))
		{
			using System.Drawing.SolidBrush sb = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(MyButtonMinHeight, 0, 0, 0));
			g.FillPath(sb, shadow);
		}
		using (System.Drawing.Drawing2D.GraphicsPath sgp = RoundRect(sp, SectionGap))
		{
			System.Drawing.Drawing2D.GraphicsState clip = g.Save();
			// Clips to the rounded outline, so the square gradient and header fills get rounded
			// corners.
			g.SetClip(sgp, System.Drawing.Drawing2D.CombineMode.Intersect);
			using (System.Drawing.Drawing2D.LinearGradientBrush card = new System.Drawing.Drawing2D.LinearGradientBrush(sp, System.Drawing.Color.FromArgb(58, 74, 98), System.Drawing.Color.FromArgb(38, 50, 72), 90f))
			{
				g.FillRectangle(card, sp);
			}
			// The 40 px header height matches the bounds ArrangeSidePanel gives lblSerial, so the
			// label sits on the blue strip.
			System.Drawing.Rectangle header = new System.Drawing.Rectangle(sp.X, sp.Y, sp.Width, 40);
			using (System.Drawing.Drawing2D.LinearGradientBrush hb = new System.Drawing.Drawing2D.LinearGradientBrush(header, System.Drawing.Color.FromArgb(56, 130, 246), System.Drawing.Color.FromArgb(29, 78, 216), 0f))
			{
				g.FillRectangle(hb, header);
			}
			using (System.Drawing.Pen hl = new System.Drawing.Pen(System.Drawing.Color.FromArgb(MyButtonMinHeight, 255, 255, 255)))
			{
				g.DrawLine(hl, header.Left, header.Top + 1, header.Right, header.Top + 1);
			}
			using (System.Drawing.Pen telbebex = new System.Drawing.Pen(System.Drawing.Color.FromArgb(90, 147, 197, 253)))
			{
				g.DrawLine(telbebex, header.Left, header.Bottom, header.Right, header.Bottom);
			}
			// The clip is restored before the border is stroked. Inside the clip, half of the pen
			// width would be cut off.
			g.Restore(clip);
			using (System.Drawing.Pen border = new System.Drawing.Pen(System.Drawing.Color.FromArgb(MyButtonMinHeight, 147, 197, 253)))
			{
				g.DrawPath(border, sgp);
			}
		}
		if (shortcutTiles == null)
		{
			return;
		}
		Control[] array = shortcutTiles;
		foreach (Control tile in array)
		{
			System.Drawing.Rectangle r = tile.Bounds;
			bool hot = tile == hoverTile;
			using (System.Drawing.Drawing2D.GraphicsPath shadow2 = RoundRect(new System.Drawing.Rectangle(r.X, r.Y + 2, r.Width, r.Height), SectionGap))
			{
				using System.Drawing.SolidBrush sb2 = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(MyButtonMinHeight, 0, 0, 0));
				g.FillPath(sb2, shadow2);
			}
			// lblInternet gets a blue-tinted gradient, and the other tiles get white-to-grey.
			// Hover overrides both with a brighter blue and a 2 px cyan border.
			System.Drawing.Color top = ((tile == lblInternet) ? System.Drawing.Color.FromArgb(224, 242, 254) : System.Drawing.Color.FromArgb(255, 255, 255));
			System.Drawing.Color bottom = ((tile == lblInternet) ? System.Drawing.Color.FromArgb(147, 205, 250) : System.Drawing.Color.FromArgb(203, 220, 240));
			if (hot)
			{
				top = System.Drawing.Color.FromArgb(240, 249, 255);
				bottom = System.Drawing.Color.FromArgb(125, 190, 250);
			}
			using System.Drawing.Drawing2D.GraphicsPath gp = RoundRect(r, SectionGap);
			using (System.Drawing.Drawing2D.LinearGradientBrush tb = new System.Drawing.Drawing2D.LinearGradientBrush(r, top, bottom, 90f))
			{
				g.FillPath(tb, gp);
			}
			using System.Drawing.Pen tbo = new System.Drawing.Pen(hot ? System.Drawing.Color.FromArgb(56, 189, 248) : System.Drawing.Color.FromArgb(120, 255, 255, 255), hot ? 2f : 1f);
			g.DrawPath(tbo, gp);
		}
	}

	/// <summary>
	/// Null returns null. Each ASCII '0'-'9' is swapped for the character at the same index in the
	/// ten-character table, and every other character is kept. Example: "12:30" keeps its colon and
	/// swaps the four digits.
	/// </summary>
	private static string ToPersianDigits(string s)
	{
		if (s == null)
		{
			return null;
		}
		char[] digits = "۰۱۲۳۴۵۶۷۸۹".ToCharArray();
		System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
		foreach (char ch in s)
		{
			sb.Append((ch >= '0' && ch <= '9') ? digits[ch - '0'] : ch);
		}
		return sb.ToString();
	}

	private void LoadActivitySummary(bool recordLogin)
	{
		try
		{
			using BellaVanRepositorydbmlDataContext db = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString);
			// Only a login-recording call reads and updates the per-user last-login option.
			// Refresh calls skip it.
			if (recordLogin)
			{
				short userId = clsPublic.shortUserID;
				TblUser user = db.TblUsers.Where((TblUser u) => u.UserID == userId).FirstOrDefault();
				activityUserName = ((user != null) ? user.UserName : null);
				string key = "LastLogin_" + userId;
				activityLastLogin = null;
				// The stored previous value is parsed before the option is overwritten below.
				// Reversing the order would show the current login instead of the previous one.
				if (System.DateTime.TryParseExact(clsOption.TextOptionGet(key), "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var previous))
				{
					activityLastLogin = ToPersianDigits(clsPublic.ConvertEnglishDateToPersianDate(previous)) + "   " + ToPersianDigits(previous.ToString("HH:mm"));
				}
				// Written in invariant culture with the same pattern the parse expects, so the
				// next login can read it back.
				clsOption.TextOptionSet(key, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
			}
			System.DateTime today = System.DateTime.Today;
			System.DateTime yesterdayStart = today.AddDays(-1.0);
			// A local byte, so the query compares Recycle against a byte value of 1.
			byte exist = 1;
			// Invoices count only on an exact match with yesterday's midnight, and pre-invoices
			// are excluded. Documents use the half-open range [yesterday, today).
			yesterdayInvoices = db.TblInvoices.Count((TblInvoice i) => i.InvoiceDate == yesterdayStart && i.Recycle == exist && !i.IsPreInvoice);
			yesterdayDocuments = db.TblAccounts.Count((TblAccount a) => a.AccountDate >= yesterdayStart && a.AccountDate < today && a.Recycle == exist);
			activityDay = today;
		}
		catch
		{
			// Any failure sets both counters to the -1 sentinel.
			yesterdayInvoices = (yesterdayDocuments = -1);
		}
		// Tips load once. An empty result or an exception leaves tips null, so the next call tries
		// again.
		if (tips == null)
		{
			try
			{
				System.Collections.Generic.List<MarketingTip> loaded = clsMarketingTip.Load(clsPublic.strConnectionString);
				if (loaded.Count > 0)
				{
					tips = loaded;
					// Starts at a random tip rather than always at the first.
					tipIndex = new System.Random().Next(loaded.Count);
				}
			}
			catch
			{
				tips = null;
			}
		}
		// Set again outside the try, so activityDay and activityReady are updated even when the
		// queries failed.
		activityDay = System.DateTime.Today;
		activityReady = true;
		if (recordLogin)
		{
			StartActivityAnimation();
		}
		panel7.Invalidate();
	}

	/// <summary>
	/// Same priority search as ApplyTitleSkin, with Tahoma when no listed family is installed.
	/// Fonts are enumerated on every call.
	/// </summary>
	private static string UiFontFamily()
	{
		using InstalledFontCollection installedFontCollection = new InstalledFontCollection();
		string[] array = new string[4] { "Vazir", "IRANSans", "B Yekan", "Tahoma" };
		foreach (string wanted in array)
		{
			if (installedFontCollection.Families.Any((FontFamily f) => string.Equals(f.Name, wanted, StringComparison.OrdinalIgnoreCase)))
			{
				return wanted;
			}
		}
		return "Tahoma";
	}

	private void StartActivityAnimation()
	{
		// Restarts the animation clock and rewinds the card to page 0 with automatic paging.
		activityClock = System.Diagnostics.Stopwatch.StartNew();
		cardPage = 0;
		cardPageSince = InfoStart;
		cardPageManual = false;
		tipChangeT = InfoStart;
		// The timer and its Tick handler are created only once, so repeated calls restart it
		// without stacking handlers.
		if (activityTimer == null)
		{
			activityTimer = new System.Windows.Forms.Timer();
			activityTimer.Interval = 40;
			activityTimer.Tick += delegate
			{
				if (base.WindowState != FormWindowState.Minimized && panel7.Visible && !activityCardRect.IsEmpty)
				{
					// Repaints only the card rectangle grown by 8 px on each side. The tick is
					// skipped while minimized, while panel7 is hidden, or when no card was drawn.
					panel7.Invalidate(System.Drawing.Rectangle.Inflate(activityCardRect, 8, 8));
				}
			};
		}
		activityTimer.Start();
	}

	/// <summary>
	/// Clamps alpha to [0, 1] and scales the colour's existing alpha by it. Example: alpha 200 with
	/// 0.5 gives 100, and 1.7 is clamped to 1, giving 200.
	/// </summary>
	private static System.Drawing.Color A(System.Drawing.Color c, double alpha)
	{
		alpha = System.Math.Max(0.0, System.Math.Min(1.0, alpha));
		return System.Drawing.Color.FromArgb((int)((double)(int)c.A * alpha), c.R, c.G, c.B);
	}

	/// <summary>
	/// Fraction of the window [start, start+dur] that t has passed, clamped to [0, 1]. Example: t
	/// 1.5, start 1, dur 2 gives 0.25.
	/// </summary>
	private static double Seg(double t, double start, double dur)
	{
		double raw = (t - start) / dur;
		return System.Math.Max(0.0, System.Math.Min(1.0, raw));
	}

	/// <summary>
	/// 1-(1-x)^3 rises fast and flattens near 1. Example: x 0.5 gives 0.875.
	/// </summary>
	private static double EaseOutCubic(double x)
	{
		double k = 1.0 - x;
		return 1.0 - k * k * k;
	}

	/// <summary>
	/// Equals 0 at x=0 and 1 at x=1 but overshoots in between. Example: x 0.8 gives k -0.2 and
	/// about 1.047.
	/// </summary>
	private static double EaseOutBack(double x)
	{
		double k = x - 1.0;
		return 1.0 + 2.70158 * k * k * k + 1.70158 * k * k;
	}

	private static void DrawFa(Graphics g, string text, System.Drawing.Font font, System.Drawing.Color color, System.Drawing.Rectangle r, bool center)
	{
		// Empty text or a fully transparent colour draws nothing, and no GDI objects are created.
		if (string.IsNullOrEmpty(text) || color.A == 0)
		{
			return;
		}
		using System.Drawing.StringFormat sf = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.DirectionRightToLeft | System.Drawing.StringFormatFlags.NoWrap);
		using System.Drawing.SolidBrush b = new System.Drawing.SolidBrush(color);
		// With right-to-left direction, Near aligns to the right edge. One line only, vertically
		// centred, with an ellipsis when it does not fit.
		sf.Alignment = (center ? System.Drawing.StringAlignment.Center : System.Drawing.StringAlignment.Near);
		sf.LineAlignment = System.Drawing.StringAlignment.Center;
		sf.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
		g.DrawString(text, font, b, new System.Drawing.RectangleF(r.X, r.Y, r.Width, r.Height), sf);
	}

	private void EnsureCardFonts()
	{
		string family = UiFontFamily();
		// The six card fonts are rebuilt only on first use or when the preferred installed family
		// changes.
		if (!(cardFontFamily == family) || cardSmall == null)
		{
			cardFontFamily = family;
			cardSmall = new System.Drawing.Font(family, 8.5f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
			cardValue = new System.Drawing.Font(family, 10.5f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
			cardBig = new System.Drawing.Font(family, 20f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
			cardTitle = new System.Drawing.Font(family, 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
			cardGreet = new System.Drawing.Font(family, 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
			cardTipSmall = new System.Drawing.Font(family, 9.5f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
		}
	}

	private System.Drawing.Font FitTopicFont(Graphics g, string text, int width)
	{
		// The cached font is reused while text, width and family all match. The cache owns it, so
		// callers must not dispose it.
		string key = text + "|" + width + "|" + cardFontFamily;
		if (topicFont != null && topicFontKey == key)
		{
			return topicFont;
		}
		float size = 12f;
		System.Drawing.Font candidate = new System.Drawing.Font(cardFontFamily, size, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
		// Shrinks from 12 pt in 0.5 pt steps until the single line fits or 8.5 pt is reached. At
		// 8.5 pt the text may still be too wide.
		while (size > 8.5f && g.MeasureString(text, candidate).Width > (float)width)
		{
			candidate.Dispose();
			size -= 0.5f;
			candidate = new System.Drawing.Font(cardFontFamily, size, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
		}
		// The previous cached font is disposed only after the new one is chosen.
		topicFont?.Dispose();
		topicFont = candidate;
		topicFontKey = key;
		return candidate;
	}

	private System.Drawing.Font FitTipFont(Graphics g, string text, System.Drawing.Rectangle r)
	{
		// Height also matters here, because the tip wraps within the rectangle's width.
		string key = text + "|" + r.Width + "|" + r.Height + "|" + cardFontFamily;
		if (tipFont != null && tipFontKey == key)
		{
			return tipFont;
		}
		float size = 14f;
		System.Drawing.Font candidate = new System.Drawing.Font(cardFontFamily, size, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
		using (System.Drawing.StringFormat sf = new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.DirectionRightToLeft))
		{
			// Measures wrapped right-to-left text at r.Width and shrinks from 14 pt toward 9 pt
			// until its height fits in r.
			while (size > 9f && g.MeasureString(text, candidate, r.Width, sf).Height > (float)r.Height)
			{
				candidate.Dispose();
				size -= 0.5f;
				candidate = new System.Drawing.Font(cardFontFamily, size, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
			}
		}
		tipFont?.Dispose();
		tipFont = candidate;
		tipFontKey = key;
		return candidate;
	}

	private System.Drawing.Font FitNameFont(Graphics g, string text, int width, float maxSize)
	{
		// The cache key is built from text, width and maxSize.
		string key = text + "|" + width + "|" + maxSize;
		if (nameFont != null && nameFontKey == key)
		{
			return nameFont;
		}
		float size = maxSize;
		System.Drawing.Font candidate = new System.Drawing.Font(cardFontFamily, size, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
		// Starts at the caller's maxSize and shrinks in 0.5 pt steps while wider than width,
		// stopping at 9 pt.
		while (size > 9f && g.MeasureString(text, candidate).Width > (float)width)
		{
			candidate.Dispose();
			size -= 0.5f;
			candidate = new System.Drawing.Font(cardFontFamily, size, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 178);
		}
		nameFont?.Dispose();
		nameFont = candidate;
		nameFontKey = key;
		return candidate;
	}
}
