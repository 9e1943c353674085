/*
 * Handles the main form's store search, opens the box entry, exit, search and missing-item forms,
 * shows box-list reports through Stimulsoft, starts the background send of data to the server, and
 * reopens the SMS list. The search splits the typed text into words and keeps every store where
 * one of phone, name or store code matches all the words. It then binds the result to the grid and
 * shows the message label only when nothing was found. Both report handlers follow the same steps:
 * load the template, register the sp_BoxTotal rows as a business object, add the header variables,
 * then show the report. The transfer button and the timer run the same code, which is guarded by
 * the worker's busy state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;

namespace BellaVan
{
	public partial class frmMain2 : frmJaltelin
	{
		private void lblSearchInBox_Click(object sender, EventArgs e)
		{
			// The message is chosen before searching but stays hidden unless the grid ends up
			// empty. Empty input leaves the first text in place, and any other input leaves the
			// second.
			if (string.IsNullOrEmpty(txtCustomerSearch.Text))
			{
				lblSearchResult.Text = "عبارتی جهت جستجو وارد نشده است.";
			}
			else
			{
				lblSearchResult.Text = "موردی پیدا نشد.";
			}

			var _TblStore = new List<TblStore>();

			//نمایش نام ستون ها در لیست خروجی جستجو
			grdCustomerTel.Columns["clmCustomerName"].HeaderText = "نام دفتر";
			grdCustomerTel.Columns["clmCustomerTel"].HeaderText = "شماره تماس";
			grdCustomerTel.Columns["clmCustomerAddress"].HeaderText = "آدرس";
			//نام نامگذاری ستون ها جهت جستجومت
			grdCustomerTel.Columns["clmCustomerName"].FieldName = "StoreName";
			grdCustomerTel.Columns["clmCustomerTel"].FieldName = "Tel";
			grdCustomerTel.Columns["clmCustomerAddress"].FieldName = "Address";

			//تکه تکه کردم در  مورد جستجوحالار
			var searchWords = clsSearchWords.Split(txtCustomerSearch.Text);

			// ToList loads every store row first, so the match runs in memory over the whole
			// table. A store with name "Ali Shop" and search "sh al" is kept only if MatchesAll
			// finds both words in that one field.
			_TblStore = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.ToList().Where
					   (
						wh =>
							//آیا همه حروف و عباراتی که تایپ شده هست
								clsSearchWords.MatchesAll(wh.Tel, searchWords) ||
									clsSearchWords.MatchesAll(wh.StoreName, searchWords) ||
									clsSearchWords.MatchesAll(wh.StoreCod.ToString(), searchWords)
					   )
				.ToList();


			// Distinct relies on TblStore's own equality when it drops repeated rows.
			grdCustomerTel.DataSource = _TblStore.Distinct();

			if (grdCustomerTel.Rows.Count() > 0)
				lblSearchResult.Visible = false;
			else
				lblSearchResult.Visible = true;
		}

		private void btnSearchBox_Click(object sender, EventArgs e)
		{
			frmSearchSerial frmSearchSerialInstance = new frmSearchSerial();
			// Tag and title are set before Show, so they are already in place when the form loads.
			// Passing this makes the main form its owner.
			frmSearchSerialInstance.Tag = "listeserial";
			frmSearchSerialInstance.lblTitr.Text = "جستجوی دسته";

			frmSearchSerialInstance.Show(this);
		}

		private void panel1_Paint(object sender, PaintEventArgs e)
		{

		}

		private void btnExitBox_Click(object sender, EventArgs e)
		{
			frmBox frmBoxInstance = new frmBox();
			// The exit and entry buttons open the same frmBox. Only the Tag and the titles differ,
			// with "exit" here and "entry" below.
			frmBoxInstance.Tag = "exit";
			frmBoxInstance.Text = "خروج دسته";

			frmBoxInstance.lblTitr.Text = "خروج دسته";
			frmBoxInstance.Show();
		}

		private void btnEntryBox_Click(object sender, EventArgs e)
		{
			frmBox frmBoxInstance = new frmBox();
			frmBoxInstance.Tag = "entry";
			frmBoxInstance.Text = "ورود دسته";

			frmBoxInstance.lblTitr.Text = "ورود دسته";
			frmBoxInstance.Show();
		}

		private void button18_Click(object sender, EventArgs e)
		{
		}

		private void btnMafghodi_Click(object sender, EventArgs e)
		{
			frmMafghodi frmMafghodiInstance = new frmMafghodi();
			frmMafghodiInstance.Show();
		}

		private void mnuBox_Opening(object sender, CancelEventArgs e)
		{

		}

		private void لیستکلدستههایبازToolStripMenuItem_Click(object sender, EventArgs e)
		{
			//صفحه گزارش باز شه و بگرد نقاش تو تور لیست دسته های باز
			StiReport stiReport = new StiReport();
			stiReport.ResetRenderedState();
			stiReport.Render(false);
			// The template path is relative to the executable's folder. The file must exist under
			// Reports.
			stiReport.Load(Application.StartupPath + "\\Reports\\rpt_BoxList.mrt");
			// The header values come from clsOption. DateOfPrint is formatted by DateTime.ToString
			// under the current culture.
			StiVariable Variable1 = new StiVariable("Header", "DateOfPrint", typeof(string), DateTime.Now.ToString(), false);
			StiVariable Variable2 = new StiVariable("Header", "StoreName", typeof(string), clsOption.StoreName, false);
			StiVariable Variable3 = new StiVariable("Header", "StoreAddress", typeof(string), clsOption.StoreAddress, false);
			StiVariable Variable4 = new StiVariable("Header", "StoreTel", typeof(string), clsOption.StoreTel, false);
			StiVariable Variable5 = new StiVariable("Header", "StoreFax", typeof(string), clsOption.StoreFax, false);
			StiVariable Variable6 = new StiVariable("Header", "StoreEmail", typeof(string), clsOption.StoreEmail, false);


			// A first argument of 0 and null filters ask for the total list. The rows are sorted
			// by store name before they are registered.
			var _sp_BoxTotalResult = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_BoxTotal(0, null, null, null, null).ToList();
			// The name "BoxList" must match the data source the template expects.
			stiReport.RegBusinessObject("BoxList", "BoxList", _sp_BoxTotalResult.OrderBy(od => od.StoreName).ToList());

			stiReport.Dictionary.Variables.Add(Variable1);
			stiReport.Dictionary.Variables.Add(Variable2);
			stiReport.Dictionary.Variables.Add(Variable3);
			stiReport.Dictionary.Variables.Add(Variable4);
			stiReport.Dictionary.Variables.Add(Variable5);
			stiReport.Dictionary.Variables.Add(Variable6);

			stiReport.Show();
		}

		private void لیستدستههاییکدفترToolStripMenuItem_Click(object sender, EventArgs e)
		{
			/*Step1: Search StoreID Page*/
			frmSearchStore objFrmSearchStore = new frmSearchStore();
			objFrmSearchStore.ShowDialog();
			// If the dialog is cancelled or closed without OK, the handler returns before any
			// report work.
			if (objFrmSearchStore.DialogResult != DialogResult.OK) return;


			//صفحه گزارش باز شه و بگرد نقاش تو تور لیست دسته های باز
			StiReport stiReport = new StiReport();
			stiReport.ResetRenderedState();
			stiReport.Render(false);
			stiReport.Load(Application.StartupPath + "\\Reports\\rpt_BoxList.mrt");
			StiVariable Variable1 = new StiVariable("Header", "DateOfPrint", typeof(string), DateTime.Now.ToString(), false);
			StiVariable Variable2 = new StiVariable("Header", "StoreName", typeof(string), clsOption.StoreName, false);
			StiVariable Variable3 = new StiVariable("Header", "StoreAddress", typeof(string), clsOption.StoreAddress, false);
			StiVariable Variable4 = new StiVariable("Header", "StoreTel", typeof(string), clsOption.StoreTel, false);
			StiVariable Variable5 = new StiVariable("Header", "StoreFax", typeof(string), clsOption.StoreFax, false);
			StiVariable Variable6 = new StiVariable("Header", "StoreEmail", typeof(string), clsOption.StoreEmail, false);


			// The selected StoreID is passed to the procedure, and the rows are filtered again in
			// memory on the same StoreID.
			var _sp_BoxTotalResult = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_BoxTotal(objFrmSearchStore.TblStoreInstance.StoreID,
				null, null, null, null).Where(wh => wh.StoreID == objFrmSearchStore.TblStoreInstance.StoreID).ToList();
			stiReport.RegBusinessObject("BoxList", "BoxList", _sp_BoxTotalResult.OrderBy(od => od.StoreName).ToList());

			stiReport.Dictionary.Variables.Add(Variable1);
			stiReport.Dictionary.Variables.Add(Variable2);
			stiReport.Dictionary.Variables.Add(Variable3);
			stiReport.Dictionary.Variables.Add(Variable4);
			stiReport.Dictionary.Variables.Add(Variable5);
			stiReport.Dictionary.Variables.Add(Variable6);

			stiReport.Show();
		}

		private void btnTransderData_Click(object sender, EventArgs e)
		{
			// The timer handler is reused with null EventArgs, which works because that handler
			// never reads e.
			timTransferData_Tick(sender, null);
		}

		/// <summary>
		/// کنترل ارسال اطلاعات به سرور
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void timTransferData_Tick(object sender, EventArgs e)
		{
			// BackgroundWorker throws if RunWorkerAsync is called while it is running, so a tick
			// during an active send does nothing.
			if (!frmTransferDataInstance.bakSendDataToServer.IsBusy)
			{
				// The send starts only when totalProduct.txt exists in the startup folder. If it
				// is missing, a click or tick has no effect.
				if (File.Exists(Application.StartupPath + "\\totalProduct.txt"))
				{
					frmTransferDataInstance.Show();
					timTransferData.Enabled = true;
					frmTransferDataInstance.bakSendDataToServer.RunWorkerAsync();
				}

			}
		}

		private void lblMessage_Click(object sender, EventArgs e)
		{
			//پیامکهای ارسال شده بازکن
			if (frmSmsListInstance.IsDisposed)
			{
				frmSmsListInstance = new frmSmsList();
			}
			frmSmsListInstance.Show();
		}

        private void webView21_Click(object sender, EventArgs e)
        {

        }

        private void panel7_Paint(object sender, PaintEventArgs e)
        {

        }

        private void label15_Click(object sender, EventArgs e)
        {

        }

        private void webView21_Click_1(object sender, EventArgs e)
        {

        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components holds the designer-created non-control parts, and it is released only on
			// an explicit dispose.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
    }
}
