/*
 * A Windows Forms dialog that records a customer's payment against one installment plan. OnLoad
 * reads the settings and the plan, fills four summary tiles, proposes the amount now due and the
 * late penalty, and previews how the amount would be split across rows. Editing the amount,
 * penalty, checkbox, preview mode or date reruns that preview. Saving checks input and access,
 * opens a receipt form inside Core.Db.Save, records the receipt with the chosen surplus mode,
 * reports the outcome and closes with OK. The placed and saved flags stop setup from running twice
 * and stop a second save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
	public class frmInstallmentReceive : frmJaltelin
	{
		/// <summary>
		/// Key of the plan to load; after a save the plan is reloaded through plan.PlanID.
		/// </summary>
		private readonly long planId;

		/// <summary>
		/// Null until OnLoad loads it; every handler that reads it checks for null first, except
		/// FillTiles, which runs only after OnLoad's null check.
		/// </summary>
		private Classes.InstallmentPlanInfo plan;

		/// <summary>
		/// Loaded in the same try block before the plan, so a non-null plan means LoadSettings
		/// returned without throwing.
		/// </summary>
		private Classes.InstallmentSettings settings;

		/// <summary>
		/// Makes the one-time setup in OnLoad run only on the first load.
		/// </summary>
		private bool placed;

		/// <summary>
		/// Set only after a successful save; SaveReceipt returns at once when it is set, so the F2
		/// key and the button cannot record the same receipt twice.
		/// </summary>
		private bool saved;

		private TextBox txtAmount;

		private TextBox txtPenalty;

		private ObvaVo.Windows.Forms.MaskedTextBox mskDate;

		private CheckBox chkPenalty;

		private DataGridView grid;

		private Label lblPreview;

		private Label lblMessage;

		private Button btnSave;

		private Button btnCancel;

		private ComboBox cmbPreviewMode;

		/// <summary>مبلغ واقعاً دریافت‌شده</summary>
		public decimal Received { get; private set; }

		/// <summary>
		/// Value labels of the four tiles, filled through Tile's out parameters: index 0 is the
		/// customer, 1 the remaining balance, 2 the overdue amount, 3 the next installment.
		/// </summary>
		private Label[] tileValue = new Label[4];

		private Label[] tileNote = new Label[4];

		/// <summary>
		/// Sizes the window to the screen's working area, with a cap: a 1366×728 area gives
		/// 980×688, and the minimum size is 860×600.
		/// </summary>
		public frmInstallmentReceive(long planId)
		{
			this.planId = planId;
			ModernFields = false;
			KeyPreview = true;
			Text = "دریافت قسط";
			var area = Screen.PrimaryScreen.WorkingArea;
			ClientSize = new Size(Math.Min(980, area.Width - 20), Math.Min(720, area.Height - 40));
			MinimumSize = new Size(860, 600);
			StartPosition = FormStartPosition.CenterParent;
			BackColor = CheckFormKit.PageBack;
			ShowInTaskbar = false;
			MinimizeBox = false;
			RightToLeft = RightToLeft.Yes;
			BuildLayout();
			FormStyler.StyleShell(this);
		}

		private void BuildLayout()
		{
			txtAmount = InstallmentUi.MoneyBox();
			chkPenalty = InstallmentUi.Check("ثبت جریمه تأخیر (از همین مبلغ)", false);

			var info = new TableLayoutPanel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, RightToLeft = RightToLeft.Yes, ColumnCount = 4, RowCount = 1, Margin = new Padding(0) };
			for (int i = 0; i < 4; i++) { info.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F)); }
			info.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			string[] tiles = { "طرف حساب", "مانده اقساط", "معوق تا امروز", "قسط بعدی" };
			// The last argument is true only for the remaining-balance tile.
			for (int i = 0; i < 4; i++) { info.Controls.Add(InstallmentUi.Tile(tiles[i], out tileValue[i], out tileNote[i], i == 1), i, 0); }
			tileValue[0].Font = CheckFormKit.Bold(10.5F);

			// --- کارت مبلغ دریافت ---
			var amountCard = InstallmentUi.Card("مبلغ دریافت");
			// This local shadows the grid field, so the later lines use this.grid to reach the
			// installment table.
			var grid = InstallmentUi.FieldGrid(amountCard, 4, 1);
			this.txtAmount.Font = CheckFormKit.Bold(12F);
			this.mskDate = InstallmentUi.DateBox();
			this.txtPenalty = InstallmentUi.MoneyBox();
			// PreviewMode and OnLoad convert between combo index and enum value as value = index +
			// 1, so the item order here must follow the enum values of these three modes.
			this.cmbPreviewMode = InstallmentUi.Combo(new[] { Classes.InstallmentCalc.SurplusName(Classes.InstallmentSurplus.NextInOrder), Classes.InstallmentCalc.SurplusName(Classes.InstallmentSurplus.LastBackward), Classes.InstallmentCalc.SurplusName(Classes.InstallmentSurplus.Spread) });
			InstallmentUi.Field(grid, "مبلغ دریافتی", this.txtAmount, 0, 0, 1);
			InstallmentUi.Field(grid, "تاریخ دریافت", this.mskDate, 1, 0, 1);
			InstallmentUi.Field(grid, "جریمه تأخیر تا تاریخ دریافت", this.txtPenalty, 2, 0, 1);
			InstallmentUi.CheckCell(grid, 3, 0, 1, this.chkPenalty);

			// --- دکمه‌های سریع ---
			var quick = new FlowLayoutPanel
			{
				Dock = DockStyle.Fill,
				FlowDirection = FlowDirection.LeftToRight,
				RightToLeft = RightToLeft.Yes,
				BackColor = CheckFormKit.PageBack,
				Padding = new Padding(4, 6, 4, 0),
				Margin = new Padding(0),
			};
			var btnDue = new KitButton("اقساط سررسیدشده", null, "\uE787", false, InstallmentUi.Accent) { Width = 170 };
			var btnNext = new KitButton("قسط بعدی", null, "\uE72A", false, InstallmentUi.Accent) { Width = 130 };
			var btnAll = new KitButton("تسویه کامل", null, "\uE73E", false, InstallmentUi.Accent) { Width = 130 };
			btnDue.Click += (s, e) => SetAmount(DueNow());
			// Fills in zero when no plan is loaded or no installment is still open.
			btnNext.Click += (s, e) => SetAmount(this.plan == null || this.plan.NextOpen == null ? 0 : this.plan.NextOpen.Remaining);
			btnAll.Click += (s, e) => SetAmount(this.plan == null ? 0 : this.plan.Remaining);
			var lblMode = new Label { Text = "پیش‌نمایش مازاد:", AutoSize = true, Margin = new Padding(18, 12, 4, 0), ForeColor = CheckFormKit.Muted, Font = CheckFormKit.Regular(8.75F) };
			this.cmbPreviewMode.Width = 240;
			this.cmbPreviewMode.Margin = new Padding(0, 6, 0, 0);
			quick.Controls.AddRange(new Control[] { btnDue, btnNext, btnAll, lblMode, this.cmbPreviewMode });

			// --- کارت تقسیم مبلغ ---
			var split = CheckFormKit.Card("تقسیم مبلغ بین اقساط", this.lblPreview = new Label(), InstallmentUi.Accent);
			this.lblPreview.Width = 520;
			this.grid = CheckFormKit.Grid();
			InstallmentUi.NumberColumn(this.grid, "clmNo", "قسط", 50);
			InstallmentUi.NumberColumn(this.grid, "clmDue", "سررسید", 95);
			InstallmentUi.NumberColumn(this.grid, "clmDays", "وضعیت", 120);
			InstallmentUi.NumberColumn(this.grid, "clmAmount", "مبلغ قسط", 120);
			InstallmentUi.NumberColumn(this.grid, "clmPaid", "پرداخت قبلی", 120);
			InstallmentUi.NumberColumn(this.grid, "clmThis", "این دریافت", 120);
			InstallmentUi.NumberColumn(this.grid, "clmAfter", "مانده بعد از دریافت", 130).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.grid.Columns["clmThis"].DefaultCellStyle.Font = CheckFormKit.Bold(9.25F);
			this.grid.Columns["clmThis"].DefaultCellStyle.ForeColor = InstallmentUi.PaidColor;
			CheckFormKit.CardBody(split).Controls.Add(this.grid);

			var form = new TableLayoutPanel
			{
				Dock = DockStyle.Fill,
				BackColor = CheckFormKit.PageBack,
				ColumnCount = 1,
				RowCount = 4,
				Padding = new Padding(10, 6, 10, 0),
			};
			form.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			form.RowStyles.Add(new RowStyle(SizeType.Absolute, 92F));
			form.RowStyles.Add(new RowStyle(SizeType.Absolute, 122F));
			form.RowStyles.Add(new RowStyle(SizeType.Absolute, 52F));
			form.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			form.Controls.Add(info, 0, 0);
			form.Controls.Add(amountCard, 0, 1);
			form.Controls.Add(quick, 0, 2);
			form.Controls.Add(split, 0, 3);
			this.Controls.Add(form);

			this.lblMessage = new Label();
			this.btnSave = CheckFormKit.NewButton("ادامه و ثبت سند دریافت" + Environment.NewLine + "(F2)", true);
			this.btnSave.Name = "btnSaveInstallmentReceive";
			this.btnSave.Width = 200;
			this.btnSave.Click += (s, e) => SaveReceipt();
			this.btnCancel = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)", false);
			this.btnCancel.Name = "btnCancelInstallmentReceive";
			this.btnCancel.Width = 130;
			this.btnCancel.Click += (s, e) => this.Close();
			var footer = CheckFormKit.Footer(lblMessage, new[] { this.btnSave, this.btnCancel });
			this.Controls.Add(footer);
			var banner = CheckFormKit.Banner(
				"دریافت قسط",
				"مبلغ اول به اقساط سررسیدشده می‌رسد؛ اگر بیشتر باشد پرسیده می‌شود مازاد از کجا کسر شود   •   F2 ادامه و ثبت سند دریافت",
				"\uE896",
				InstallmentUi.Accent);
			this.Controls.Add(banner);
			var actions = clsDocActions.AttachFooter(this, footer, this.btnCancel, this.btnSave);
			actions.Accent = InstallmentUi.Accent;
			// Gives descriptive text only for the save button and an empty string for any other
			// button.
			actions.Describe = b => ReferenceEquals(b, btnSave) ? "باز کردن فرم دریافت وجه و ثبت تقسیم مبلغ بین اقساط" : "";
			CheckFormKit.AddBannerActions(banner, actions);
			// One handler shared by the inputs, so any change to the split's inputs redraws the
			// table and the summary.
			EventHandler preview = (s, e) => Preview();
			this.txtAmount.TextChanged += preview;
			this.txtPenalty.TextChanged += preview;
			this.chkPenalty.CheckedChanged += preview;
			this.cmbPreviewMode.SelectedIndexChanged += preview;
			// A date change first recomputes the penalty, which fires the penalty box and checkbox
			// handlers, then previews again so the final redraw uses the new date and penalty
			// together.
			this.mskDate.TextChanged += (s, e) => { UpdatePenalty(); Preview(); };
		}

		protected override void OnLoad(EventArgs e)
		{
			if (!this.placed)
			{
				this.placed = true;
				try
				{
					this.settings = Classes.clsInstallment.LoadSettings();
					this.plan = Classes.clsInstallment.LoadPlan(this.planId);
				}
				catch (Exception ex)
				{
					clsErrorLog.Write(ex, "بارگذاری دریافت قسط");
				}
				// When loading failed or found nothing, the user is told and Close is queued with
				// BeginInvoke so it runs after the load event has finished; base.OnLoad is still
				// called.
				if (this.plan == null)
				{
					AppMessageBox.Show(this, "پرونده اقساط پیدا نشد.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
					BeginInvoke(new Action(Close));
					base.OnLoad(e);
					return;
				}
				// Under Ask the combo keeps its default; otherwise the stored mode selects its
				// item, for example a mode value of 2 selects index 1, and Math.Max keeps the
				// index from going below 0.
				if (this.settings.Surplus != Classes.InstallmentSurplus.Ask)
				{
					this.cmbPreviewMode.SelectedIndex = Math.Max(0, (int)this.settings.Surplus - 1);
				}
				// The date is set first because DueNow and UpdatePenalty both read PayDate.
				clsDateInput.SetDate(this.mskDate, clsPublic.DefaultInputDate);
				FillTiles();
				SetAmount(DueNow());
				UpdatePenalty();
				Preview();
			}
			base.OnLoad(e);
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// Focus and selection are skipped when the plan failed to load, since the form is
			// already closing.
			if (this.plan != null)
			{
				txtAmount.Focus();
				txtAmount.SelectAll();
			}
		}

		#region مبلغ و تاریخ

		private DateTime PayDate
		{
			get
			{
				DateTime result;
				// Falls back to the default input date while the mask is incomplete, so the
				// preview still works during typing; SaveReceipt itself refuses an unreadable
				// date.
				return InstallmentUi.ReadDate(this.mskDate, out result) ? result : clsPublic.DefaultInputDate;
			}
		}

		/// <summary>
		/// مبلغ اقساط سررسیدشده تا تاریخ دریافت؛ اگر قسط سررسیدشده‌ای نیست، مانده قسط بعدی
		/// </summary>
		private decimal DueNow()
		{
			if (this.plan == null) { return 0; }
			var date = PayDate.Date;
			// Adds up the remaining balance of each unpaid row due on or before the pay date; for
			// example rows with 100 left due yesterday and 40 left due today give 140 for a
			// payment dated today.
			decimal due = this.plan.Rows.Where(r => !r.IsPaid && r.DueDate.Date <= date).Sum(r => r.Remaining);
			if (due > 0) { return due; }
			var next = this.plan.NextOpen;
			return next == null ? 0 : next.Remaining;
		}

		private void SetAmount(decimal value)
		{
			InstallmentUi.SetMoney(this.txtAmount, value);
			this.txtAmount.Focus();
			// The caret is moved to the end so the user's typing extends the amount instead of
			// replacing it.
			this.txtAmount.SelectionStart = this.txtAmount.Text.Length;
		}

		/// <summary>جریمه تجمیعی روی باقیمانده اقساط تا تاریخ دریافت؛ با تغییر تاریخ به‌روز می‌شود</summary>
		private void UpdatePenalty()
		{
			if (this.plan == null) { return; }
			// Sums each row's penalty at the pay date, so moving the date changes the total.
			decimal total = this.plan.Rows.Sum(r => r.PenaltyOn(PayDate));
			InstallmentUi.SetMoney(this.txtPenalty, total);
			// Both penalty controls are disabled when the plan's penalty mode is None.
			this.chkPenalty.Enabled = this.txtPenalty.Enabled = (Classes.InstallmentPenalty)this.plan.PenaltyMode != Classes.InstallmentPenalty.None;
			// The box is ticked whenever the total is above zero, even when disabled; the Penalty
			// property ignores it in that case.
			this.chkPenalty.Checked = total > 0;
		}

		#endregion

		#region نمایش مانده

		/// <summary>
		/// Uses the default input date instead of PayDate, so the tiles do not change when the user
		/// edits the pay date.
		/// </summary>
		private void FillTiles()
		{
			var today = clsPublic.DefaultInputDate;
			this.tileValue[0].Text = (this.plan.CustomerName ?? "").Trim();
			this.tileNote[0].Text = clsDigits.Convert("فاکتور " + this.plan.InvoiceNumber + " • پرونده " + this.plan.PlanNumber);

			this.tileValue[1].Text = Classes.clsInstallment.Money(this.plan.Remaining);
			this.tileNote[1].Text = clsDigits.Convert(this.plan.PaidCount + " از " + this.plan.Rows.Count + " قسط پرداخت شده");

			decimal overdue = this.plan.OverdueAmount(today);
			this.tileValue[2].Text = Classes.clsInstallment.Money(overdue);
			this.tileValue[2].ForeColor = overdue > 0 ? InstallmentUi.OverdueColor : CheckFormKit.Ink;
			this.tileNote[2].Text = overdue > 0 ? clsDigits.Convert(this.plan.OverdueCount(today) + " قسط، بیشترین تأخیر " + this.plan.MaxDaysLate(today) + " روز") : "قسط معوقی نیست";

			var next = this.plan.NextOpen;
			this.tileValue[3].Text = next == null ? "-" : Classes.clsInstallment.Money(next.Remaining);
			this.tileNote[3].Text = next == null ? "همه اقساط پرداخت شده" : clsDigits.Convert("قسط " + next.RowNo + " • " + Classes.clsInstallment.Date(next.DueDate));
		}

		private Classes.InstallmentSurplus PreviewMode
		{
			// With no selection (index -1) the first combo item's mode is used.
			get { return (Classes.InstallmentSurplus)(Math.Max(0, this.cmbPreviewMode.SelectedIndex) + 1); }
		}

		private decimal Penalty
		{
			// Zero unless the checkbox is both ticked and enabled.
			get { return this.chkPenalty.Checked && this.chkPenalty.Enabled ? InstallmentUi.ParseMoney(this.txtPenalty) : 0; }
		}

		private void Preview()
		{
			if (this.plan == null) { return; }
			var amount = InstallmentUi.ParseMoney(this.txtAmount);
			// The penalty is taken first and capped at the amount, so the part given to
			// installments never goes negative: amount 50 with penalty 80 gives penalty 50 and 0
			// for the rows.
			var penalty = Math.Min(Penalty, amount);
			var open = Classes.clsInstallment.OpenItems(this.plan);
			var allocation = Classes.InstallmentCalc.Allocate(open, PayDate, amount - penalty, PreviewMode, Classes.clsInstallment.Decimals);
			this.grid.Rows.Clear();
			var today = PayDate;
			foreach (var row in this.plan.Rows.OrderBy(r => r.RowNo))
			{
				decimal give;
				allocation.Amounts.TryGetValue(row.InstallmentID, out give);
				// Fully paid rows stay hidden unless this allocation gives them something.
				if (row.IsPaid && give == 0)
				{
					continue;
				}
				int index = this.grid.Rows.Add(
					clsDigits.Convert(row.RowNo.ToString()),
					Classes.clsInstallment.Date(row.DueDate),
					InstallmentUi.DaysText(row, today),
					Classes.clsInstallment.Money(row.Amount),
					Classes.clsInstallment.Money(row.Paid),
					give > 0 ? Classes.clsInstallment.Money(give) : "",
					Classes.clsInstallment.Money(Math.Max(0, row.Remaining - give)));
				var r = this.grid.Rows[index];
				// Rows that receive part of this payment are highlighted; the others show their
				// due-status colour.
				r.DefaultCellStyle.BackColor = give > 0 ? InstallmentUi.PaidBack : InstallmentUi.StatusBack(row, today);
				r.Cells["clmDays"].Style.ForeColor = InstallmentUi.StatusColor(row, today);
			}
			this.grid.ClearSelection();
			var parts = new List<string>();
			if (penalty > 0) { parts.Add("جریمه " + Classes.clsInstallment.Money(penalty)); }
			parts.Add("سررسیدشده " + Classes.clsInstallment.Money(allocation.DuePortion));
			// Under the Ask setting the preview uses the combo's mode, but the real choice is made
			// when saving.
			if (allocation.Surplus > 0) { parts.Add("مازاد " + Classes.clsInstallment.Money(allocation.Surplus) + (this.settings.Surplus == Classes.InstallmentSurplus.Ask ? " (هنگام ثبت پرسیده می‌شود)" : "")); }
			if (allocation.Unapplied > 0) { parts.Add("بیش از کل اقساط " + Classes.clsInstallment.Money(allocation.Unapplied)); }
			this.lblPreview.Text = string.Join("   •   ", parts.ToArray());
			this.lblMessage.ForeColor = allocation.Unapplied > 0 ? CheckFormKit.Danger : CheckFormKit.Muted;
			this.lblMessage.Text = allocation.Unapplied > 0
				? clsDigits.Convert("مبلغ از کل اقساط باقیمانده " + Classes.clsInstallment.Money(allocation.Unapplied) + " بیشتر است؛ اضافه بستانکار حساب شخص می\u200Cماند.")
				: (amount > 0 ? clsDigits.Convert("مبلغ " + Classes.clsInstallment.Money(amount) + " دریافت می\u200Cشود؛ با «ادامه» فرم دریافت وجه باز می\u200Cشود.") : "مبلغ دریافتی را وارد کنید.");
		}

		#endregion

		#region ثبت دریافت

		private Classes.InstallmentSurplus AskSurplus(decimal surplus, decimal duePortion)
		{
			// When a fixed surplus mode is configured it is returned without a prompt.
			if (this.settings.Surplus != Classes.InstallmentSurplus.Ask) { return this.settings.Surplus; }
			string message = string.Format(
				"مبلغ دریافتی {0} از اقساط سررسیدشده ({1}) بیشتر است.\nمازاد {2} از کجا کسر شود؟\n\n• از قسط‌های بعدی: قسط ماه‌های بعد به ترتیب پرداخت (یا کم) می‌شود.\n• از آخرین قسط: از قسط آخر به عقب کم می‌شود و مدت اقساط کوتاه می‌شود.\n• سرشکن: مازاد بین همه اقساط باقیمانده مساوی تقسیم و مبلغ هر قسط کم می‌شود.",
				Classes.clsInstallment.Money(surplus + duePortion),
				Classes.clsInstallment.Money(duePortion),
				Classes.clsInstallment.Money(surplus));
			// The default button follows the combo: index 1 gives 0x100, the second button, and
			// index 2 gives 0x200, the third.
			var choice = AppMessageBox.ShowChoice(this, clsDigits.Convert(message), "کسر مبلغ اضافه از اقساط",
				MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Question, (MessageBoxDefaultButton)(Math.Max(0, this.cmbPreviewMode.SelectedIndex) * 0x00000100),
				"از قسط‌های بعدی", "از آخرین قسط", "سرشکن روی همه اقساط");
			// The three buttons carry the three labels in order; Abort and any other result, such
			// as closing the box, mean NextInOrder.
			switch (choice)
			{
				case DialogResult.Ignore: return Classes.InstallmentSurplus.Spread;
				case DialogResult.Retry: return Classes.InstallmentSurplus.LastBackward;
				default: return Classes.InstallmentSurplus.NextInOrder;
			}
		}

		private void SaveReceipt()
		{
			if (this.saved || this.plan == null) { return; }
			var amount = InstallmentUi.ParseMoney(this.txtAmount);
			if (amount <= 0)
			{
				AppMessageBox.Show(this, "مبلغ دریافتی را وارد کنید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				this.txtAmount.Focus();
				return;
			}
			DateTime date;
			if (!InstallmentUi.ReadDate(this.mskDate, out date))
			{
				AppMessageBox.Show(this, "تاریخ دریافت را کامل وارد کنید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				this.mskDate.Focus();
				return;
			}
			// Stops quietly when DemandAccount refuses access to this customer's account.
			if (!clsAccess.DemandAccount(this.plan.CustomerID, this.plan.CustomerName, this)) { return; }

			var penalty = Math.Min(Penalty, amount);
			// Allocated with NextInOrder only to learn the due portion and the surplus; the mode
			// used for the real record is chosen afterwards.
			var preview = Classes.InstallmentCalc.Allocate(Classes.clsInstallment.OpenItems(this.plan), date, amount - penalty, Classes.InstallmentSurplus.NextInOrder, Classes.clsInstallment.Decimals);
			Classes.InstallmentSurplus? mode = null;
			if (preview.Surplus > 0)
			{
				mode = AskSurplus(preview.Surplus, preview.DuePortion);
			}
			try
			{
				// The accounts are ensured only when a penalty or deferred interest is involved;
				// DeferInterest in the settings can be switched on here but is never switched off.
				if (penalty > 0 || this.plan.DeferInterest)
				{
					this.settings.DeferInterest = this.settings.DeferInterest || this.plan.DeferInterest;
					Classes.clsInstallment.EnsureAccounts(this.settings);
				}
			}
			catch (Exception ex)
			{
				clsErrorLog.Write(ex, "حساب‌های فروش اقساطی");
				AppMessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// The penalty is attached to the earliest-due overdue row at the pay date, or to 0
			// when nothing is overdue.
			var overdue = this.plan.Rows.Where(r => r.IsOverdue(date)).OrderBy(r => r.DueDate).FirstOrDefault();
			long penaltyRow = overdue == null ? 0 : overdue.InstallmentID;
			var next = this.plan.NextOpen;
			string title = "دریافت اقساط فاکتور فروش " + this.plan.InvoiceNumber;
			// With open row 3 in a 12-row plan the text gets " 3 از 12" after the word for
			// installment; with no open row that part is empty.
			string description = string.Format("دریافت قسط{0} فاکتور فروش {1} (پرونده اقساط {2})", next == null ? "" : " " + next.RowNo + " از " + this.plan.Rows.Count, this.plan.InvoiceNumber, this.plan.PlanNumber);
			Classes.InstallmentCalc.Allocation result = null;
			decimal received = 0;
			string problem = null;
			// When the lambda returns false or Save reports failure the dialog stays open; the
			// message is shown only when the receipt form was not saved.
			if (!Core.Db.Save(() =>
			{
				var receiptForm = InstallmentUi.ReceiptForm(this.plan.CustomerID, date, title, amount, "مبلغ دریافت", 0, description);
				receiptForm.ShowDialog(this);
				if (!receiptForm.SavedForInvoice || receiptForm.SavedAccountId <= 0)
				{
					problem = "سند دریافت ثبت نشد؛ چیزی از اقساط کم نشد.";
					return false;
				}
				// The amount stored on the saved receipt can differ from the amount typed here, so
				// it is read back from the database.
				decimal condoned = Classes.clsInstallment.ReceivedFrom(Core.Db.Shared, receiptForm.SavedAccountId, this.plan.CustomerID);
				var mode2 = mode ?? Classes.InstallmentSurplus.NextInOrder;
				// No mode was asked earlier, but the stored receipt minus the penalty exceeds the
				// due portion and the plan still owes more than that portion: typing 100 with 100
				// due, then saving 150, asks about a surplus of 50 when more than 100 remains.
				if (mode == null && condoned - Math.Min(penalty, condoned) > preview.DuePortion && preview.DuePortion < this.plan.Remaining)
				{
					mode2 = AskSurplus(condoned - Math.Min(penalty, condoned) - preview.DuePortion, preview.DuePortion);
				}
				// RecordReceipt returns the real allocation and, through received, the amount it
				// booked.
				result = Classes.clsInstallment.RecordReceipt(this.plan.PlanID, receiptForm.SavedAccountId, date, mode2, penalty, penaltyRow, this.settings, out received);
				return true;
			}))
			{
				if (problem != null)
				{
					AppMessageBox.Show(this, problem, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				return;
			}
			this.saved = true;
			Received = received;
			// Reloaded so the closing message shows the remaining balance after this receipt.
			var fresh = Classes.clsInstallment.LoadPlan(this.plan.PlanID);
			var lines = new List<string> { "دریافت " + Classes.clsInstallment.Money(received) + " ثبت شد." };
			// The reported penalty cannot exceed the amount actually received.
			if (penalty > 0) { lines.Add("جریمه تأخیر: " + Classes.clsInstallment.Money(Math.Min(penalty, received))); }
			if (result != null && result.Amounts.Count > 0)
			{
				// Rows are indexed by InstallmentID so the allocated rows can be listed in RowNo
				// order; every key in result.Amounts must belong to this plan.
				var rows = this.plan.Rows.ToDictionary(r => r.InstallmentID);
				lines.Add("قسط‌ها: " + string.Join("، ", result.Amounts.OrderBy(p => rows[p.Key].RowNo).Select(p => rows[p.Key].RowNo + " (" + Classes.clsInstallment.Money(p.Value) + ")").ToArray()));
			}
			if (result != null && result.Unapplied > 0)
			{
				lines.Add("مبلغ " + Classes.clsInstallment.Money(result.Unapplied) + " بیش از کل اقساط بود و بستانکار حساب شخص ماند.");
			}
			if (fresh != null)
			{
				lines.Add(fresh.Settled ? "همه اقساط این پرونده تسویه شد." : "مانده اقساط: " + Classes.clsInstallment.Money(fresh.Remaining));
			}
			AppMessageBox.Show(this, clsDigits.Convert(string.Join("\n", lines.ToArray())), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			// Notification runs only after a successful save, before the dialog closes with OK.
			Classes.clsInstallmentNotify.AfterReceipt(this.plan.PlanID, received);
			DialogResult = DialogResult.OK;
			Close();
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// F2 saves from any control on the form.
			if (keyData == Keys.F2)
			{
				SaveReceipt();
				return true;
			}
			// Enter in the amount, date or penalty box moves focus to the next control and is
			// consumed there.
			if (keyData == Keys.Return && (ActiveControl == txtAmount || ActiveControl == mskDate || ActiveControl == txtPenalty))
			{
				SelectNextControl(ActiveControl, true, true, true, true);
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		#endregion
	}
}
