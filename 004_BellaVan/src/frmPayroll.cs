/*
 * Builds, edits and posts a monthly payroll list in a grid, one row per employee line, and keeps
 * every line's derived amounts current by calling PayrollCalc.Compute after each change. The form
 * shares state across its methods: year, month, head (null while the month has no posted payroll),
 * lines, settings, and the flags loading, dirty and saved. LoadMonth is the central reset: it
 * fetches the posted head and its lines or builds fresh lines, clears dirty and saved, then
 * ShowHead, FillGrid and MarkMonths repaint the form. Changing year or month goes through
 * ConfirmDiscard first. Saving confirms the totals, ensures the accounts exist, runs
 * clsPayroll.Save inside Db.Save and then reloads the month. The IDraftForm members write an
 * unposted, edited list to XML and later replay it onto freshly built lines.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using ObvaVo.Windows.Forms;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;
using BellaVan.Classes;
using BellaVan.Core;

namespace BellaVan
{
	/// <summary>
	/// Implements IDraftForm so an unposted list with unsaved edits can be written out as text and
	/// restored later.
	/// </summary>
	public class frmPayroll : frmJaltelin, IDraftForm
	{
		/// <summary>
		/// True only for a month with no posted payroll that has edits not yet saved. A posted
		/// month being amended never produces a draft.
		/// </summary>
		internal bool HasDraft
		{
			get
			{
				return this.head == null && this.dirty && !this.saved;
			}
		}

		/// <summary>
		/// Gives the draft's label from the month title and the count of included lines; for
		/// example, 3 ticked rows out of 5 report 3 employees.
		/// </summary>
		internal string DraftSummary()
		{
			return "حقوق " + PayrollCalc.MonthTitle(this.year, this.month) + "، " + this.lines.Count((PayrollLine l) => l.Include).ToString() + " کارمند";
		}

		/// <summary>
		/// Writes decimals with the invariant culture so LoadDraft can parse them back with the
		/// same culture on any machine; 12.5 is always written with a dot.
		/// </summary>
		private static string D(decimal v)
		{
			return v.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Returns null when there is no draft. Otherwise it returns one compact payroll element
		/// holding year, month, description and the optional date, plus one l child per line,
		/// excluded lines included.
		/// </summary>
		string IDraftForm.SaveDraft()
		{
			string result;
			if (!this.HasDraft)
			{
				result = null;
			}
			else
			{
				DateTime now;
				XElement xelement = new XElement("payroll", new object[]
				{
					new XAttribute("y", this.year),
					new XAttribute("m", this.month),
					new XAttribute("desc", this.txtDescription.Text ?? "")
				});
				// The date is written only when the masked box holds a valid date. On restore, a
				// missing date leaves the default date in place.
				if (InstallmentUi.ReadDate(this.mskDate, out now))
				{
					xelement.Add(new XAttribute("date", now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
				}
				// Every line is written, not only ticked ones, and inc keeps its tick state so
				// excluded employees come back excluded.
				foreach (PayrollLine payrollLine in this.lines)
				{
					XElement xelement2 = new XElement("l", new object[]
					{
						new XAttribute("c", payrollLine.CustomerID),
						new XAttribute("inc", payrollLine.Include ? 1 : 0),
						new XAttribute("ab", frmPayroll.D(payrollLine.AbsenceDays)),
						new XAttribute("wh", frmPayroll.D(payrollLine.WorkHours)),
						new XAttribute("ot", frmPayroll.D(payrollLine.OvertimeHours)),
						new XAttribute("nh", frmPayroll.D(payrollLine.NightHours)),
						new XAttribute("hh", frmPayroll.D(payrollLine.HolidayHours)),
						new XAttribute("dh", frmPayroll.D(payrollLine.DeficitHours)),
						new XAttribute("ch", payrollLine.Children),
						new XAttribute("bo", frmPayroll.D(payrollLine.Bonus)),
						new XAttribute("od", frmPayroll.D(payrollLine.OtherDeduction))
					});
					// wd is written only when work days were set by hand. On restore, its absence
					// means work days are computed automatically.
					if (payrollLine.WorkDaysManual != null)
					{
						xelement2.Add(new XAttribute("wd", frmPayroll.D(payrollLine.WorkDaysManual.Value)));
					}
					// Each manual amount becomes an o child keyed by its column key, such as
					// BasePay, so LoadDraft can refill Overrides exactly.
					foreach (KeyValuePair<string, decimal> keyValuePair in payrollLine.Overrides)
					{
						xelement2.Add(new XElement("o", new object[]
						{
							new XAttribute("k", keyValuePair.Key),
							new XAttribute("v", frmPayroll.D(keyValuePair.Value))
						}));
					}
					xelement.Add(xelement2);
				}
				result = xelement.ToString(SaveOptions.DisableFormatting);
			}
			return result;
		}

		/// <summary>
		/// Loads the month normally first, which rebuilds lines from the database, then copies the
		/// saved inputs onto lines matched by CustomerID. Draft entries with no matching line are
		/// skipped, and lines not in the draft keep their freshly built values.
		/// </summary>
		void IDraftForm.LoadDraft(string state)
		{
			XElement xelement = XElement.Parse(state);
			// Reads a decimal attribute and treats a missing one as 0. That default covers ab, wh,
			// ot, nh, hh, dh, bo, od and wd.
			Func<XElement, string, decimal> fmt = (XElement x, string name) => decimal.Parse((string)x.Attribute(name) ?? "0", CultureInfo.InvariantCulture);
			this.year = (int)xelement.Attribute("y");
			this.month = (int)xelement.Attribute("m");
			// A draft can be restored before OnLoad has run, so settings are loaded here;
			// LoadMonth and Compute both need them.
			if (this.settings == null)
			{
				this.settings = clsPayroll.LoadSettings();
			}
			// Marks the form as placed so the later OnLoad does not switch to the previous month
			// and overwrite the restored one.
			this.placed = true;
			this.txtYear.Text = clsDigits.Convert(this.year.ToString(CultureInfo.InvariantCulture));
			// The combo lists the twelve months in order, so month m sits at index m-1.
			this.cmbMonth.SelectedIndex = this.month - 1;
			this.LoadMonth();
			// If the month was posted after the draft was written, LoadMonth found a head. In that
			// case the draft is dropped and the posted list stays on screen.
			if (this.head == null)
			{
				this.txtDescription.Text = ((string)xelement.Attribute("desc") ?? "");
				string value = (string)xelement.Attribute("date");
				if (!string.IsNullOrEmpty(value))
				{
					clsDateInput.SetDate(this.mskDate, DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture));
					// Setting dateTouched keeps ShowHead from replacing the restored date with the
					// month-end date.
					this.dateTouched = true;
				}
				foreach (XElement xelement2 in xelement.Elements("l"))
				{
					long id = (long)xelement2.Attribute("c");
					PayrollLine payrollLine = this.lines.FirstOrDefault((PayrollLine p) => p.CustomerID == id);
					if (payrollLine != null)
					{
						payrollLine.Include = (((int)xelement2.Attribute("inc") == 1));
						payrollLine.AbsenceDays = fmt(xelement2, "ab");
						payrollLine.WorkHours = fmt(xelement2, "wh");
						payrollLine.OvertimeHours = fmt(xelement2, "ot");
						payrollLine.NightHours = fmt(xelement2, "nh");
						payrollLine.HolidayHours = fmt(xelement2, "hh");
						payrollLine.DeficitHours = fmt(xelement2, "dh");
						// Unlike the decimal fields, ch has no default value. SaveDraft writes it
						// for every line.
						payrollLine.Children = (int)xelement2.Attribute("ch");
						payrollLine.Bonus = fmt(xelement2, "bo");
						payrollLine.OtherDeduction = fmt(xelement2, "od");
						PayrollLine payrollLine2 = payrollLine;
						decimal? workDaysManual;
						if (xelement2.Attribute("wd") == null)
						{
							workDaysManual = null;
						}
						else
						{
							workDaysManual = new decimal?(fmt(xelement2, "wd"));
						}
						payrollLine2.WorkDaysManual = workDaysManual;
						// Cleared first so the line ends up with exactly the draft's manual
						// amounts and nothing left over from the build.
						payrollLine.Overrides.Clear();
						foreach (XElement xelement3 in xelement2.Elements("o"))
						{
							payrollLine.Overrides[(string)xelement3.Attribute("k")] = decimal.Parse((string)xelement3.Attribute("v"), CultureInfo.InvariantCulture);
						}
						// Recomputed only after every input is in place, so derived amounts
						// reflect the restored hours and overrides together.
						PayrollCalc.Compute(payrollLine, this.settings, clsPayroll.Decimals);
					}
				}
				// The restored list counts as unsaved, so HasDraft and the close prompt still
				// apply to it.
				this.dirty = true;
				this.FillGrid();
			}
		}

		/// <summary>
		/// The client size is capped by the screen's working area; on a 1280-pixel-wide screen the
		/// width becomes 1260. DefineColumns must run before BuildLayout, which creates one grid
		/// column per entry in cols.
		/// </summary>
		public frmPayroll()
		{
			base.ModernFields = false;
			this.KeyPreview = true;
			this.Text = "ثبت سند حقوق کارمندان";
			this.ClientSize = new Size(Math.Min(1360, Screen.PrimaryScreen.WorkingArea.Width - 20), Math.Min(860, Screen.PrimaryScreen.WorkingArea.Height - 30));
			this.MinimumSize = new Size(1000, 640);
			this.StartPosition = FormStartPosition.CenterParent;
			this.BackColor = CheckFormKit.PageBack;
			this.ShowInTaskbar = false;
			this.RightToLeft = RightToLeft.Yes;
			this.DefineColumns();
			this.BuildLayout();
			FormStyler.StyleShell(this);
		}

		/// <summary>
		/// Appends one column spec. Editable columns get the InputTint background; read-only ones
		/// get Color.Empty, meaning no tint.
		/// </summary>
		private void Add(string key, string header, int width, char kind, bool editable, bool overridable)
		{
			this.cols.Add(new frmPayroll.Col
			{
				Key = key,
				Header = header,
				Width = width,
				Kind = kind,
				Editable = editable,
				Override = overridable,
				Tint = (editable ? frmPayroll.InputTint : Color.Empty)
			});
		}

		/// <summary>
		/// The order here is the grid's display order after the fixed Include and No columns, so a
		/// spec's grid index is its position plus 2. Kind 't' is text, 'm' is money, and 'd' and
		/// 'i' are numeric quantities. The last flag marks amounts whose hand-typed value is kept
		/// in Overrides; Bonus and OtherDeduction are editable but stored directly on the line.
		/// </summary>
		private void DefineColumns()
		{
			this.Add("Name", "نام کارمند", 170, 't', false, false);
			this.Add("PersonalCode", "کد پرسنلی", 75, 't', false, false);
			this.Add("Method", "نوع حقوق", 66, 't', false, false);
			this.Add("WorkDays", "کارکرد (روز)", 72, 'd', true, false);
			this.Add("AbsenceDays", "غیبت (روز)", 66, 'd', true, false);
			this.Add("WorkHours", "ساعت کار", 66, 'd', true, false);
			this.Add("OvertimeHours", "اضافه‌کاری (ساعت)", 84, 'd', true, false);
			this.Add("NightHours", "شب‌کاری (ساعت)", 80, 'd', true, false);
			this.Add("HolidayHours", "تعطیل‌کاری (ساعت)", 86, 'd', true, false);
			this.Add("DeficitHours", "کسر کار (ساعت)", 80, 'd', true, false);
			this.Add("Children", "فرزند", 46, 'i', true, false);
			this.Add("BasePay", "حقوق پایه", 104, 'm', true, true);
			this.Add("OvertimePay", "اضافه‌کاری", 96, 'm', true, true);
			this.Add("NightPay", "شب‌کاری", 86, 'm', true, true);
			this.Add("HolidayPay", "تعطیل‌کاری", 86, 'm', true, true);
			this.Add("Housing", "حق مسکن", 90, 'm', true, true);
			this.Add("Grocery", "بن خواربار", 90, 'm', true, true);
			this.Add("ChildPay", "حق اولاد", 86, 'm', true, true);
			this.Add("MarriedPay", "حق تاهل", 80, 'm', true, true);
			this.Add("SeniorityPay", "پایه سنوات", 86, 'm', true, true);
			this.Add("OtherBenefit", "سایر مزایا", 86, 'm', true, true);
			this.Add("Bonus", "پاداش و اضافات", 96, 'm', true, false);
			this.Add("Earnings", "جمع حقوق و مزایا", 112, 'm', false, false);
			this.Add("DeficitDeduction", "کسر کار", 86, 'm', true, true);
			this.Add("AbsenceDeduction", "جریمه غیبت", 86, 'm', true, true);
			this.Add("Gross", "ناخالص", 108, 'm', false, false);
			this.Add("EmployeeInsurance", "بیمه سهم کارمند", 100, 'm', true, true);
			this.Add("Tax", "مالیات", 90, 'm', true, true);
			this.Add("OtherDeduction", "سایر کسور", 90, 'm', true, false);
			this.Add("Net", "خالص پرداختی", 112, 'm', false, false);
			this.Add("EmployerInsurance", "بیمه سهم کارفرما", 104, 'm', true, true);
			this.Add("EydiAccrual", "ذخیره عیدی", 90, 'm', false, false);
			this.Add("SanavatAccrual", "ذخیره سنوات", 90, 'm', false, false);
		}

		/// <summary>
		/// Five keys are read directly. Method is shown through MethodName, and Children is
		/// converted to decimal so FillRow's numeric formatting accepts it. Every other key is
		/// looked up as a public field of PayrollLine with the same name; Type.GetField finds
		/// fields only, so an unmatched key yields null and an empty cell.
		/// </summary>
		private static object Field(PayrollLine l, string key)
		{
			if (key != null)
			{
				if (key == "Name")
				{
					return l.Name;
				}
				if (key == "PersonalCode")
				{
					return l.PersonalCode;
				}
				if (key == "Method")
				{
					return PayrollCalc.MethodName(l.Method);
				}
				if (key == "WorkDays")
				{
					return l.WorkDays;
				}
				if (key == "Children")
				{
					return (decimal)l.Children;
				}
			}
			System.Reflection.FieldInfo field = typeof(PayrollLine).GetField(key);
			object result;
			if (field != null)
			{
				result = field.GetValue(l);
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Creates the header fields, the five total tiles, and the grid with the Include checkbox,
		/// the row number and one column per cols entry. It also builds the footer buttons and the
		/// extra actions attached to them.
		/// </summary>
		private void BuildLayout()
		{
			string[] kpi = new string[]
			{
				"کارمندان",
				"جمع حقوق و مزایا (ناخالص)",
				"کسورات (بیمه، مالیات و سایر)",
				"خالص پرداختی",
				"بیمه سهم کارفرما"
			};

			this.txtNumber = new TextBox
			{
				ReadOnly = true,
				TabStop = false,
				TextAlign = HorizontalAlignment.Center
			};
			this.mskDate = InstallmentUi.DateBox();
			// Only user edits set dateTouched. Code that writes the date runs with loading set, so
			// ShowHead can keep supplying the month-end date until the user types a date.
			this.mskDate.TextChanged += delegate(object s, EventArgs e)
			{
				if (!this.loading)
				{
					this.dateTouched = true;
				}
			};
			this.txtYear = InstallmentUi.NumberBox(4);
			// The year is applied on leaving the box or on Enter, not on each keystroke, so
			// partial input such as "14" does not reload the list.
			this.txtYear.Leave += delegate(object s, EventArgs e)
			{
				this.YearChanged();
			};
			this.txtYear.KeyDown += delegate(object s, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Return)
				{
					this.YearChanged();
				}
			};
			this.cmbMonth = InstallmentUi.Combo(PayrollCalc.MonthNames);
			this.cmbMonth.DropDownWidth = 200;
			// SelectionChangeCommitted fires only for user choices, so setting SelectedIndex in
			// code (LoadDraft, MarkMonths, MonthChanged) does not re-enter MonthChanged.
			this.cmbMonth.SelectionChangeCommitted += delegate(object s, EventArgs e)
			{
				this.MonthChanged();
			};
			this.txtDescription = new TextBox
			{
				RightToLeft = RightToLeft.Yes,
				MaxLength = 400
			};
			this.tips.SetToolTip(this.txtDescription, "شرح سند حسابداری؛ خالی یعنی «سند حقوق و دستمزد» و نام ماه");
			this.header = new DocHeader(this.Text, "کارمندان ماه، کارکرد، اضافه‌کاری، کسورات، بیمه و مالیات؛ ثبت سند حسابداری و فیش حقوق", "\ue8c7", PayrollUi.Accent);
			this.header.AddDocField("شماره سند", this.txtNumber);
			this.header.AddDocField("تاریخ سند", this.mskDate);
			this.header.AddField("سال", this.txtYear, 70);
			this.header.AddField("ماه حقوق", this.cmbMonth, 170);
			this.header.AddField("شرح سند", this.txtDescription, 0);
			this.chip = new DocChip();
			this.header.SetTrailing(this.chip, 0);
			TableLayoutPanel tableLayoutPanel = new TableLayoutPanel
			{
				Dock = DockStyle.Fill,
				BackColor = CheckFormKit.PageBack,
				RightToLeft = RightToLeft.Yes,
				ColumnCount = 5,
				RowCount = 1,
				Margin = new Padding(0)
			};
			// Five equal 20% columns. Each tile's value and note labels are written into
			// tileValue[i] and tileNote[i], which ShowTotals fills by the same index; only the
			// fourth tile, net pay, is created with the flag set.
			for (int i = 0; i < 5; i++)
			{
				tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
				tableLayoutPanel.Controls.Add(InstallmentUi.Tile(kpi[i], out this.tileValue[i], out this.tileNote[i], i == 3), i, 0);
			}
			tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.lblSide = new Label();
			Panel card = CheckFormKit.Card("لیست حقوق", this.lblSide, PayrollUi.Accent);
			this.lblSide.Width = 620;
			this.grid = CheckFormKit.Grid();
			this.grid.ReadOnly = false;
			this.grid.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
			this.grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
			this.grid.ScrollBars = ScrollBars.Both;
			this.grid.RowTemplate.Height = 30;
			this.grid.ColumnHeadersHeight = 44;
			this.grid.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
			// The checkbox column is index 0 and the row-number column is index 1. Handlers below
			// rely on this: column 0 toggles Include, and only columns above 1 are treated as line
			// fields.
			DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn
			{
				Name = "Include",
				HeaderText = "ثبت",
				Width = 38,
				SortMode = DataGridViewColumnSortMode.NotSortable,
				Frozen = true
			};
			this.grid.Columns.Add(dataGridViewCheckBoxColumn);
			DataGridViewTextBoxColumn dataGridViewTextBoxColumn = InstallmentUi.NumberColumn(this.grid, "No", "ردیف", 42);
			dataGridViewTextBoxColumn.ReadOnly = true;
			dataGridViewTextBoxColumn.Frozen = true;
			// Text specs get a plain column and all other kinds get a number column. Name is
			// frozen along with Include and No so they stay visible while the many amount columns
			// scroll.
			foreach (frmPayroll.Col col in this.cols)
			{
				DataGridViewTextBoxColumn dataGridViewTextBoxColumn2 = (col.Kind == 't') ? CheckFormKit.AddColumn(this.grid, col.Key, col.Header, col.Width) : InstallmentUi.NumberColumn(this.grid, col.Key, col.Header, col.Width);
				dataGridViewTextBoxColumn2.ReadOnly = !col.Editable;
				if (col.Tint != Color.Empty)
				{
					dataGridViewTextBoxColumn2.DefaultCellStyle.BackColor = col.Tint;
				}
				if (col.Key == "Name")
				{
					dataGridViewTextBoxColumn2.Frozen = true;
				}
				if (col.Key == "Net")
				{
					dataGridViewTextBoxColumn2.DefaultCellStyle.Font = CheckFormKit.Bold(9f);
					dataGridViewTextBoxColumn2.DefaultCellStyle.ForeColor = frmPayroll.NetInk;
				}
				if (col.Key == "Gross" || col.Key == "Earnings")
				{
					dataGridViewTextBoxColumn2.DefaultCellStyle.Font = CheckFormKit.Bold(9f);
				}
				if (col.Key == "DeficitDeduction" || col.Key == "AbsenceDeduction" || col.Key == "EmployeeInsurance" || col.Key == "Tax" || col.Key == "OtherDeduction")
				{
					dataGridViewTextBoxColumn2.DefaultCellStyle.ForeColor = frmPayroll.DeductInk;
				}
			}
			this.tips.SetToolTip(this.grid, "خانه‌های سفید قابل تغییرند. مبلغی که دستی عوض شود زرد می‌شود؛ خالی کردن آن خانه یعنی برگشت به محاسبه خودکار.");
			this.grid.CellBeginEdit += this.GridCellBeginEdit;
			this.grid.CellEndEdit += this.GridCellEndEdit;
			// Copies a checkbox change into the line's Include flag and refreshes the totals. The
			// loading guard ignores the values FillRow writes itself, so filling the grid never
			// marks the list dirty.
			this.grid.CellValueChanged += delegate(object s, DataGridViewCellEventArgs e)
			{
				if (!this.loading && e.RowIndex >= 0 && e.ColumnIndex == 0 && e.RowIndex < this.lines.Count)
				{
					this.lines[e.RowIndex].Include = Convert.ToBoolean(this.grid.Rows[e.RowIndex].Cells[0].Value);
					this.dirty = true;
					this.ShowTotals();
				}
			};
			// A checkbox edit is otherwise committed only when the cell is left. Committing at
			// once makes CellValueChanged fire on the click itself.
			this.grid.CurrentCellDirtyStateChanged += delegate(object s, EventArgs e)
			{
				if (this.grid.IsCurrentCellDirty && this.grid.CurrentCell != null && this.grid.CurrentCell.ColumnIndex == 0)
				{
					this.grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
				}
			};
			this.grid.CellFormatting += this.GridCellFormatting;
			// Grid conversion errors are suppressed. GridCellEndEdit parses the typed text itself
			// and falls back to 0.
			this.grid.DataError += delegate(object s, DataGridViewDataErrorEventArgs e)
			{
				e.ThrowException = false;
			};
			this.grid.CellDoubleClick += delegate(object s, DataGridViewCellEventArgs e)
			{
				if (e.RowIndex >= 0 && e.RowIndex < this.lines.Count && e.ColumnIndex >= 0 && this.grid.Columns[e.ColumnIndex].Name == "Name")
				{
					this.OpenAttendance(this.lines[e.RowIndex].CustomerID);
				}
			};
			this.lblEmpty = new Label
			{
				Dock = DockStyle.Fill,
				Visible = false,
				BackColor = Color.White,
				ForeColor = CheckFormKit.Muted,
				Font = CheckFormKit.Regular(10f),
				TextAlign = ContentAlignment.MiddleCenter,
				RightToLeft = RightToLeft.Yes
			};
			Panel panel = CheckFormKit.CardBody(card);
			panel.Controls.Add(this.grid);
			panel.Controls.Add(this.lblEmpty);
			TableLayoutPanel tableLayoutPanel2 = new TableLayoutPanel
			{
				Dock = DockStyle.Fill,
				BackColor = CheckFormKit.PageBack,
				ColumnCount = 1,
				RowCount = 2,
				Padding = new Padding(10, 2, 10, 0)
			};
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 96f));
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			card.Margin = new Padding(4, 4, 4, 8);
			tableLayoutPanel2.Controls.Add(tableLayoutPanel, 0, 0);
			tableLayoutPanel2.Controls.Add(card, 0, 1);
			this.lblMessage = new Label();
			this.btnSave = CheckFormKit.NewButton("ثبت سند حقوق" + Environment.NewLine + "(F2)", true);
			this.btnSave.Name = "btnSavePayroll";
			this.btnSave.Width = 160;
			this.btnSave.Click += delegate(object s, EventArgs e)
			{
				this.SavePayroll();
			};
			this.btnSlips = CheckFormKit.NewButton("فیش حقوق" + Environment.NewLine + "(F4)", false);
			this.btnSlips.Name = "btnPayrollSlips";
			this.btnSlips.Width = 130;
			this.btnSlips.Click += delegate(object s, EventArgs e)
			{
				this.PrintSlips(false);
			};
			this.btnList = CheckFormKit.NewButton("چاپ لیست حقوق" + Environment.NewLine + "(F5)", false);
			this.btnList.Name = "btnPayrollList";
			this.btnList.Width = 140;
			this.btnList.Click += delegate(object s, EventArgs e)
			{
				this.PrintList();
			};
			this.btnAttendance = CheckFormKit.NewButton("تردد کارمندان" + Environment.NewLine + "(F7)", false);
			this.btnAttendance.Name = "btnPayrollAttendance";
			this.btnAttendance.Width = 140;
			this.btnAttendance.Click += delegate(object s, EventArgs e)
			{
				// With no current row the attendance form receives customer id 0.
				this.OpenAttendance((this.CurrentLine == null) ? 0L : this.CurrentLine.CustomerID);
			};
			this.btnSettings = CheckFormKit.NewButton("تنظیمات حقوق" + Environment.NewLine + "(F8)", false);
			this.btnSettings.Name = "btnPayrollSettings";
			this.btnSettings.Width = 140;
			this.btnSettings.Click += delegate(object s, EventArgs e)
			{
				this.OpenSettings();
			};
			this.btnClose = CheckFormKit.NewButton("خروج" + Environment.NewLine + "(Esc)", false);
			this.btnClose.Name = "btnClosePayroll";
			this.btnClose.Width = 110;
			this.btnClose.Click += delegate(object s, EventArgs e)
			{
				this.Close();
			};
			this.Controls.Add(tableLayoutPanel2);
			Panel panel2 = CheckFormKit.Footer(this.lblMessage, new Button[]
			{
				this.btnSave,
				this.btnSlips,
				this.btnList,
				this.btnAttendance,
				this.btnSettings,
				this.btnClose
			});
			this.Controls.Add(panel2);
			this.Controls.Add(this.header);
			this.header.MakeFirstInTabOrder();
			clsDocActions clsDocActions = clsDocActions.AttachFooter(this, panel2, this.btnClose, new Button[]
			{
				this.btnSave,
				this.btnSlips,
				this.btnList,
				this.btnAttendance,
				this.btnSettings
			});
			clsDocActions.Title = (() => "کارهای سند حقوق");
			clsDocActions.Accent = PayrollUi.Accent;
			// Returns the footer description for each button. The save description depends on
			// whether the month is already posted (head not null).
			clsDocActions.Describe = delegate(Button b)
			{
				if (b == this.btnSave)
				{
					if (this.head != null)
					{
						return "اصلاح لیست ثبت‌شده؛ سند با همان شماره دوباره ثبت می‌شود";
					}
					return "ثبت لیست حقوق ماه و سند حسابداری آن";
				}
				else if (b == this.btnSlips)
				{
					return "فیش حقوق همه کارمندان انتخاب‌شده، دو فیش در هر برگ A4";
				}
				else if (b == this.btnList)
				{
					return "لیست حقوق ماه در A4 افقی با جمع ستون‌ها";
				}
				else if (b == this.btnAttendance)
				{
					return "ورود و خروج روزانه، مرخصی و غیبت؛ خواندن از فایل دستگاه حضور و غیاب";
				}
				else
				{
					if (b != this.btnSettings)
					{
						return "";
					}
					return "مبلغ‌های مصوب، بیمه، جدول مالیات، ضریب‌ها، حساب‌های سند و مشخصات حقوقی کارمندان";
				}
			};
			// Each extra's Visible predicate hides the action when it cannot apply, such as
			// single-slip printing with no current row.
			clsDocActions.Extras.Add(new clsDocActions.Extra
			{
				Title = "فیش حقوق کارمند انتخاب‌شده",
				Description = "فقط فیش ردیفی که مکان‌نما روی آن است",
				Glyph = "\ue749",
				Visible = (() => this.CurrentLine != null),
				Run = delegate()
				{
					this.PrintSlips(true);
				}
			});
			clsDocActions.Extras.Add(new clsDocActions.Extra
			{
				Title = "پیش‌نمایش ردیف‌های سند",
				Description = "حساب‌ها و مبلغ‌های بدهکار و بستانکار سندی که ثبت می‌شود",
				Glyph = "\ue8a5",
				Visible = (() => this.lines.Any((PayrollLine l) => l.Include)),
				Run = new Action(this.PreviewDocument)
			});
			clsDocActions.Extras.Add(new clsDocActions.Extra
			{
				Title = "مشاهده سند حسابداری ثبت‌شده",
				Description = "سند حقوق این ماه در فرم سند حسابداری (فقط مشاهده)",
				Glyph = "\ue7b3",
				Visible = (() => this.head != null),
				Run = delegate()
				{
					clsDocumentOpener.OpenAccountingDocument(this, this.head.DocumentNumber, 12, false, null);
				}
			});
			// Offered only when the current row has manual amounts or manual work days, which are
			// exactly what ResetLine clears.
			clsDocActions.Extras.Add(new clsDocActions.Extra
			{
				Title = "بازگشت ردیف به محاسبه خودکار",
				Description = "مبلغ‌ها و کارکردی که در این ردیف دستی عوض شده پاک شود",
				Glyph = "\ue7a7",
				Visible = (() => this.CurrentLine != null && (this.CurrentLine.Overrides.Count > 0 || this.CurrentLine.WorkDaysManual != null)),
				Run = delegate()
				{
					this.ResetLine(this.CurrentLine);
				}
			});
			clsDocActions.Extras.Add(new clsDocActions.Extra
			{
				Title = "خواندن دوباره کارمندان و تردد",
				Description = "لیست از نو ساخته شود (تغییرهای دستی پاک می‌شود)",
				Glyph = "\ue72c",
				Run = new Action(this.Rebuild)
			});
			// Shown only for a posted month and with delete permission. DeletePayroll checks both
			// again, since it can be reached only through this extra.
			clsDocActions.Extras.Add(new clsDocActions.Extra
			{
				Title = "حذف سند حقوق این ماه",
				Description = "لیست و سند حسابداری آن حذف می‌شود (در سطل بازیافت می‌ماند)",
				Glyph = "\ue74d",
				Visible = (() => this.head != null && clsAccess.Can("payroll.delete")),
				Run = new Action(this.DeletePayroll)
			});
		}

		/// <summary>
		/// Rows and lines are index-aligned because FillGrid adds one row per line in order.
		/// Returns null with no current cell or with an index outside lines.
		/// </summary>
		private PayrollLine CurrentLine
		{
			get
			{
				PayrollLine result;
				if (this.grid.CurrentCell == null)
				{
					result = null;
				}
				else
				{
					int rowIndex = this.grid.CurrentCell.RowIndex;
					if (rowIndex < 0 || rowIndex >= this.lines.Count)
					{
						result = null;
					}
					else
					{
						result = this.lines[rowIndex];
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Runs its body only on the first load that LoadDraft has not already handled. It opens
		/// the month before clsPublic.DefaultInputDate. If settings fail to load, the error is
		/// logged and default settings are used so the form still opens.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			if (!this.placed)
			{
				this.placed = true;
				try
				{
					this.settings = clsPayroll.LoadSettings();
				}
				catch (Exception ex)
				{
					clsErrorLog.Write(ex, "تنظیمات حقوق و دستمزد");
					this.settings = new PayrollSettings();
				}
				DateTime defaultInputDate = clsPublic.DefaultInputDate;
				int num;
				int num2;
				PayrollCalc.PreviousMonth(defaultInputDate, out num, out num2);
				this.year = num;
				this.month = num2;
				this.txtYear.Text = clsDigits.Convert(num.ToString(CultureInfo.InvariantCulture));
				this.cmbMonth.SelectedIndex = num2 - 1;
				this.LoadMonth();
			}
			base.OnLoad(e);
		}

		/// <summary>
		/// If the settings look empty and the user may edit them, the form offers to open them.
		/// BeginInvoke delays the prompt until the shown processing has finished.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			DocHeader.FocusFirst(this, new Control[]
			{
				this.txtNumber,
				this.mskDate
			});
			if (this.settings != null && this.settings.LooksEmpty && clsAccess.Can("payroll.settings"))
			{
				base.BeginInvoke(new Action(delegate()
				{
					if (AppMessageBox.Show(this, "مبلغ‌های مصوب (حق مسکن، بن، حق اولاد) و جدول مالیات حقوق هنوز در تنظیمات حقوق وارد نشده است.\nتنظیمات حقوق باز شود؟", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
					{
						this.OpenSettings();
					}
				}));
			}
		}

		/// <summary>
		/// Years from 1 to 99 are read as 14xx, so 3 becomes 1403 and 99 becomes 1499. Anything
		/// outside 1300 to 1500, including 0 and 100, restores the current year's text. The same
		/// year does nothing; a different year reloads only after ConfirmDiscard.
		/// </summary>
		private void YearChanged()
		{
			int num = (int)InstallmentUi.ParseNumber(this.txtYear);
			if (num < 100 && num > 0)
			{
				num += 1400;
			}
			if (num < 1300 || num > 1500)
			{
				this.txtYear.Text = clsDigits.Convert(this.year.ToString(CultureInfo.InvariantCulture));
			}
			else if (num != this.year)
			{
				if (!this.ConfirmDiscard())
				{
					this.txtYear.Text = clsDigits.Convert(this.year.ToString(CultureInfo.InvariantCulture));
				}
				else
				{
					this.year = num;
					this.txtYear.Text = clsDigits.Convert(num.ToString(CultureInfo.InvariantCulture));
					this.LoadMonth();
				}
			}
		}

		/// <summary>
		/// SelectedIndex -1 gives 0 and is ignored. If the user declines to discard, the combo
		/// returns to the loaded month.
		/// </summary>
		private void MonthChanged()
		{
			int num = this.cmbMonth.SelectedIndex + 1;
			if (num != this.month && num >= 1)
			{
				if (!this.ConfirmDiscard())
				{
					this.cmbMonth.SelectedIndex = this.month - 1;
				}
				else
				{
					this.month = num;
					this.LoadMonth();
				}
			}
		}

		/// <summary>
		/// Returns true without asking when nothing is dirty. The question defaults to No, so
		/// pressing Enter keeps the unsaved list.
		/// </summary>
		private bool ConfirmDiscard()
		{
			return !this.dirty || AppMessageBox.Show(this, "تغییرهای لیست حقوق " + PayrollCalc.MonthTitle(this.year, this.month) + " ثبت نشده است. بدون ثبت ماه دیگری باز شود؟", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
		}

		/// <summary>
		/// For a posted month, lines come from the stored rows, RestoreBases applies the current
		/// settings, and the stored description is shown. Otherwise lines are built from employees
		/// and attendance and the description is cleared. On any failure the list is emptied so the
		/// grid shows the empty message, and the error is reported.
		/// </summary>
		private void LoadMonth()
		{
			this.Cursor = Cursors.WaitCursor;
			try
			{
				this.head = clsPayroll.LiveHead(this.year, this.month);
				if (this.head != null)
				{
					this.lines = clsPayroll.LoadLines(this.head.PayrollID);
					clsPayroll.RestoreBases(this.lines, this.settings);
					this.txtDescription.Text = (this.head.Description ?? "");
				}
				else
				{
					this.lines = clsPayroll.BuildLines(this.year, this.month, this.settings);
					this.txtDescription.Text = "";
				}
				// The list now matches the database or a fresh build, so there is nothing unsaved.
				this.dirty = false;
				this.saved = false;
				this.ShowHead();
				this.FillGrid();
				this.MarkMonths();
			}
			catch (Exception ex)
			{
				clsErrorLog.Write(ex, "لیست حقوق");
				this.lines = new List<PayrollLine>();
				this.FillGrid();
				AppMessageBox.Show(this, "لیست حقوق خوانده نشد: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Asks only when there are edits. Afterwards dirty stays true for a posted month, because
		/// the rebuilt list differs from what was posted and has to be saved as an amendment; for
		/// an unposted month it is false, since the list equals a fresh build.
		/// </summary>
		private void Rebuild()
		{
			if (!this.dirty || AppMessageBox.Show(this, "تغییرهای دستی لیست پاک و لیست از روی کارمندان و تردد از نو ساخته شود؟", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				try
				{
					this.lines = clsPayroll.BuildLines(this.year, this.month, this.settings);
					this.dirty = (this.head != null);
					this.FillGrid();
				}
				catch (Exception ex)
				{
					clsErrorLog.Write(ex, "لیست حقوق");
					AppMessageBox.Show(this, "لیست حقوق ساخته نشد: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		/// <summary>
		/// Adds the posted suffix to each month that has a live head in the year; if the query
		/// fails, all names stay plain. An item is replaced only when its text changes. The
		/// selected index is saved and put back around the replacements with loading set.
		/// </summary>
		private void MarkMonths()
		{
			HashSet<int> hashSet;
			try
			{
				hashSet = new HashSet<int>(from h in clsPayroll.LiveHeads(this.year)
				select h.PMonth);
			}
			catch (Exception)
			{
				hashSet = new HashSet<int>();
			}
			this.loading = true;
			int selectedIndex = this.cmbMonth.SelectedIndex;
			for (int i = 0; i < 12; i++)
			{
				string text = PayrollCalc.MonthNames[i] + (hashSet.Contains(i + 1) ? "   ✓ ثبت‌شده" : "");
				if (!object.Equals(this.cmbMonth.Items[i], text))
				{
					this.cmbMonth.Items[i] = text;
				}
			}
			this.cmbMonth.SelectedIndex = selectedIndex;
			this.loading = false;
		}

		/// <summary>
		/// Fills the header from head. loading is set so writing the date here does not count as a
		/// user edit.
		/// </summary>
		private void ShowHead()
		{
			this.loading = true;
			string text = PayrollCalc.MonthTitle(this.year, this.month);
			if (this.head != null)
			{
				this.txtNumber.Text = clsDigits.Convert(this.head.DocumentNumber.ToString(CultureInfo.InvariantCulture));
				clsDateInput.SetDate(this.mskDate, this.head.DocDate);
				this.chip.SetText(clsDigits.Convert("ثبت‌شده • سند " + this.head.DocumentNumber.ToString()), Color.FromArgb(220, 252, 231), frmPayroll.NetInk);
				this.header.Subtitle = "حقوق " + text + " ثبت شده است؛ تغییر بدهید و «ثبت اصلاحیه» بزنید تا سند با همان شماره اصلاح شود";
				this.btnSave.Text = "ثبت اصلاحیه" + Environment.NewLine + "(F2)";
				this.btnSave.Enabled = clsAccess.Can("payroll.save");
			}
			else
			{
				// For an unposted month, the number from MaxDocumentNumber is shown, or nothing if
				// it is 0 or the query throws. SavePayroll later compares it with the number
				// actually assigned.
				long num = 0L;
				try
				{
					num = new clsAccount().MaxDocumentNumber();
				}
				catch (Exception)
				{
				}
				this.txtNumber.Text = ((num > 0L) ? clsDigits.Convert(num.ToString(CultureInfo.InvariantCulture)) : "");
				// The month-end date is filled in only until the user has chosen a date of their
				// own.
				if (!this.dateTouched)
				{
					clsDateInput.SetDate(this.mskDate, PayrollCalc.MonthEnd(this.year, this.month));
				}
				this.chip.SetText("ثبت نشده", CheckFormKit.WarnBack, CheckFormKit.WarnInk);
				this.header.Subtitle = "حقوق " + text + ": کارمندان این ماه با حساب فعال؛ خانه‌های سفید قابل تغییرند";
				this.btnSave.Text = "ثبت سند حقوق" + Environment.NewLine + "(F2)";
				this.btnSave.Enabled = clsAccess.Can("payroll.save");
			}
			this.loading = false;
		}

		/// <summary>
		/// Rebuilds every row from lines. Accrual columns show when settings enable the accrual or
		/// any line already carries a nonzero accrual, so posted amounts stay visible after the
		/// setting is turned off. WorkHours shows only when some line is paid hourly.
		/// </summary>
		private void FillGrid()
		{
			this.loading = true;
			this.grid.SuspendLayout();
			this.grid.Rows.Clear();
			foreach (frmPayroll.Col col in this.cols)
			{
				if (col.Key == "EydiAccrual")
				{
					this.grid.Columns[col.Key].Visible = (this.settings.AccrueEydi || this.lines.Any((PayrollLine l) => l.EydiAccrual != 0m));
				}
				if (col.Key == "SanavatAccrual")
				{
					this.grid.Columns[col.Key].Visible = (this.settings.AccrueSanavat || this.lines.Any((PayrollLine l) => l.SanavatAccrual != 0m));
				}
				if (col.Key == "WorkHours")
				{
					this.grid.Columns[col.Key].Visible = this.lines.Any((PayrollLine l) => l.Method == PayMethod.Hourly);
				}
			}
			for (int i = 0; i < this.lines.Count; i++)
			{
				int index = this.grid.Rows.Add();
				this.FillRow(index);
			}
			this.grid.ResumeLayout();
			this.loading = false;
			this.lblEmpty.Visible = (this.lines.Count == 0);
			this.grid.Visible = (this.lines.Count > 0);
			this.lblEmpty.Text = "در " + PayrollCalc.MonthTitle(this.year, this.month) + " کارمندی با حساب فعال نیست.\n\nکارمند در «معرفی اشخاص ← مشخصات کارمندی» با «تعریف بعنوان کارمند»، میزان حقوق و تاریخ شروع همکاری تعریف می‌شود.";
			this.ShowTotals();
		}

		/// <summary>
		/// Saves and restores loading, so it works inside FillGrid (already loading) and when
		/// called alone from ResetLine or the deferred refresh after an edit. Highlights cells
		/// holding manual values and makes WorkHours editable only on hourly rows.
		/// </summary>
		private void FillRow(int r)
		{
			PayrollLine payrollLine = this.lines[r];
			DataGridViewRow dataGridViewRow = this.grid.Rows[r];
			bool loading = this.loading;
			this.loading = true;
			dataGridViewRow.Cells[0].Value = payrollLine.Include;
			dataGridViewRow.Cells["No"].Value = (r + 1).ToString(CultureInfo.InvariantCulture);
			foreach (frmPayroll.Col col in this.cols)
			{
				object value = frmPayroll.Field(payrollLine, col.Key);
				DataGridViewCell dataGridViewCell = dataGridViewRow.Cells[col.Key];
				if (col.Kind == 't')
				{
					dataGridViewCell.Value = Convert.ToString(value);
				}
				else if (col.Kind == 'm')
				{
					// Money fields are unboxed with a direct decimal cast, so any key of kind 'm'
					// must resolve to a decimal value or to null.
					dataGridViewCell.Value = ((value == null) ? "" : clsPayroll.Money((decimal)value));
				}
				else
				{
					dataGridViewCell.Value = ((value == null) ? "" : clsPayroll.Number(Convert.ToDecimal(value)));
				}
				bool flag = col.Override && payrollLine.Overrides.ContainsKey(col.Key);
				if (col.Key == "WorkDays" && payrollLine.WorkDaysManual != null)
				{
					flag = true;
				}
				dataGridViewCell.Style.BackColor = (flag ? frmPayroll.ManualBack : Color.Empty);
				dataGridViewCell.ToolTipText = (flag ? "دستی تغییر کرده؛ برای برگشت به محاسبه خودکار خانه را خالی کنید" : "");
			}
			dataGridViewRow.Cells["WorkHours"].ReadOnly = !(payrollLine.Method == PayMethod.Hourly);
			// A line with no recorded attendance gets an explanatory tooltip on WorkDays, unless
			// the manual-value tooltip is already set there.
			if (!payrollLine.Tracked)
			{
				DataGridViewCell workDaysCell = dataGridViewRow.Cells["WorkDays"];
				workDaysCell.ToolTipText = ((workDaysCell.ToolTipText.Length > 0) ? workDaysCell.ToolTipText : "برای این کارمند در این ماه تردد ثبت نشده؛ کارکرد کامل فرض شده است");
			}
			dataGridViewRow.DefaultCellStyle.ForeColor = (payrollLine.Include ? Color.Empty : CheckFormKit.Muted);
			this.loading = loading;
		}

		/// <summary>
		/// Applies the muted colour at paint time, so unticking a row greys it at once without a
		/// FillRow call.
		/// </summary>
		private void GridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if (e.RowIndex >= 0 && e.RowIndex < this.lines.Count)
			{
				if (!this.lines[e.RowIndex].Include)
				{
					e.CellStyle.ForeColor = CheckFormKit.Muted;
				}
			}
		}

		/// <summary>
		/// Columns 0 and 1 are left alone. Editing is cancelled when saving is disabled for this
		/// user. Otherwise the displayed value is passed through PayrollCalc.Latin and its commas
		/// removed, so a shown "1,200" is edited as "1200".
		/// </summary>
		private void GridCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			if (e.ColumnIndex > 1 && e.RowIndex >= 0)
			{
				if (!this.btnSave.Enabled)
				{
					e.Cancel = true;
				}
				else
				{
					DataGridViewCell dataGridViewCell = this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
					dataGridViewCell.Value = PayrollCalc.Latin(Convert.ToString(dataGridViewCell.Value)).Replace(",", "");
				}
			}
		}

		/// <summary>
		/// Reads the typed text and writes it back into the line. A slash is taken as the decimal
		/// point, so "2/5" becomes 2.5. Unparsable or negative input becomes 0. Money is rounded
		/// away from zero when decimals are not allowed, so 1234.5 becomes 1235. Empty text (flag)
		/// means "return to automatic" for WorkDays and for override columns.
		/// </summary>
		private void GridCellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex >= 0 && e.RowIndex < this.lines.Count && e.ColumnIndex > 1)
			{
				PayrollLine payrollLine = this.lines[e.RowIndex];
				string key = this.grid.Columns[e.ColumnIndex].Name;
				frmPayroll.Col col = this.cols.FirstOrDefault((frmPayroll.Col x) => x.Key == key);
				if (col != null && col.Editable)
				{
					string text = PayrollCalc.Latin(Convert.ToString(this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value)).Replace(",", "").Replace("/", ".").Trim();
					decimal num;
					bool flag = text.Length == 0;
					if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out num))
					{
						num = 0m;
					}
					if (num < 0m)
					{
						num = 0m;
					}
					if (col.Kind == 'm' && !clsNumberDisplay.DecimalsAllowed(this.grid))
					{
						num = Math.Round(num, 0, MidpointRounding.AwayFromZero);
					}
					switch (key)
					{
					case "WorkDays":
						if (flag)
						{
							payrollLine.WorkDaysManual = null;
						}
						else
						{
							// Manual work days are capped at the month's length; typing 35 in a
							// 31-day month stores 31.
							payrollLine.WorkDaysManual = new decimal?(Math.Min(num, (decimal)payrollLine.MonthDays));
						}
						break;
					case "AbsenceDays":
						payrollLine.AbsenceDays = Math.Min(num, (decimal)payrollLine.MonthDays);
						// Changing absence clears manual work days so that work days are derived
						// again from the new absence.
						payrollLine.WorkDaysManual = null;
						break;
					case "WorkHours":
						payrollLine.WorkHours = num;
						// Each hour input drops the override of the amount it drives, so the new
						// hours actually change that amount.
						payrollLine.Overrides.Remove("BasePay");
						break;
					case "OvertimeHours":
						payrollLine.OvertimeHours = num;
						payrollLine.Overrides.Remove("OvertimePay");
						break;
					case "NightHours":
						payrollLine.NightHours = num;
						payrollLine.Overrides.Remove("NightPay");
						break;
					case "HolidayHours":
						payrollLine.HolidayHours = num;
						payrollLine.Overrides.Remove("HolidayPay");
						break;
					case "DeficitHours":
						payrollLine.DeficitHours = num;
						payrollLine.Overrides.Remove("DeficitDeduction");
						break;
					case "Children":
						// Children are capped at 20 and truncated by the int cast, so 2.7 becomes
						// 2.
						payrollLine.Children = (int)Math.Min(20m, num);
						payrollLine.Overrides.Remove("ChildPay");
						break;
					case "Bonus":
						payrollLine.Bonus = num;
						break;
					case "OtherDeduction":
						payrollLine.OtherDeduction = num;
						break;
					// Every other editable column is an overridable amount: an empty cell removes
					// the manual value, and any other input pins it.
					default:
						if (col.Override)
						{
							if (flag)
							{
								payrollLine.Overrides.Remove(key);
							}
							else
							{
								payrollLine.Overrides[key] = num;
							}
						}
						break;
					}
					PayrollCalc.Compute(payrollLine, this.settings, clsPayroll.Decimals);
					this.dirty = true;
					// The row is rewritten after the grid has finished ending the edit, not from
					// inside the end-edit event. The row index is rechecked because the grid may
					// have been refilled by then.
					base.BeginInvoke(new Action(delegate()
					{
						if (e.RowIndex < this.grid.Rows.Count)
						{
							this.FillRow(e.RowIndex);
						}
						this.ShowTotals();
					}));
				}
			}
		}

		/// <summary>
		/// Drops all manual amounts and manual work days, then recomputes. Hour inputs, bonus and
		/// other deductions are kept.
		/// </summary>
		private void ResetLine(PayrollLine l)
		{
			if (l != null)
			{
				l.Overrides.Clear();
				l.WorkDaysManual = null;
				PayrollCalc.Compute(l, this.settings, clsPayroll.Decimals);
				this.dirty = true;
				int r = this.lines.IndexOf(l);
				if (r >= 0)
				{
					this.FillRow(r);
				}
				this.ShowTotals();
			}
		}

		/// <summary>
		/// Sums included lines only into the five tiles. The side label lists warnings: employees
		/// with no rate, and employees without attendance. That warning gives a count when only
		/// some included lines lack attendance and a single month-wide message when all of them do;
		/// with 2 of 10 untracked it reports 2.
		/// </summary>
		private void ShowTotals()
		{
			List<PayrollLine> list = (from l in this.lines
			where l.Include
			select l).ToList<PayrollLine>();
			this.tileValue[0].Text = clsDigits.Convert(list.Count.ToString(CultureInfo.InvariantCulture));
			this.tileNote[0].Text = ((this.lines.Count == list.Count) ? "همه کارمندان ماه" : clsDigits.Convert((this.lines.Count - list.Count).ToString() + " نفر کنار گذاشته شده"));
			this.tileValue[1].Text = clsPayroll.Money(list.Sum((PayrollLine l) => l.Gross));
			this.tileNote[1].Text = "اضافه‌کاری " + clsPayroll.Money(list.Sum((PayrollLine l) => l.OvertimePay + l.NightPay + l.HolidayPay));
			this.tileValue[2].Text = clsPayroll.Money(list.Sum((PayrollLine l) => l.TotalDeductions));
			this.tileNote[2].Text = "بیمه " + clsPayroll.Money(list.Sum((PayrollLine l) => l.EmployeeInsurance)) + " • مالیات " + clsPayroll.Money(list.Sum((PayrollLine l) => l.Tax));
			this.tileValue[3].Text = clsPayroll.Money(list.Sum((PayrollLine l) => l.Net));
			this.tileNote[3].Text = "بستانکار حساب هر کارمند می‌شود";
			this.tileValue[4].Text = clsPayroll.Money(list.Sum((PayrollLine l) => l.EmployerInsurance));
			this.tileNote[4].Text = "کل حق بیمه " + clsPayroll.Money(list.Sum((PayrollLine l) => l.EmployerInsurance + l.EmployeeInsurance));
			List<string> list2 = new List<string>();
			int num = list.Count((PayrollLine l) => l.Rate <= 0m);
			if (num > 0)
			{
				list2.Add(clsDigits.Convert(num.ToString() + " کارمند «میزان حقوق» ندارد"));
			}
			int num2 = list.Count((PayrollLine l) => !l.Tracked);
			if (num2 > 0 && num2 < list.Count)
			{
				list2.Add(clsDigits.Convert(num2.ToString() + " کارمند تردد ثبت‌شده ندارد (کارکرد کامل)"));
			}
			else if (num2 > 0)
			{
				list2.Add("تردد این ماه ثبت نشده؛ کارکرد کامل فرض شده است");
			}
			if (this.settings.TaxBrackets.Count == 0)
			{
				list2.Add("جدول مالیات حقوق خالی است");
			}
			this.lblSide.Text = string.Join("   •   ", list2);
			// Warning colour is used for a missing rate or an empty tax table. Missing attendance
			// alone stays muted.
			this.lblSide.ForeColor = ((num > 0 || this.settings.TaxBrackets.Count == 0) ? CheckFormKit.WarnInk : CheckFormKit.Muted);
			this.lblMessage.Text = clsDigits.Convert(string.Format("حقوق {0}  •  {1} کارمند  •  خالص پرداختی {2} {3}", new object[]
			{
				PayrollCalc.MonthTitle(this.year, this.month),
				list.Count,
				clsPayroll.Money(list.Sum((PayrollLine l) => l.Net)),
				clsPayroll.UnitName
			}));
		}

		/// <summary>
		/// On an invalid date, tells the user and moves focus to the date box.
		/// </summary>
		private bool ReadDate(out DateTime date)
		{
			bool result;
			if (!InstallmentUi.ReadDate(this.mskDate, out date))
			{
				AppMessageBox.Show(this, "تاریخ سند را درست وارد کنید.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				this.mskDate.Focus();
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Checks btnSave.Enabled itself because F2 calls this directly, even when the button is
		/// disabled. A pending cell edit is ended first so its value is computed into the line
		/// before totals are taken.
		/// </summary>
		private void SavePayroll()
		{
			if (this.btnSave.Enabled)
			{
				if (this.grid.IsCurrentCellInEditMode)
				{
					this.grid.EndEdit();
				}
				List<PayrollLine> list = (from l in this.lines
				where l.Include
				select l).ToList<PayrollLine>();
				if (list.Count == 0)
				{
					AppMessageBox.Show(this, (this.lines.Count == 0) ? this.lblEmpty.Text : "هیچ کارمندی برای ثبت انتخاب نشده است (ستون «ثبت»).", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					DateTime date;
					if (this.ReadDate(out date))
					{
						// Continues for a posted month, or for an unposted one not already marked
						// saved.
						if (this.head != null || !this.saved)
						{
							string monthTitle = PayrollCalc.MonthTitle(this.year, this.month);
							List<string> list2 = new List<string>();
							// Warnings name at most five employees each and switch the
							// confirmation icon to a warning.
							if (list.Any((PayrollLine l) => l.Rate <= 0m))
							{
								list2.Add("• کارمند بدون «میزان حقوق»: " + string.Join("، ", (from l in list
								where l.Rate <= 0m
								select l.Name).Take(5)));
							}
							if (list.Any((PayrollLine l) => l.Net < 0m))
							{
								list2.Add("• خالص پرداختی منفی: " + string.Join("، ", (from l in list
								where l.Net < 0m
								select l.Name).Take(5)));
							}
							if (this.settings.TaxBrackets.Count == 0)
							{
								list2.Add("• جدول مالیات حقوق در تنظیمات خالی است؛ مالیات صفر حساب شد.");
							}
							string text = string.Format("{0} حقوق {1}\n\n{2} کارمند\nجمع حقوق و مزایا: {3}\nبیمه سهم کارمند: {4}\nمالیات: {5}\nسایر کسور: {6}\nخالص پرداختی: {7}\nبیمه سهم کارفرما: {8}\n{9}\nسند ثبت شود؟", new object[]
							{
								(this.head == null) ? "ثبت سند" : ("اصلاح سند " + this.head.DocumentNumber.ToString()),
								monthTitle,
								list.Count,
								clsPayroll.Money(list.Sum((PayrollLine l) => l.Gross)),
								clsPayroll.Money(list.Sum((PayrollLine l) => l.EmployeeInsurance)),
								clsPayroll.Money(list.Sum((PayrollLine l) => l.Tax)),
								clsPayroll.Money(list.Sum((PayrollLine l) => l.OtherDeduction)),
								clsPayroll.Money(list.Sum((PayrollLine l) => l.Net)),
								clsPayroll.Money(list.Sum((PayrollLine l) => l.EmployerInsurance)),
								(list2.Count > 0) ? ("\n" + string.Join("\n", list2) + "\n") : ""
							});
							if (AppMessageBox.Show(this, clsDigits.Convert(text), this.Text, MessageBoxButtons.YesNo, (list2.Count > 0) ? MessageBoxIcon.Warning : MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
							{
								try
								{
									// Payroll accounts must exist before the document is written;
									// on failure the save stops here with the error shown.
									clsPayroll.EnsureAccounts(this.settings);
								}
								catch (Exception ex)
								{
									clsErrorLog.Write(ex, "حساب‌های حقوق و دستمزد");
									AppMessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
									return;
								}
								// The whole lines list goes into the request, excluded lines
								// included, with their Include flags. EditPayrollId is 0 for a new
								// posting and the head's id for an amendment.
								clsPayroll.SaveRequest request = new clsPayroll.SaveRequest
								{
									Year = this.year,
									Month = this.month,
									Date = date,
									Description = this.txtDescription.Text,
									Lines = this.lines,
									Settings = this.settings,
									EditPayrollId = ((this.head == null) ? 0L : this.head.PayrollID)
								};
								string problem = null;
								long number = 0L;
								long id = 0L;
								// clsPayroll.Save returns a problem message or null. A message
								// makes the callback return false, so Db.Save reports failure and
								// the message is shown. A failure with no message shows nothing
								// here.
								if (!Db.Save(() => (problem = clsPayroll.Save(request, out number, out id)) == null))
								{
									if (problem != null)
									{
										AppMessageBox.Show(this, clsDigits.Convert(problem), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
									}
								}
								else
								{
									bool edit = this.head != null;
									// The expected number is read before LoadMonth rewrites the
									// box. For a new posting it is compared with the assigned
									// number so the user learns if someone else took it.
									long num = (long)InstallmentUi.ParseNumber(this.txtNumber);
									this.saved = true;
									this.dirty = false;
									clsDraftRecovery.Saved(this);
									this.LoadMonth();
									string text2 = (edit ? ("سند حقوق " + monthTitle + " اصلاح شد (سند شماره ") : ("سند حقوق " + monthTitle + " ثبت شد (سند شماره ")) + number.ToString() + ").";
									if (!edit && num > 0L && num != number)
									{
										text2 = text2 + "\nشماره " + num.ToString() + " را کاربر دیگری گرفت؛ این سند شماره " + number.ToString() + " گرفت.";
									}
									text2 += "\nخالص حقوق هر کارمند بستانکار حساب او شد؛ پرداخت را با «سند پرداخت» به نام کارمند ثبت کنید.\n\nفیش حقوق چاپ شود؟";
									if (AppMessageBox.Show(this, clsDigits.Convert(text2), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
									{
										this.PrintSlips(false);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Rechecks that the month is posted and that the user may delete. After a confirmed
		/// delete, dateTouched is reset so the reloaded unposted month gets the month-end date
		/// again.
		/// </summary>
		private void DeletePayroll()
		{
			if (this.head != null)
			{
				if (clsAccess.Can("payroll.delete"))
				{
					string text = PayrollCalc.MonthTitle(this.year, this.month);
					if (AppMessageBox.Show(this, clsDigits.Convert("سند حقوق " + text + " (سند شماره " + this.head.DocumentNumber.ToString() + ") و لیست آن حذف شود؟"), "حذف سند حقوق", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
					{
						return;
					}
					// The head confirmed in the prompt is captured in a local and passed to the
					// delete callback.
					clsPayroll.PayrollHead target = this.head;
					if (Db.Save(delegate
					{
						clsPayroll.Delete(target);
					}))
					{
						this.dateTouched = false;
						this.LoadMonth();
						AppMessageBox.Show(this, clsDigits.Convert("سند حقوق " + text + " حذف شد."), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
				}
			}
		}

		/// <summary>
		/// Builds the document rows from the included lines with the current settings and shows
		/// them in a modal preview. Errors are logged and reported.
		/// </summary>
		private void PreviewDocument()
		{
			try
			{
				using (frmPayrollDocPreview frmPayrollDocPreview = new frmPayrollDocPreview(clsPayroll.DocumentRows((from l in this.lines
				where l.Include
				select l).ToList<PayrollLine>(), this.settings, PayrollCalc.MonthTitle(this.year, this.month))))
				{
					frmPayrollDocPreview.ShowDialog(this);
				}
			}
			catch (Exception ex)
			{
				clsErrorLog.Write(ex, "پیش‌نمایش سند حقوق");
				AppMessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Falls back to the month-end date when the date box is invalid. Draft is true for an
		/// unposted month or a posted one with unsaved edits, so such printouts are marked as
		/// drafts.
		/// </summary>
		private PayrollPrint.Sheet Sheet(IEnumerable<PayrollLine> which)
		{
			DateTime date;
			if (!InstallmentUi.ReadDate(this.mskDate, out date))
			{
				date = PayrollCalc.MonthEnd(this.year, this.month);
			}
			return new PayrollPrint.Sheet
			{
				Year = this.year,
				Month = this.month,
				DocumentNumber = ((this.head != null) ? this.head.DocumentNumber : 0L),
				Date = date,
				Draft = (this.head == null || this.dirty),
				Lines = which.ToList<PayrollLine>()
			};
		}

		/// <summary>
		/// With onlyCurrent, prints just the current row, ticked or not. Without a current row it
		/// falls back to all included lines.
		/// </summary>
		private void PrintSlips(bool onlyCurrent)
		{
			if (this.grid.IsCurrentCellInEditMode)
			{
				this.grid.EndEdit();
			}
			List<PayrollLine> list;
			if (!onlyCurrent || this.CurrentLine == null)
			{
				list = (from l in this.lines
				where l.Include
				select l).ToList<PayrollLine>();
			}
			else
			{
				list = new List<PayrollLine>
				{
					this.CurrentLine
				};
			}
			List<PayrollLine> which = list;
			if (which.Count == 0)
			{
				AppMessageBox.Show(this, "کارمندی برای چاپ فیش نیست.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else
			{
				PayrollPrint.Slips(this.Sheet(which), true);
			}
		}

		private void PrintList()
		{
			if (this.grid.IsCurrentCellInEditMode)
			{
				this.grid.EndEdit();
			}
			List<PayrollLine> which = (from l in this.lines
			where l.Include
			select l).ToList<PayrollLine>();
			if (which.Count == 0)
			{
				AppMessageBox.Show(this, "کارمندی در لیست نیست.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else
			{
				PayrollPrint.List(this.Sheet(which), true);
			}
		}

		/// <summary>
		/// The attendance form is modal. After a change, a posted month asks before recomputing, an
		/// unposted month with no edits is recomputed without asking, and an unposted month with
		/// edits asks first.
		/// </summary>
		private void OpenAttendance(long customerId)
		{
			if (!clsAccess.Can("payroll.attendance"))
			{
				AppMessageBox.Show(this, "اجازه ثبت تردد کارمندان را ندارید.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else
			{
				bool changed;
				using (frmAttendance frmAttendance = new frmAttendance(customerId, this.year, this.month))
				{
					frmAttendance.ShowDialog(this);
					changed = frmAttendance.Changed;
				}
				if (changed && ((this.head != null && AppMessageBox.Show(this, "تردد عوض شد. ساعت‌ها و کارکرد لیست ثبت‌شده هم از روی تردد تازه حساب شود؟ (بعد «ثبت اصلاحیه» بزنید)", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes) || (this.head == null && (!this.dirty || AppMessageBox.Show(this, "تردد عوض شد. لیست از روی تردد تازه دوباره حساب شود؟ (تغییرهای دستی ساعت‌ها و کارکرد عوض می‌شوند)", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes))))
				{
					this.ApplyAttendanceToLines();
				}
			}
		}

		/// <summary>
		/// Recomputes every line's attendance inputs from the month's records. Employees are
		/// indexed by CustomerID, keeping the first record per id, and attendance is loaded for all
		/// employees (id 0) over the whole month. A line with no employee record is summarized with
		/// no start or end date.
		/// </summary>
		private void ApplyAttendanceToLines()
		{
			try
			{
				DateTime from = PayrollCalc.MonthStart(this.year, this.month);
				DateTime to = PayrollCalc.MonthEnd(this.year, this.month);
				Dictionary<long, clsPayroll.EmployeeDb> emp = (from e in clsPayroll.AllEmployees()
				group e by e.CustomerID).ToDictionary(g => g.Key, g => g.First<clsPayroll.EmployeeDb>());
				Dictionary<long, List<AttendanceDay>> att = clsPayroll.LoadAttendance(from, to, 0L);
				foreach (PayrollLine payrollLine in this.lines)
				{
					clsPayroll.EmployeeDb employeeDb;
					emp.TryGetValue(payrollLine.CustomerID, out employeeDb);
					List<AttendanceDay> days;
					att.TryGetValue(payrollLine.CustomerID, out days);
					List<AttendanceDay> days2 = days;
					DateTime from2 = from;
					DateTime to2 = to;
					DateTime? dateStart;
					if (employeeDb != null)
					{
						dateStart = employeeDb.DateStart;
					}
					else
					{
						DateTime? dateStart2 = null;
						dateStart = dateStart2;
					}
					DateTime? dateEnd;
					if (employeeDb != null)
					{
						dateEnd = employeeDb.DateEnd;
					}
					else
					{
						DateTime? dateStart2 = null;
						dateEnd = dateStart2;
					}
					AttendanceSummary s = PayrollCalc.Summarize(days2, from2, to2, dateStart, dateEnd, this.settings, new Func<DateTime, bool>(clsPayroll.IsHoliday));
					clsPayroll.Apply(payrollLine, s);
					// Only the amounts driven by attendance lose their manual values. Other
					// overrides, such as Tax, survive the recompute.
					foreach (string key in new string[]
					{
						"BasePay",
						"OvertimePay",
						"NightPay",
						"HolidayPay",
						"DeficitDeduction"
					})
					{
						payrollLine.Overrides.Remove(key);
					}
					PayrollCalc.Compute(payrollLine, this.settings, clsPayroll.Decimals);
				}
				this.dirty = true;
				this.FillGrid();
			}
			catch (Exception ex)
			{
				clsErrorLog.Write(ex, "تردد کارمندان");
				AppMessageBox.Show(this, "تردد خوانده نشد: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Proceeds only if the settings dialog closes with OK. If reloading then fails, the error
		/// is logged and the old settings stay in use.
		/// </summary>
		private void OpenSettings()
		{
			if (!clsAccess.Can("payroll.settings"))
			{
				AppMessageBox.Show(this, "اجازه تغییر تنظیمات حقوق را ندارید.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else
			{
				using (frmPayrollSettings frmPayrollSettings = new frmPayrollSettings())
				{
					if (frmPayrollSettings.ShowDialog(this) != DialogResult.OK)
					{
						return;
					}
				}
				try
				{
					this.settings = clsPayroll.LoadSettings();
				}
				catch (Exception ex)
				{
					clsErrorLog.Write(ex, "تنظیمات حقوق و دستمزد");
					return;
				}
				// An untouched unposted list is simply rebuilt. Otherwise the user may recompute
				// the current lines with the new settings while keeping manual amounts.
				if (this.head == null && !this.dirty)
				{
					this.LoadMonth();
				}
				else if (AppMessageBox.Show(this, "تنظیمات عوض شد. مبلغ‌های لیست با تنظیمات تازه دوباره حساب شود؟ (مبلغ‌های دستی می‌مانند)", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
				{
					clsPayroll.RestoreBases(this.lines, this.settings);
					foreach (PayrollLine l in this.lines)
					{
						PayrollCalc.Compute(l, this.settings, clsPayroll.Decimals);
					}
					this.dirty = true;
					this.FillGrid();
				}
			}
		}

		/// <summary>
		/// The function keys work from anywhere in the form. Enter outside the grid and not on a
		/// button moves focus to the next control, applying the year first when leaving the year
		/// box; inside the grid, Enter is left to the grid.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			switch (keyData)
			{
			case Keys.F2:
				this.SavePayroll();
				return true;
			case Keys.F4:
				this.PrintSlips(false);
				return true;
			case Keys.F5:
				this.PrintList();
				return true;
			case Keys.F7:
				this.OpenAttendance((this.CurrentLine == null) ? 0L : this.CurrentLine.CustomerID);
				return true;
			case Keys.F8:
				this.OpenSettings();
				return true;
			default:
				if (keyData == Keys.Return && !this.grid.ContainsFocus && !(base.ActiveControl is Button))
				{
					if (base.ActiveControl == this.txtYear)
					{
						this.YearChanged();
					}
					base.SelectNextControl(base.ActiveControl, true, true, true, true);
					return true;
				}
				return base.ProcessCmdKey(ref msg, keyData);
			}
		}

		/// <summary>
		/// A pending cell edit is committed first so its value counts toward dirty. Only a
		/// user-initiated close with unsaved edits prompts; No cancels the close. A dirty close
		/// that goes ahead is reported to clsDraftRecovery.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (this.grid.IsCurrentCellInEditMode)
			{
				this.grid.EndEdit();
			}
			if (this.dirty && !this.saved && e.CloseReason == CloseReason.UserClosing && AppMessageBox.Show(this, "تغییرهای لیست حقوق ثبت نشده است. بدون ثبت خارج می‌شوید؟", "خروج", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
			{
				e.Cancel = true;
			}
			else
			{
				if (this.dirty && !e.Cancel)
				{
					clsDraftRecovery.CloseConfirmed(this);
				}
				base.OnFormClosing(e);
			}
		}

		/// <summary>
		/// Loaded in OnLoad or LoadDraft and replaced after the settings dialog. LoadMonth,
		/// FillGrid, ShowTotals and every Compute call read it.
		/// </summary>
		private PayrollSettings settings;

		/// <summary>
		/// Null while the month has no posted payroll. Many branches choose between a new posting
		/// and an amendment on this value.
		/// </summary>
		private clsPayroll.PayrollHead head;

		private int year;

		private int month;

		/// <summary>
		/// Ensures OnLoad picks the initial month once, and not at all after LoadDraft.
		/// </summary>
		private bool placed;

		/// <summary>
		/// True while code writes into controls. Event handlers check it to ignore changes the form
		/// makes itself.
		/// </summary>
		private bool loading;

		/// <summary>
		/// Set by any edit to lines. Cleared by LoadMonth and a successful save; Rebuild sets it
		/// only for a posted month.
		/// </summary>
		private bool dirty;

		/// <summary>
		/// Set by a successful save and cleared again by the LoadMonth that follows it.
		/// </summary>
		private bool saved;

		/// <summary>
		/// True once the user has typed a date or a draft restored one. ShowHead then stops filling
		/// in the month-end date.
		/// </summary>
		private bool dateTouched;

		private TextBox txtNumber;

		private TextBox txtYear;

		private TextBox txtDescription;

		private ComboBox cmbMonth;

		private MaskedTextBox mskDate;

		private DataGridView grid;

		/// <summary>
		/// Column specs in display order. Grid columns are named by each Key, and FillRow and
		/// GridCellEndEdit look specs up by that name.
		/// </summary>
		private readonly List<frmPayroll.Col> cols = new List<frmPayroll.Col>();

		/// <summary>
		/// Index-aligned with the grid rows. Replaced as a whole by LoadMonth and Rebuild, never
		/// merged.
		/// </summary>
		private List<PayrollLine> lines = new List<PayrollLine>();

		private static readonly Color InputTint = Color.FromArgb(250, 250, 255);

		/// <summary>
		/// Background for cells holding a manual value, that is, an override or manual work days.
		/// </summary>
		private static readonly Color ManualBack = Color.FromArgb(254, 243, 199);

		private static readonly Color TotalBack = Color.FromArgb(238, 242, 255);

		private static readonly Color DeductInk = Color.FromArgb(185, 28, 28);

		private static readonly Color NetInk = Color.FromArgb(21, 128, 61);

		private Label lblSide;

		private Label lblMessage;

		private Label lblEmpty;

		/// <summary>
		/// Value labels of the five total tiles, filled by InstallmentUi.Tile in the order of the
		/// kpi titles.
		/// </summary>
		private Label[] tileValue = new Label[5];

		private Label[] tileNote = new Label[5];

		private readonly ToolTip tips = new ToolTip();

		private DocHeader header;

		private DocChip chip;

		private Button btnSave;

		private Button btnSlips;

		private Button btnList;

		private Button btnAttendance;

		private Button btnSettings;

		private Button btnClose;

		/// <summary>
		/// One grid column spec. Kind selects formatting in FillRow ('t' text, 'm' money, others
		/// numeric). Override means a manual value is kept in PayrollLine.Overrides under Key. Tint
		/// of Color.Empty leaves the default background.
		/// </summary>
		private sealed class Col
		{
			public string Key;

			public string Header;

			public int Width;

			public char Kind;

			public bool Editable;

			public bool Override;

			public Color Tint = Color.Empty;
		}
	}
}
