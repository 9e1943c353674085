/*
 * Paints the main form's custom visuals, lays out its side menu, opens other forms from menu
 * clicks and shows background status checks. The tip card is painted by DrawTip, which calls
 * DrawTipButton, DrawFa and DrawFaWrap. DrawPageDots paints the page dots, and PaintInfoRow paints
 * the info rows. While painting, these methods write hit rectangles into fields (dotInfoRect,
 * dotTipRect, tipPrevRect, tipNextRect) and read the hover codes in tipHover. ApplyMenuSkin must
 * run before FitMenuButtons can do anything, because FitMenuButtons returns early while
 * menuButtons is null. The internet, mail-service and mail-log checks run on pool threads, with an
 * Interlocked flag keeping one check of each kind in flight. Their results return to the UI thread
 * only through RunOnUi.
 */
using ObvaVo.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Windows.Forms;
using BellaVan;
using BellaVan.Frm_Panel;
using BellaVan.Properties;


namespace BellaVan
{
    public partial class frmMain2 : frmJaltelin
    {
        /// <summary>
        /// Draws right-to-left text, centered both ways, with word-level ellipsis trimming. A
        /// shadow copy sits one pixel down and right. Empty text or a fully transparent color draws
        /// nothing.
        /// </summary>
        private static void DrawFaWrap(Graphics g, string text, Font font, Color color, Rectangle r)
        {
            if (string.IsNullOrEmpty(text) || color.A == 0) return;
            using (StringFormat fmt = new StringFormat(StringFormatFlags.DirectionRightToLeft))
            using (SolidBrush sb = new SolidBrush(color))
            {
                fmt.Alignment = StringAlignment.Center;
                fmt.LineAlignment = StringAlignment.Center;
                fmt.Trimming = StringTrimming.EllipsisWord;

                // The shadow takes 45% of the text alpha, so A=200 gives a shadow alpha of 90. It
                // is drawn first so the main text covers it.
                using (SolidBrush sh = new SolidBrush(Color.FromArgb((int)(color.A * 0.45), 0, 0, 0)))
                    g.DrawString(text, font, sh, new RectangleF(r.X + 1, r.Y + 1, r.Width, r.Height), fmt);

                g.DrawString(text, font, sb, new RectangleF(r.X, r.Y, r.Width, r.Height), fmt);
            }
        }

        /// <summary>
        /// Draws two pill-shaped page dots 7px above the card bottom. The active dot is 14px wide
        /// and yellow, and the other is 5px wide and white. Dot 0 sits right of center and dot 1
        /// left of it. With card Left=0, Width=300 and cardPage 0, cx=150: dot 0 starts at x=156
        /// and dot 1 at 150-6-5=139.
        /// </summary>
        private void DrawPageDots(Graphics g, Rectangle card, double alpha)
        {
            if (alpha <= 0) return;
            const float small = 5f, big = 14f;
            float y = card.Bottom - 7;
            float cx = card.Left + card.Width / 2f;
            for (int i = 0; i < 2; i++)
            {
                bool active = cardPage == i;
                float w = active ? big : small;
                float x = i == 0 ? cx + 6 : cx - 6 - w;
                RectangleF dr = new RectangleF(x, y - 2.5f, w, 5f);
                // Hover codes 3 and 4 belong to the two dots. Codes 1 and 2 are used by the tip
                // buttons in DrawTip.
                bool hot = tipHover == 3 + i;
                using (GraphicsPath path = RoundRect(Rectangle.Round(dr), 2))
                using (SolidBrush b = new SolidBrush(A(active ? Color.FromArgb(254, 240, 138) : Color.White, alpha * (active ? 0.95 : (hot ? 0.80 : 0.40)))))
                    g.FillPath(b, path);

                // The clickable zone is 5px wider than the dot on each side and is a 16px strip
                // ending at the card bottom. In the example above, dot 0's zone starts at x=151
                // and is 24px wide.
                Rectangle hit = new Rectangle((int)(x - 5), card.Bottom - 16, (int)w + 10, 16); //hit zone
                if (i == 0) dotInfoRect = hit; else dotTipRect = hit;
            }
        }

        /// <summary>
        /// Paints a rounded button whose fill and border get brighter when hot, then a chevron at
        /// one end and the caption over it. Every color is scaled by alpha through A.
        /// </summary>
        private void DrawTipButton(Graphics g, Rectangle r, string caption, bool pointsRight, bool hot, double alpha)
        {
            using (GraphicsPath path = RoundRect(r, 11))
            {
                using (SolidBrush b = new SolidBrush(A(Color.FromArgb(hot ? 90 : 42, 255, 255, 255), alpha)))
                    g.FillPath(b, path);
                using (Pen pen = new Pen(A(Color.FromArgb(hot ? 190 : 90, 255, 255, 255), alpha)))
                    g.DrawPath(pen, path);
            }

            // chevron pointing right at the right end, or left at the left end
            float yc = r.Y + r.Height / 2f;
            float ex = pointsRight ? r.Right - 13 : r.Left + 13; // chevron center
            // The sign of s flips the chevron. For pointsRight, s=-3 puts the arms at ex-3 and the
            // tip at ex+3, so it points right.
            float s = pointsRight ? -3f : 3f; // tip offset
            using (Pen ap = new Pen(A(Color.White, alpha), 1.8f))
            {
                ap.StartCap = ap.EndCap = LineCap.Round;
                ap.LineJoin = LineJoin.Round;
                g.DrawLines(ap, new[] { new PointF(ex + s, yc - 5), new PointF(ex - s, yc), new PointF(ex + s, yc + 5) });
            }

            // The caption rectangle is inset 4px on each side so the text stays clear of the
            // rounded ends.
            DrawFa(g, caption, cardValue, A(Color.White, alpha), new Rectangle(r.X + 4, r.Y, r.Width - 8, r.Height), true);
        }

        /// <summary>
        /// Paints the current marketing tip: icon, topic, divider, previous and next buttons, a
        /// counter and the wrapped body text. inAlpha comes from t over the 0 to 0.5 window.
        /// outAlpha comes from T minus tipChangeT over the 0 to 0.4 window. Both pass through Seg
        /// and then EaseOutCubic.
        /// </summary>
        private void DrawTip(Graphics g, Rectangle card, double t, double T)
        {
            // The modulo keeps any tipIndex inside the list. tips must hold at least one entry,
            // because a zero Count makes the modulo throw.
            MarketingTip tip = tips[tipIndex % tips.Count];
            int pad = 12;
            int x = card.Left + pad;
            int w = card.Width - pad * 2;

            double inAlpha = EaseOutCubic(Seg(t, 0, 0.5)); // show, at start
            double outAlpha = EaseOutCubic(Seg(T - tipChangeT, 0, 0.4)); // hide before next
            // The horizontal offset is 26*tipDir pixels when outAlpha is 0 and shrinks to 0 as
            // outAlpha reaches 1. For example, outAlpha 0.5 with tipDir 1 gives 13px.
            int dx = (int)((1 - outAlpha) * 26 * tipDir); // drift in show direction
            // Topic and body use the smaller of the two fades, so they fade both in and out. The
            // icon, divider, buttons and counter use inAlpha only, so they stay steady while one
            // tip is swapped for the next.
            double alpha = Math.Min(inAlpha, outAlpha);

            // tip icon: gold gradient disc with a light mark on top
            int top = card.Top + 8;
            // The icon sits at the right edge of the content area, matching the right-to-left
            // layout.
            Rectangle icon = new Rectangle(x + w - InfoIconSize, top, InfoIconSize, InfoIconSize);
            using (LinearGradientBrush gb = new LinearGradientBrush(icon,
                   A(Color.FromArgb(254, 240, 138), inAlpha), A(Color.FromArgb(245, 158, 11), inAlpha), 60f))
                g.FillEllipse(gb, icon);
            using (SolidBrush dim = new SolidBrush(A(Color.FromArgb(235, 255, 255, 255), inAlpha)))
            {
                g.FillEllipse(dim, icon.X + 7, icon.Y + 4, 8, 8);
                g.FillRectangle(dim, icon.X + 8, icon.Y + 13, 6, 3);
            }

            // The topic takes the width left after the icon and an 8px gap, and it drifts with dx
            // like the body.
            Rectangle topicRect = new Rectangle(x + dx, top, w - InfoIconSize - 8, InfoIconSize);
            DrawFa(g, tip.Topic, FitTopicFont(g, tip.Topic, topicRect.Width), A(Color.FromArgb(254, 240, 138), alpha), topicRect, false);

            using (Pen div = new Pen(A(Color.FromArgb(50, 255, 255, 255), inAlpha))) // divider
                g.DrawLine(div, x, top + 26, x + w, top + 26);

            const int BtnH = 24, BtnW = 78;
            // Buttons end 14px above the card bottom, which keeps them above the dots drawn at
            // Bottom-7.
            int by = card.Bottom - 14 - BtnH; // elements sit above the dots
            // The previous button sits on the right and the next button on the left. Both
            // rectangles are stored in fields for use outside painting.
            tipPrevRect = new Rectangle(x + w - BtnW, by, BtnW, BtnH);
            tipNextRect = new Rectangle(x, by, BtnW, BtnH);
            // Hover code 1 lights the previous button and 2 the next button.
            DrawTipButton(g, tipPrevRect, "قبلی", true, tipHover == 1, inAlpha);
            DrawTipButton(g, tipNextRect, "بعدی", false, tipHover == 2, inAlpha);

            // counter sits between the two buttons
            DrawFa(g, ToPersianDigits((tipIndex % tips.Count + 1) + " / " + tips.Count), cardTipSmall,
                   A(Color.FromArgb(214, 232, 255), inAlpha), //counter
                   new Rectangle(tipNextRect.Right + 4, by, tipPrevRect.Left - tipNextRect.Right - 8, BtnH),
                   true);

            // body: wraps and fills the space between the divider and the buttons
            Rectangle body = new Rectangle(x + dx, top + 30, w, Math.Max(20, by - 4 - (top + 30)));
            // The body starts 30px below the top and ends 4px above the buttons, with at least
            // 20px of height. FitTipFont picks the font for this rectangle before the text is
            // wrapped into it.
            DrawFaWrap(g, tip.Text, FitTipFont(g, tip.Text, body), A(Color.White, alpha), body);
        }

        /// <summary>
        /// Returns a new square ARGB bitmap of the given size with src scaled to fit and centered,
        /// keeping its aspect ratio and leaving transparent padding. For a 48x24 source at size 24,
        /// scale is 0.5, the image becomes 24x12 and it is drawn at y=6. src is not disposed here.
        /// </summary>
        private static Image FitIcon(Image src, int size)
        {
            Bitmap bmp = new Bitmap(size, size, PixelFormat.Format32bppArgb);
            float scale = Math.Min((float)size / src.Width, (float)size / src.Height);
            float w = src.Width * scale, h = src.Height * scale;
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                g.DrawImage(src, (size - w) / 2f, (size - h) / 2f, w, h);
            }
            return bmp;
        }

        // blue band on the right, faint top line and the row's info icon
        private void PaintInfoRow(object sender, PaintEventArgs e)
        {
            // sender must be a Control, or this cast throws.
            Control row = (Control)sender;
            using (SolidBrush band = new SolidBrush(Color.FromArgb(59, 130, 246)))
                e.Graphics.FillRectangle(band, row.Width - 4, 0, 4, row.Height);
            using (Pen line = new Pen(Color.FromArgb(40, 255, 255, 255)))
                e.Graphics.DrawLine(line, 0, 0, row.Width, 0);

            Image icon;
            // The icon is looked up by the row control itself. Rows with no entry, or a null
            // infoIcons, get only the band and the line.
            if (infoIcons != null && infoIcons.TryGetValue(row, out icon))
            {
                // This equals Width-35, placing the icon 9px into the 40px strip just left of the
                // 4px band.
                int x = row.Width - 4 - 40 + 9;
                int y = (row.Height - InfoIconSize) / 2;
                e.Graphics.DrawImage(icon, x, y, InfoIconSize, InfoIconSize);
            }
        }

        // tints an icon light blue; darker pixels get a slightly deeper blue
        private static Image TintLightBlue(Image src)
        {
            // The source is copied into a Bitmap so its pixels can be read. The copy is disposed
            // once the new bitmap is filled.
            Bitmap src32 = new Bitmap(src);
            Bitmap bmp = new Bitmap(src32.Width, src32.Height, PixelFormat.Format32bppArgb);
            for (int y = 0; y < src32.Height; y++)
                for (int x = 0; x < src32.Width; x++)
                {
                    Color c = src32.GetPixel(x, y);
                    // Fully transparent pixels are skipped and stay transparent in the new ARGB
                    // bitmap. Every other pixel keeps its own alpha.
                    if (c.A == 0) continue;
                    // The luma weights give v from 0 to 1, which maps brightness into 0.78 to 1. A
                    // black pixel becomes (122,181,215) and a white one (150,225,255), since the
                    // blue channel 270 is clamped to 255.
                    double v = (0.3 * c.R + 0.59 * c.G + 0.11 * c.B) / 255.0; // 0 dark -> 1 light
                    double bright = 0.78 + 0.22 * v;
                    bmp.SetPixel(x, y, Color.FromArgb(c.A,
                        (int)(125 * bright + 25), (int)(200 * bright + 25), (int)Math.Min(255, 250 * bright + 20)));
                }
            src32.Dispose();
            return bmp;
        }

        /// <summary>
        /// Alternates row colors, with even indexes getting a and odd indexes b, and gives every
        /// row the same text color.
        /// </summary>
        private static void StripeRows(Control[] rows, Color a, Color b, Color text)
        {
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i].BackColor = (i % 2 == 0) ? a : b;
                rows[i].ForeColor = text;
            }
        }

        /// <summary>
        /// Gives each menu button its icon and passes the buttons to Chain in the listed order. It
        /// then fills menuButtons and hooks resize, Activated and Shown. Layout, serial visibility
        /// and the first-focus rule all hang off these hooks.
        /// </summary>
        private void ApplyMenuSkin()
        {
            MenuButtonSkin.ApplyIcon(btnSaveSell, MenuIcons.Make("sell"));
            MenuButtonSkin.ApplyIcon(btnSaveBuy, MenuIcons.Make("buy"));
            MenuButtonSkin.ApplyIcon(btnMenuReturnSell, MenuIcons.Make("returnSell"));
            MenuButtonSkin.ApplyIcon(btnMenuReturnBuy, MenuIcons.Make("returnBuy"));
            MenuButtonSkin.ApplyIcon(btnSaveReceipt, MenuIcons.Make("receipt"));
            MenuButtonSkin.ApplyIcon(btnSavePay, MenuIcons.Make("pay"));
            MenuButtonSkin.ApplyIcon(btnOtherFactor, MenuIcons.Make("other"));
            MenuButtonSkin.ApplyIcon(btnBank, MenuIcons.Make("bank"));
            MenuButtonSkin.ApplyIcon(btnChek, MenuIcons.Make("check"));
            MenuButtonSkin.ApplyIcon(btnEdit, MenuIcons.Make("edit"));
            MenuButtonSkin.ApplyIcon(btnTools, MenuIcons.Make("tools"));
            MenuButtonSkin.ApplyIcon(btnDefinationAcc, MenuIcons.Make("define"));
            MenuButtonSkin.ApplyIcon(btnMenuPeople, MenuIcons.Make("people"));
            MenuButtonSkin.ApplyIcon(btnMenuProducts, MenuIcons.Make("product"));
            MenuButtonSkin.ApplyIcon(btnReport, MenuIcons.Make("report"));
            MenuButtonSkin.ApplyIcon(btnSerialManegment, MenuIcons.Make("serial"));
            MenuButtonSkin.ApplyIcon(button12, MenuIcons.Make("exit"));
            MenuButtonSkin.ApplyIcon(btnMenuAccounting, MenuIcons.Make("accounting"));
            MenuButtonSkin.Chain(btnSaveSell, btnSaveBuy, btnSaveReceipt, btnSavePay, btnReport, btnBank, btnMenuAccounting,
                                 btnChek, btnMenuPeople, btnMenuProducts, btnDefinationAcc, btnMenuReturnSell, btnMenuReturnBuy,
                                 btnOtherFactor, btnEdit, btnSerialManegment, btnTools, button12);
            // This array uses the same order as the Chain call. Until it is set, FitMenuButtons
            // returns at once.
            menuButtons = new Control[]
            {
                btnSaveSell, btnSaveBuy, btnSaveReceipt, btnSavePay, btnReport, btnBank, btnMenuAccounting,
                btnChek, btnMenuPeople, btnMenuProducts, btnDefinationAcc, btnMenuReturnSell, btnMenuReturnBuy,
                btnOtherFactor, btnEdit, btnSerialManegment, btnTools, button12,
            };
            // buttons are sized to the panel height, so no scrollbars by default
            splitContainer2.Panel1.AutoScroll = false;
            // Each panel resize refits the buttons to the new height.
            splitContainer2.Panel1.Resize += (o, e) => FitMenuButtons();
            ApplyPeopleProductButtons();
            ApplySerialManagementVisibility();
            // Rerunning on Activated lets a changed setting show up when the user returns to this
            // window.
            Activated += (o, e) => ApplySerialManagementVisibility();
            Shown += (o, e) =>
            {
                // The slides timer starts only when the form is first shown, not at construction.
                StartLearningSlidesTimer();
                // main menu starts focused on its first button
                if (pnlMenu.Visible && splitContainer2.Visible && btnSaveSell.Visible)
                {
                    // Setting ActiveControl as well as calling Focus makes the first button the
                    // form's active control even if Focus alone does not take.
                    ActiveControl = btnSaveSell;
                    btnSaveSell.Focus();
                }
            };
        }

        // first show after 30 s, then the timer stops for the session
        private void StartLearningSlidesTimer()
        {
            // When auto-show is disabled no timer is created, so nothing has to be stopped or
            // disposed on close.
            if (frmLearningSlides.AutoShowDisabled)
                return; // automatic show turned off
            learningSlidesTimer = new Timer();
            // The first tick comes 30000 ms after start.
            learningSlidesTimer.Interval = 30000;
            learningSlidesTimer.Tick += (o, e) =>
            {
                // not while another window is active — retry in 5 s
                if (Form.ActiveForm != this || !this.CanFocus)
                {
                    // The interval stays 5000 ms from here on, so retries keep coming every 5 s
                    // until the form is active again.
                    learningSlidesTimer.Interval = 5000;
                    return;
                }
                // The timer is stopped before ShowDialog, so no further tick arrives while the
                // dialog is open and the slides appear once per session.
                learningSlidesTimer.Stop();
                using (frmLearningSlides learnSlides = new frmLearningSlides(frmLearningSlides.NextIndex))
                    learnSlides.ShowDialog(this);
            };
            learningSlidesTimer.Start();
            // The timer is disposed when the form closes.
            FormClosed += (o, e) => learningSlidesTimer.Dispose();
        }

        // Serial-number management is switchable from the advanced settings
        internal void ApplySerialManagementVisibility()
        {
            bool on = false;
            // Any exception reading the option leaves the serial button hidden.
            try { on = clsOption.ShowSerialManagement; } catch { /* no row yet → hidden */ }
            serialMenuVisible = on;
            btnSerialManegment.Visible = on;
            // The button count changed, so the row heights are refit.
            FitMenuButtons();
        }

        // panel levels 3/4 (public + organization): label = administration / service;
        // there the people and product buttons show only for store 1
        private void ApplyPeopleProductButtons()
        {
            // Program types 3 and 4 switch the menu to its budget wording and branch rules.
            bool budget = (Program.int_Program_Type == 3) || (Program.int_Program_Type == 4);
            btnMenuPeople.Text = budget ? "معرفی ادارات" : "معرفی حساب‌ها و اشخاص";
            btnMenuProducts.Text = budget ? "معرفی خدمت" : "معرفی کالا";
            // In budget mode only store 1 sees the people and product buttons. In other modes they
            // are always shown.
            bool allBranches = !budget || clsPublic.StoreId == 1;
            btnMenuPeople.Visible = allBranches;
            btnMenuProducts.Visible = allBranches;
            // The Pishkhan edition's own buttons and title; the ordinary edition takes the name its login shows.
            pnlPishKhan.Visible = budget;
            // The title is set only outside budget mode.
            if (!budget) lblTitr.Text = "نرم افزار آی حساب";
            FitMenuButtons();
        }

        private void btnMenuPeople_Click(object sender, EventArgs e)
        {
            frmCustomer f = new frmCustomer();
            f.StartPosition = FormStartPosition.CenterScreen;
            // Shown with this form as owner, without blocking it.
            f.Show(this); // non-modal
        }

        private void btnMenuProducts_Click(object sender, EventArgs e)
        {
            frmProduct f = new frmProduct();
            f.Show(this);
        }

        // hidden buttons take no row; recompute every time visibility may flip
        private bool MenuButtonTakesRoom(Control b)
        {
            // The serial button is judged by the serialMenuVisible flag rather than its Visible
            // property. The other menu buttons are judged by Visible.
            if (b == btnSerialManegment) return serialMenuVisible;
            if ((b == btnMenuPeople || b == btnMenuProducts) && !b.Visible) return false;
            return true;
        }

        // every button equal height, fills panel height exactly; falls back to
        // 36px buttons with AutoScroll if they wouldn't fit
        private void FitMenuButtons()
        {
            // Nothing is laid out until ApplyMenuSkin has filled menuButtons.
            if (menuButtons == null) return;
            int count = 0;
            foreach (Control b in menuButtons) if (MenuButtonTakesRoom(b)) count++;
            // Side buttons share the panel height, so they join the count.
            foreach (Control b in sideButtons) if (SideButtonTakesRoom(b)) count++;
            int h = splitContainer2.Panel1.ClientSize.Height;
            if (count == 0 || h <= 0) return;
            // With h=700 and count=18, baseH is 38 and extra is 16. The first 16 buttons get 39px
            // and the last two 38px, totaling exactly 700.
            int baseH = h / count, extra = h - baseH * count;
            // Below 36px per button the panel switches to scrolling. For h=500 and 18 buttons,
            // baseH would be 27, so 36 is used and the scroll height becomes 648.
            bool overflow = baseH < 36;
            if (overflow) { baseH = 36; extra = 0; }
            splitContainer2.Panel1.AutoScroll = overflow;
            if (overflow) splitContainer2.Panel1.AutoScrollMinSize = new Size(0, baseH * count);

            // re-space without Controls.Clear (keeps designer / serial handlers)
            splitContainer2.Panel1.SuspendLayout();
            // Side buttons that take room are appended after the menu buttons. The loop below
            // still skips menu buttons that take no room.
            var all = new List<Control>(menuButtons);
            all.AddRange(sideButtons.Where(b => SideButtonTakesRoom(b)));
            foreach (Control b in all)
            {
                if (!MenuButtonTakesRoom(b)) continue;
                b.Height = baseH + (extra > 0 ? 1 : 0);
                if (extra > 0) extra--;
            }
            // Passing true performs the layout held back since SuspendLayout, so the new heights
            // take effect at once.
            splitContainer2.Panel1.ResumeLayout(true);
        }

        private void RemoveTabPage()
        {
            foreach (TabPage tp in tabControl1.TabPages)
            {
                tabControl1.TabPages.Remove(tp);
            }
        }

        private void btnReport_Click(object sender, EventArgs e)
        {
            frm_Panel_Account_Report frmReport = new frm_Panel_Account_Report();
            frmReport.Show(this);
        }

        private void btnTools_Click(object sender, EventArgs e)
        {
            frm_Tools_Panel frmTools = new frm_Tools_Panel();
            frmTools.Show(this);
        }

        private void btnService_Click(object sender, EventArgs e)
        {
            // pnlMain is emptied, then the services form is hosted inside it. TopLevel must be
            // false before a Form can be added to another control's Controls.
            pnlMain.Controls.Clear();
            frm_Services_Panel f = new frm_Services_Panel();
            f.TopLevel = false;
            pnlMain.Controls.Add(f);
            f.Show();
        }

        private void btnDefination_Click(object sender, EventArgs e)
        {
            // pnlMain is emptied, and the definition panel then opens as a separate window owned
            // by this form.
            pnlMain.Controls.Clear();
            frm_Difinition_Panel f = new frm_Difinition_Panel();
            f.Show(this);
        }

        private void panel4_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                try { ReleaseCapture(); } catch (TypeLoadException) { return; } // no user32 under Mono: the window is not dragged
                // Sending WM_NCLBUTTONDOWN with hit-test 2 (HTCAPTION) makes Windows treat the
                // press as a title-bar drag, so dragging panel4 moves the whole form.
                SendMessage(Handle, WM_NCLBUTTONDOWN, 2, 0);
            }
        }

        private void panel4_Paint(object sender, PaintEventArgs e)
        {
            // The gradient spans the form's client size rather than panel4's, and the panel shows
            // the part that falls inside its own bounds.
            Rectangle rect = new Rectangle(0, 0, this.ClientSize.Width, this.ClientSize.Height);
            using (var brush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, Color.CornflowerBlue, Color.Cornsilk, System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal))
            {
                e.Graphics.FillRectangle(brush, rect);
            }
        }

        private void pictureBox3_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void frmMain2_Paint(object sender, PaintEventArgs e)
        {
        }

        private void pictureBox2_Paint(object sender, PaintEventArgs e)
        {
        }

        private void button3_Click(object sender, EventArgs e)
        {

        }

        private void btnSendMessageToFactory_Click(object sender, EventArgs e)
        {
        }

        private void btnBayganieMadarek_Click(object sender, EventArgs e)
        {
            // The menu opens just below the button, aligned to its left edge.
            contextMenuStrip1.Show(btnBayganieMadarek, new Point(0, btnBayganieMadarek.Height), ToolStripDropDownDirection.BelowRight);
        }

        private void btnSerilaExit_Click(object sender, EventArgs e)
        {
            // Opens the serial form with Serial_Type.Khoroj. The entry handler below passes
            // Serial_Type.Vorod.
            frmEntryAndExitSerial frm = new frmEntryAndExitSerial(clsPublic.Serial_Type.Khoroj);
            frm.Show();
        }

        private void btnSerialEntry_Click(object sender, EventArgs e)
        {
            frmEntryAndExitSerial frm = new frmEntryAndExitSerial(clsPublic.Serial_Type.Vorod);
            frm.Show();
        }

        private void btnReportExitSerial_Click(object sender, EventArgs e)
        {
        }

        private void btnProduct_Click(object sender, EventArgs e)
        {
        }

        private void btnCustomer_Click(object sender, EventArgs e)
        {
        }

        private void btnRepository_Click(object sender, EventArgs e)
        {
        }

        private void btnProductGroup_Click(object sender, EventArgs e)
        {
        }

        private void btnFactory_Click(object sender, EventArgs e)
        {
        }

        private void btnTools1_Click(object sender, EventArgs e)
        {
        }

        private void btnReportentryAndExitSerial_Click(object sender, EventArgs e)
        {
        }

        private void btnReportEntrySerial_Click(object sender, EventArgs e)
        {
        }

        private void btnReportExistSerial_Click(object sender, EventArgs e)
        {
        }

        private void btnContactUs_Click(object sender, EventArgs e)
        {
        }

        private void btnConnectFromInternet_Click(object sender, EventArgs e)
        {
        }

        private void btnLearning_Click(object sender, EventArgs e)
        {
        }

        private void btnFindSerial_Click(object sender, EventArgs e)
        {
        }

        private void btnRasGirieChek_Click(object sender, EventArgs e)
        {
        }

        private void btnAnbarGardani_Click(object sender, EventArgs e)
        {
        }

        private void btnOtherReport_Click(object sender, EventArgs e)
        {
        }

        private void mnuDocumentTitle_Click(object sender, EventArgs e)
        {
            new frmArchive().Show();
        }

        private void mnuAddDocument_Click(object sender, EventArgs e)
        {
            new frmArchiveDetails().Show();
        }

        private void mnuEditdocument_Click(object sender, EventArgs e)
        {
            // The edit menu opens the same details form as the add menu, but with Tag set to
            // "edit".
            new frmArchiveDetails { Tag = "edit" }.Show();
        }
        private void mnuDocumentList_Click(object sender, EventArgs e)
        {
            new frmArchiveList().Show();
        }
        private void bynExit_Click(object sender, EventArgs e)
        {
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // No blocking checks on the UI thread; one check in flight at a time.
            if (System.Threading.Interlocked.CompareExchange(ref statusCheckRunning, 1, 0) != 0)
                return;

            // Internet is probed every 8th tick; the email-service
            // state is a cheap local check each tick.
            bool checkInternet = (System.Threading.Interlocked.Increment(ref statusTickCount) % 8) == 1;
            // The checks run on a pool thread so that the service query and the up-to-5 s web
            // probe never block the UI.
            System.Threading.ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    int emailState = ReadEmailServiceState();
                    // On ticks without a probe, internet stays null, and ShowConnectionStatus then
                    // keeps the previous internet state.
                    bool? internet = checkInternet ? (bool?)HasInternet() : null;
                    // The result goes back through RunOnUi, which drops it if the form is disposed
                    // or has no handle.
                    RunOnUi(() => ShowConnectionStatus(internet, emailState));
                }
                finally
                {
                    // The flag is cleared in finally, so an exception in a check cannot block
                    // every later tick.
                    System.Threading.Interlocked.Exchange(ref statusCheckRunning, 0);
                }
            });
        }

        /// <summary>
        /// A background status check can finish after Close() began
        /// or after the window is gone — result callbacks then touch
        /// disposed controls and crash the process. Marshal back to
        /// the UI thread only while the form can still accept that.
        /// </summary>
        private void RunOnUi(MethodInvoker action)
        {
            // BeginInvoke needs a live window handle, so a result arriving before the handle
            // exists or after disposal is dropped.
            if (this.IsDisposed || !this.IsHandleCreated)
                return;
            try { this.BeginInvoke(action); }
            catch (InvalidOperationException) { /* handle released mid-call */ }
        }

        private void ShowConnectionStatus(bool? internet, int emailState)
        {
            // A null internet value means no probe ran this tick. The label only changes when the
            // state actually flips.
            if (internet.HasValue && internet != lastInternetState)
            {
                lastInternetState = internet;
                bolInternetConnection = internet.Value;
                if (internet.Value)
                {
                    // Each status image is fetched from Resources once and then reused from its
                    // field on later changes.
                    lblInternet.Image = imgInternetOk ?? (imgInternetOk = Resources.earth_connection2);
                    lblInternet.ForeColor = Color.Chartreuse;
                }
                else
                {
                    lblInternet.Image = imgInternetFail ?? (imgInternetFail = Resources.earth_delete2);
                    lblInternet.ForeColor = Color.IndianRed;
                }
            }

            if (emailState != lastEmailServiceState)
            {
                lastEmailServiceState = emailState;
                // The three states 0, 1 and 2 all fit in the byte field.
                bytEmailServiceStatuse = (byte)emailState;
                if (emailState == 1)
                    lblEmailServiceStatus.Image = imgMailRunning ?? (imgMailRunning = Resources.mail_preferences1);
                else if (emailState == 2)
                    lblEmailServiceStatus.Image = imgMailStopped ?? (imgMailStopped = Resources.mail_lock1);
                else
                    lblEmailServiceStatus.Image = imgMailMissing ?? (imgMailMissing = Resources.mail_delete1);
            }
        }

        /// <summary>
        /// Mail service state: 0 not installed, 1 running, 2 not running.
        /// </summary>
        private static int ReadEmailServiceState()
        {
            try
            {
                // Reading Status of a service that does not exist throws, and the catch below
                // turns that into state 0. Any other failure also reads as 0.
                using (ServiceController sc = new ServiceController("SendEmailNorrora"))
                    return sc.Status == ServiceControllerStatus.Running ? 1 : 2;
            }
            catch (Exception)
            {
                return 0; //service not installed
            }
        }

        private static bool HasInternet()
        {
            // The cheap local check goes first, so with no network the web probe is skipped.
            if (!NetworkInterface.GetIsNetworkAvailable())
                return false;
            try
            {
                // A HEAD request to a fixed endpoint counts as online only if a response arrives
                // within 5 s. Error statuses, timeouts and all other exceptions return false.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://www.google.com/generate_204");
                request.Method = "HEAD";
                request.Timeout = 5000;
                request.ReadWriteTimeout = 5000;
                using (request.GetResponse())
                    return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Finds the newest matching entry in the mail sender's event log and shows its message in
        /// lblLog. Calls made while a read is running are dropped. Once the log is found missing,
        /// mailLogMissing stays true, so every later call returns at once.
        /// </summary>
        private void ReadSendMailLog()
        {
            // Off the UI thread (single-flight): opening the event log reads
            // it from the top and can block the form for a long time.
            if (mailLogMissing || System.Threading.Interlocked.CompareExchange(ref mailLogRunning, 1, 0) != 0)
                return;

            System.Threading.ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    if (!EventLog.Exists("NorroraEmailSender"))
                    {
                        mailLogMissing = true;
                        return;
                    }

                    string message = null;
                    using (EventLog eventLog = new EventLog("NorroraEmailSender"))
                    {
                        EventLogEntryCollection entries = eventLog.Entries;
                        int last = entries.Count - 1;
                        // The scan runs newest first and stops after MailLogScanLimit entries.
                        // With 1000 entries and a limit of 50, it checks indexes 999 down to 950.
                        for (int i = last; i >= 0 && i > last - MailLogScanLimit; i--)
                        {
                            EventLogEntry entry = entries[i];
                            // Only entries with that source and event ID 0 count. The first match,
                            // which is the newest, ends the scan.
                            if (entry.Source == "NorroraEmailSender" && entry.EventID == 0)
                            {
                                message = entry.Message;
                                break;
                            }
                        }
                    }

                    // The label is updated only when the message differs from the last one shown.
                    // lastMailLogText is written here on the pool thread.
                    if (message != null && message != lastMailLogText)
                    {
                        lastMailLogText = message;
                        RunOnUi(() => lblLog.Text = message);
                    }
                }
                catch (Exception)
                {
                    // access problems — the log strip simply keeps its
                    // previous text and retries next time
                }
                finally
                {
                    // The flag is cleared in finally, so the next call can run even after a
                    // failure or the early return for a missing log.
                    System.Threading.Interlocked.Exchange(ref mailLogRunning, 0);
                }
            });
        }
    }
}
