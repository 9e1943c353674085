/*
 * Reconciles stored serial stock with a list of serials that the user collects and marks present
 * or absent. The constructor fixes the save mode and the filter (factory, repository, product
 * parent, product) that every sp_ExistSerialList query uses. btnAddSerial_Click opens one reused
 * frmSerial dialog, and AddSerialToList appends the returned serials to the field list that
 * grdSerialList is bound to, so rows build up over several rounds. The grid and check-box handlers
 * keep each row's two flags exclusive. btnSaveJaltelin_Click turns the flags and the document
 * history into TblSerialMain headers with TblSerialDetail rows inside Core.Db.Save, but only when
 * Tag is "save", which Load also checks to prefill the date.
 */
using ObvaVo.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmAnbarGardani : frmJaltelin
    {
        #region Members

        /// <summary>
        /// Chooses which branch btnSaveJaltelin_Click runs; the constructor overwrites this
        /// default. A value matching neither EntekhabAzSerialHayeMojod nor EnteghalBeSorateDasti
        /// saves nothing, but the form still closes.
        /// </summary>
        private clsPublic.Noe_AnbarGardani _noAnbargardani = new clsPublic.Noe_AnbarGardani();
        /// <summary>
        /// Filter values passed to sp_ExistSerialList and used on save to narrow the document
        /// counts. In the narrowing code a value of 0 or null means no narrowing for that field. A
        /// repository of 0 is replaced by a default repository when rows are written.
        /// </summary>
        private int? _intFactoryid = 0;
        private int? _intRepositoryID = 0;
        private long? _lngProductID = 0;
        private long? _intCustomerID = 0;
        private long? _lngProductParentID = 0;


        /// <summary>
        /// One dialog instance serves every btnAddSerial_Click, so its settings and its dataTable
        /// persist between openings; AddSerialToList clears the table after each successful round.
        /// </summary>
        private frmSerial frmSerialInstance = new frmSerial(clsPublic.Serial_Type.Anbargardani);
        /// <summary>
        /// Rows shown in grdSerialList. AddSerialToList only appends to this list, so serials from
        /// several dialog rounds accumulate here. The save branches declare locals of the same name
        /// that hide this field.
        /// </summary>
        private List<sp_ExistSerialListResult> sp_ExistSerialListResultInstance = new System.Collections.Generic.List<sp_ExistSerialListResult>();

        #endregion
        #region CunstructorCollection
        /// <summary>
        /// Stores the mode and the filter; InitializeComponent runs first so the controls exist
        /// before any handler can fire. Tag is not set here, yet Load and the save handler call
        /// ToString on it, so it must be non-null by the time the form loads.
        /// </summary>
        public frmAnbarGardani(clsPublic.Noe_AnbarGardani Noe_AnbarGardani, int? intFactoryid, int? intRepositoryID, long? lngProductParentID, long? lngProductID, long? intCustomerID)
        {
            InitializeComponent();
            this._noAnbargardani = Noe_AnbarGardani;
            this._intCustomerID = intCustomerID;
            this._intFactoryid = intFactoryid;
            this._intRepositoryID = intRepositoryID;
            this._lngProductID = lngProductID;
            this._lngProductParentID = lngProductParentID;

        }
        #endregion
        #region Event Handlers

        private void frmAnbarGardani_Load(object sender, EventArgs e)
        {
            // Tag is compared in lower case, so "Save" or "SAVE" also match. Only then is the date
            // box set to today, both as English_Date, which is stored in OperationDate on save,
            // and as text, whose length the save check reads.
            if (this.Tag.ToString().ToLower() == "save")
            {
                this.maskedTextBox1.English_Date = System.DateTime.Now;
                this.maskedTextBox1.Text = System.DateTime.Now.ToShortDateString();
            }
            // Selects the first entry of the hidden combo. The file-reading paths in
            // btnAddSerial_Click and grdSerialList_DataBindingComplete need an index above 1, so
            // they run only if something moves the public combo to its third entry.
            this.cmbTypeOfProductName.SelectedIndex = 0;

        }



        private void grdSerialList_CellClick(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            // Makes the two check columns act as a pair: clicking either one sets it and clears
            // the other, so a row is never marked both present and absent. Clicks on other columns
            // change nothing.
            if (this.grdSerialList.CurrentColumn.Name == "clmSerialExit")
            {
                grdSerialList.CurrentRow.Cells["clmSerialNotExit"].Value = false;
                grdSerialList.CurrentRow.Cells["clmSerialExit"].Value = true;
            }
            else if (this.grdSerialList.CurrentColumn.Name == "clmSerialNotExit")
            {
                grdSerialList.CurrentRow.Cells["clmSerialNotExit"].Value = true;
                grdSerialList.CurrentRow.Cells["clmSerialExit"].Value = false;

            }
        }

        private void grdSerialList_DataBindingComplete(object sender, Telerik.WinControls.UI.GridViewBindingCompleteEventArgs e)
        {
            // Index 2 is the third combo entry, the mode that reads serials from a file. After
            // every rebind in that mode, each row is marked in clmSerialExit. In the other modes
            // the cells keep whatever the binding leaves in them.
            if (this.cmbTypeOfProductName.SelectedIndex > 1)
            {
                foreach (var grdrow in this.grdSerialList.Rows)
                {
                    grdrow.Cells["clmSerialExit"].Value = true;
                }
            }
        }

        private void grdSerialList_ViewCellFormatting(object sender, Telerik.WinControls.UI.CellFormattingEventArgs e)
        {

            // Any exception raised while formatting is swallowed, so one bad cell does not stop
            // the grid from painting.
            try
            {
                // Wired to both CellFormatting and ViewCellFormatting. An empty clmSerialExit cell
                // is drawn checked, so untouched rows look present. This sets only the cell
                // element being drawn; the EnteghalBeSorateDasti save path separately turns a null
                // cell value into true.
                if (e.Column.Name == "clmSerialExit" && e.CellElement.Value == null)
                {
                    e.CellElement.Value = true;
                }
            }
            catch (Exception)
            {
            }
        }

        private void grdSerialList_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Keyboard counterpart of grdSerialList_CellClick: pressing Space on either check
            // column sets that flag and clears the other. Other keys, and Space on other columns,
            // pass through unchanged.
            if (this.grdSerialList.CurrentColumn.Name == "clmSerialExit" && e.KeyCode == Keys.Space)
            {
                grdSerialList.CurrentRow.Cells["clmSerialNotExit"].Value = false;
                grdSerialList.CurrentRow.Cells["clmSerialExit"].Value = true;
            }
            else if (this.grdSerialList.CurrentColumn.Name == "clmSerialNotExit" && e.KeyCode == Keys.Space)
            {
                grdSerialList.CurrentRow.Cells["clmSerialNotExit"].Value = true;
                grdSerialList.CurrentRow.Cells["clmSerialExit"].Value = false;

            }
        }

        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // The date text must be at least 10 characters long. The initial mask text "13" (2
            // characters), or a date typed only in part, is rejected with a warning, and nothing
            // is saved.
            if (this.maskedTextBox1.Text.Length < 10)                                                       //Check Verification
            {
                AppMessageBox.Show(string.Format("تاریخ انبارگردانی را کامل وارد نمایید."), "اخطار...",
                   MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Active products (Recycle == 1) used as a fallback. When a grid row has no
            // clmproductId value, the first product of the filter factory with showInList false
            // supplies the ProductID.
            List<TblProduct> tbProduct = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(p => p.Recycle == 1).ToList();
            // Everything below, including closing the form, runs only when Tag is "save". With any
            // other Tag the button checks the date, loads tbProduct, and then does nothing.
            if (this.Tag.ToString().ToLower() == "save")
            {
                // This mode compares the grid with current stock. Rows marked present that are not
                // in stock go into a Vorod document (OperationTypeID 3). Rows marked absent that
                // are in stock go into a Khoroj document (OperationTypeID 6). All writes happen
                // inside the Core.Db.Save delegate; when it returns false, the method returns and
                // the form stays open.
                if (this._noAnbargardani == clsPublic.Noe_AnbarGardani.EntekhabAzSerialHayeMojod)
                {
                    if (Core.Db.Save(() =>
                    {
                        clsPublic.MaxDocumentNumber(clsPublic.Serial_Type.Vorod);
                        clsPublic.MaxDocumentNumber(clsPublic.Serial_Type.Khoroj);

                        TblSerialMain tm;
                        TblSerialMain t;
                        List<TblSerialDetail> lstSerialsVorodInstance = new List<TblSerialDetail>();
                        List<TblSerialDetail> lstSerialsKhorojInstance = new List<TblSerialDetail>();

                        // Current stock for this form's filter; each grid row is matched against
                        // it by exact SerialNumber text.
                        List<sp_ExistSerialListResult> sp_ExistSerialListResultInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ExistSerialList(this._intRepositoryID, this._lngProductParentID, this._lngProductID, this._intFactoryid, 0, null).ToList();

                        // Passing 0 for repository, parent and product widens the query to the
                        // whole filter factory. The Where clause then keeps only serials held in
                        // repositories other than this one.
                        List<sp_ExistSerialListResult> expRows = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ExistSerialList(0, 0, 0, this._intFactoryid, 0, null)
                                                .Where(rp => rp.RepositoryID != this._intRepositoryID).ToList();            //find rows exits in other repositoryID

                        for (int i = 0; i < this.grdSerialList.Rows.Count(); i++)
                        {
                            var existRow = sp_ExistSerialListResultInstance.FirstOrDefault(si => si.SerialNumber == this.grdSerialList.Rows[i].Cells["clmSerial"].Value.ToString());
                            var existInOtherRepository = expRows.Where(sn => sn.SerialNumber == this.grdSerialList.Rows[i].Cells["clmSerial"].Value.ToString()).ToList();

                            // This block sits inside the per-row loop, so every serial in expRows
                            // is appended once per grid row. With 3 grid rows and 2 such serials,
                            // the Khoroj list gets 6 entries, each keeping its own product and
                            // repository.
                            if (expRows.Count() > 0)                                                                    //Push All Other Rows To lstSerialsKhorojInstance
                            {
                                foreach (var items in expRows)
                                {
                                    lstSerialsKhorojInstance.Add(new TblSerialDetail()
                                    {
                                        ProductID = items.ProductID.Value,
                                        RepositoryID = items.RepositoryID.Value,
                                        SerialNumber = items.SerialNumber,
                                    });
                                }

                            }

                            // A row counts as present when its clmSerialExit value converts to
                            // true. The value must be non-null, because ToString is called on it.
                            // Present rows that are already in stock need no document and are
                            // skipped.
                            if (Convert.ToBoolean(this.grdSerialList.Rows[i].Cells["clmSerialExit"].Value.ToString()))      //اگر سریال جدید باشد
                            {
                                if (existRow == null)
                                {
                                    // A filter repository of 0 is stored as repository 1. The
                                    // ProductID comes from the row, or from the tbProduct fallback
                                    // when the row's value is empty.
                                    lstSerialsVorodInstance.Add(new TblSerialDetail()
                                    {
                                        ProductID = this.grdSerialList.Rows[i].Cells["clmproductId"].Value != null
                                                            ? long.Parse(this.grdSerialList.Rows[i].Cells["clmproductId"].Value.ToString())
                                                            : tbProduct.Where(pid => pid.FactoryID == this._intFactoryid && pid.showInList == false).FirstOrDefault().ProductID,
                                        RepositoryID = this._intRepositoryID == 0 ? 1 : this._intRepositoryID.Value,
                                        SerialNumber = this.grdSerialList.Rows[i].Cells["clmSerial"].Value.ToString(),
                                    });
                                }

                            }
                            else if (Convert.ToBoolean(this.grdSerialList.Rows[i].Cells["clmSerialNotExit"].Value.ToString()))        //اگر باشد جزء سریال های افزوده شده است باید کسر بشود
                            {
                                // An absent row is written out only when it really is in stock;
                                // absent rows that are not in stock need no document.
                                if (existRow != null)
                                {
                                    lstSerialsKhorojInstance.Add(new TblSerialDetail()
                                    {
                                        ProductID = this.grdSerialList.Rows[i].Cells["clmproductId"].Value != null
                                                             ? long.Parse(this.grdSerialList.Rows[i].Cells["clmproductId"].Value.ToString())
                                                             : tbProduct.Where(pid => pid.FactoryID == this._intFactoryid && pid.showInList == false).FirstOrDefault().ProductID,
                                        RepositoryID = this._intRepositoryID == 0 ? 1 : this._intRepositoryID.Value,
                                        SerialNumber = this.grdSerialList.Rows[i].Cells["clmSerial"].Value.ToString(),
                                    });
                                }
                            }
                        }

                        // Each document is saved in two steps. The header is inserted and
                        // submitted first so the database assigns SerialMainID; then each detail
                        // gets that id and all details are submitted together. Reversing the order
                        // would leave the details without a header id. CustomerID is fixed at 1,
                        // and DocumentNumber takes the next Vorod number.
                        if (lstSerialsVorodInstance != null && lstSerialsVorodInstance.Count() > 0)             //if Serial Exist InList
                        {
                            tm = new TblSerialMain()                                        //Save Vorod Anbar Gardani
                            {
                                OperationSystemDateTime = DateTime.Now,
                                CustomerID = 1,
                                StoreID = clsPublic.StoreId,
                                Description = this.txtDescription.Text,
                                DocumentNumber = clsPublic.MaxDocumentNumber(clsPublic.Serial_Type.Vorod),
                                OperationDate = this.maskedTextBox1.English_Date,
                                OperationTypeID = 3, //Anbar Gardani
                                Recycle = 1
                            };
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.InsertOnSubmit(tm);
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                            long serialMainid = tm.SerialMainID;

                            foreach (var vorodItems in lstSerialsVorodInstance)
                            {
                                vorodItems.SerialMainID = serialMainid;
                                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails.InsertOnSubmit(vorodItems);
                            }
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                        }

                        // Same two-step pattern for the Khoroj document, numbered from the Khoroj
                        // sequence. It holds both the absent in-stock rows and the repeated
                        // other-repository serials.
                        if (lstSerialsKhorojInstance != null && lstSerialsKhorojInstance.Count() > 0)          //if Serial Exist InList
                        {
                            t = new TblSerialMain()                                         // Save Khoroj Anbar Gardani
                            {
                                OperationSystemDateTime = DateTime.Now,
                                CustomerID = 1,
                                StoreID = clsPublic.StoreId,
                                Description = this.txtDescription.Text,
                                DocumentNumber = clsPublic.MaxDocumentNumber(clsPublic.Serial_Type.Khoroj),
                                OperationDate = this.maskedTextBox1.English_Date,
                                OperationTypeID = 6, //Anbar Gardani
                                Recycle = 1
                            };
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.InsertOnSubmit(t);
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                            long serialMainid = t.SerialMainID;

                            foreach (var khorojItems in lstSerialsKhorojInstance)
                            {
                                khorojItems.SerialMainID = serialMainid;
                                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails.InsertOnSubmit(khorojItems);
                            }
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                        }
                    }) == false) return;
                }
                else if (this._noAnbargardani == clsPublic.Noe_AnbarGardani.EnteghalBeSorateDasti)
                {
                    // Filled inside the save delegate and shown only after Core.Db.Save succeeds;
                    // it lists serials whose product belongs to another factory.
                    string strOtherFactoryMessage = null;
                    // This mode rebuilds stock for the filter. First, every serial currently in
                    // stock is written off in one Khoroj document. Then each grid row is weighed
                    // against the full document history, and its serial is queued or written again
                    // as needed.
                    if (Core.Db.Save(() =>
                    {

                        clsPublic.MaxDocumentNumber(clsPublic.Serial_Type.Vorod);
                        clsPublic.MaxDocumentNumber(clsPublic.Serial_Type.Khoroj);


                        TblSerialMain t;
                        List<TblSerialDetail> lstSerialsKhorojInstance = new List<TblSerialDetail>();
                        TblSerialDetail typeInstance = new TblSerialDetail();


                        List<sp_ExistSerialListResult> sp_ExistSerialListResultInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance
                                    .sp_ExistSerialList(this._intRepositoryID, this._lngProductParentID, this._lngProductID, this._intFactoryid, 0, null).ToList();       //find rows exit in this repositoryID

                        // Id of the Khoroj header that later detail rows attach to. It stays 0
                        // while no Khoroj header exists, and the per-row check below reads that to
                        // decide whether a new header is needed.
                        long khorojSerialMainId = 0;

                        // When stock exists, a Khoroj header (OperationTypeID 6) is saved and
                        // every stock serial gets a detail under it, keeping its own product and
                        // repository. Each detail is submitted as it is added, so the history
                        // queries below already include these write-offs.
                        if (sp_ExistSerialListResultInstance != null && sp_ExistSerialListResultInstance.Count() > 0)
                        {
                            t = new TblSerialMain()                                                             // Save Khoroj Anbar Gardani
                            {
                                OperationSystemDateTime = DateTime.Now,
                                CustomerID = 1,
                                StoreID = clsPublic.StoreId,
                                Description = this.txtDescription.Text,
                                DocumentNumber = clsPublic.MaxDocumentNumber(clsPublic.Serial_Type.Khoroj),
                                OperationDate = this.maskedTextBox1.English_Date,
                                OperationTypeID = 6, //Anbar Gardani
                                Recycle = 1
                            };
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.InsertOnSubmit(t);
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

                            khorojSerialMainId = t.SerialMainID;
                            foreach (var items in sp_ExistSerialListResultInstance)
                            {

                                typeInstance = new TblSerialDetail()
                                {
                                    SerialMainID = khorojSerialMainId,
                                    ProductID = items.ProductID.Value,
                                    RepositoryID = items.RepositoryID.Value,
                                    SerialNumber = items.SerialNumber,

                                };
                                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails.InsertOnSubmit(typeInstance);
                                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                            }
                        }

                        StringBuilder lstOtherFactorySerial = new StringBuilder();
                        // All products, used to find the factory of each grid row's product.
                        List<TblProduct> lstTbProduct = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.ToList();
                        // Details of active documents (Recycle == 1) with OperationTypeID 5, 2 or
                        // 6; this group includes the Khoroj type written by this form. The list is
                        // loaded after the write-off above, so those rows are part of it.
                        List<TblSerialDetail> lstSerialVorodKhoroj =
                                         clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails
                                         .Where(typeid => typeid.TblSerialMain.Recycle == 1 &&
                                                 (typeid.TblSerialMain.OperationTypeID == 5 || typeid.TblSerialMain.OperationTypeID == 2 || typeid.TblSerialMain.OperationTypeID == 6))
                                         .ToList();   //type of All Serials

                        // Details of active documents with OperationTypeID 1, 4 or 3; this group
                        // includes the Vorod type written by this form.
                        List<TblSerialDetail> lstSerialForExist =                                      //type of Existed Serials
                                         clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails
                                         .Where(typeid => typeid.TblSerialMain.Recycle == 1 &&
                                                 (
                                                 typeid.TblSerialMain.OperationTypeID == 1 ||
                                                 typeid.TblSerialMain.OperationTypeID == 4 ||
                                                 typeid.TblSerialMain.OperationTypeID == 3
                                                 )).ToList();

                        // Serials of the filter factory held in other repositories, fetched once
                        // and searched per row below.
                        List<sp_ExistSerialListResult> expRows = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ExistSerialList(0, 0, 0, this._intFactoryid, 0, null)
                                              .Where(rp => rp.RepositoryID != this._intRepositoryID).ToList();            //find rows exits in other repositoryID

                        List<sp_ExistSerialListResult> otherExist = new List<sp_ExistSerialListResult>();

                        // For each grid row, a row whose product belongs to another factory is
                        // only listed for the message, and a present row of this factory is
                        // balanced against its history. In both cases, copies of the serial in
                        // other repositories get Khoroj details.
                        for (int i = 0; i < this.grdSerialList.Rows.Count(); i++)
                        {
                            // Copies of this row's serial, matched by exact text, that sit in
                            // other repositories of the factory.
                            otherExist = expRows.Where(sn => sn.SerialNumber == this.grdSerialList.Rows[i].Cells["clmSerial"].Value.ToString()
                                                        && sn.RepositoryID != this._intRepositoryID).ToList();
                            // The row must have a clmproductId value, and that product must exist
                            // in lstTbProduct, because the value is parsed and the FirstOrDefault
                            // result is dereferenced. A null filter factory never equals a
                            // FactoryID, so in that case every row goes to the other-factory list.
                            long factoryid = lstTbProduct.Where(typeid => typeid.ProductID == long.Parse(this.grdSerialList.Rows[i].Cells["clmproductId"].Value.ToString())).FirstOrDefault().FactoryID;

                            if (factoryid == this._intFactoryid)
                            {
                                // An untouched check cell is null. It is set to the string "true",
                                // which Convert.ToBoolean accepts, so untouched rows count as
                                // present, matching how grdSerialList_ViewCellFormatting draws
                                // them.
                                if (this.grdSerialList.Rows[i].Cells["clmSerialExit"].Value == null)                                             //Default true for == null Value
                                {
                                    this.grdSerialList.Rows[i].Cells["clmSerialExit"].Value = "true";
                                }
                                // Rows marked absent get no detail in this branch; since the whole
                                // filtered stock was already written off above, they stay out of
                                // stock.
                                if (Convert.ToBoolean(this.grdSerialList.Rows[i].Cells["clmSerialExit"].Value.ToString()))                                //اگر سریال جدید باشد
                                {
                                    double resultCount = 0;
                                    // Counts this serial's records in the 5/2/6 group, comparing
                                    // serials without regard to case. Each filter field below
                                    // narrows the list only when it is above 0.
                                    List<TblSerialDetail> tblModelExit =
                                                    lstSerialVorodKhoroj.Where(typeid => typeid.SerialNumber.ToUpper()
                                                                                == this.grdSerialList.Rows[i].Cells["clmSerial"].Value.ToString().ToUpper()
                                                                                && typeid.TblSerialMain.Recycle == 1
                                                                                &&
                                                                                (typeid.TblSerialMain.OperationTypeID == 5
                                                                                || typeid.TblSerialMain.OperationTypeID == 2
                                                                                || typeid.TblSerialMain.OperationTypeID == 6)).ToList();
                                    if (this._intFactoryid > 0)
                                    {
                                        tblModelExit = tblModelExit.Where(typeid => typeid.TblProduct.FactoryID == this._intFactoryid).ToList();
                                    }
                                    if (this._lngProductParentID > 0)
                                    {
                                        tblModelExit = tblModelExit.Where(typeid => typeid.TblProduct.ParentID == this._lngProductParentID).ToList();
                                    }
                                    if (this._lngProductID > 0)
                                    {
                                        tblModelExit = tblModelExit.Where(typeid => typeid.ProductID == this._lngProductID).ToList();
                                    }
                                    if (this._intRepositoryID > 0)
                                    {
                                        tblModelExit = tblModelExit.Where(typeid => typeid.RepositoryID == this._intRepositoryID).ToList();
                                    }

                                    // resultCount holds the 5/2/6 count for now; further down it
                                    // becomes the 1/4/3 count minus this one.
                                    resultCount = tblModelExit.Count();


                                    // Same matching and the same narrowing for the 1/4/3 group.
                                    List<TblSerialDetail> tblModelForm =
                                                   lstSerialForExist.Where(typeid => typeid.SerialNumber.ToUpper() == this.grdSerialList.Rows[i].Cells["clmSerial"].Value.ToString().ToUpper()
                                                                               && typeid.TblSerialMain.Recycle == 1
                                                                               &&
                                                                               (
                                                                               typeid.TblSerialMain.OperationTypeID == 1
                                                                               || typeid.TblSerialMain.OperationTypeID == 4
                                                                               || typeid.TblSerialMain.OperationTypeID == 3
                                                                               )).ToList();
                                    if (this._intFactoryid > 0)
                                    {
                                        tblModelForm = tblModelForm.Where(typeid => typeid.TblProduct.FactoryID == this._intFactoryid).ToList();
                                    }
                                    if (this._lngProductParentID > 0)
                                    {
                                        tblModelForm = tblModelForm.Where(typeid => typeid.TblProduct.ParentID == this._lngProductParentID).ToList();
                                    }
                                    if (this._lngProductID > 0)
                                    {
                                        tblModelForm = tblModelForm.Where(typeid => typeid.ProductID == this._lngProductID).ToList();
                                    }
                                    if (this._intRepositoryID > 0)
                                    {
                                        tblModelForm = tblModelForm.Where(typeid => typeid.RepositoryID == this._intRepositoryID).ToList();
                                    }

                                    // Balance of the serial after the write-off. Example: a serial
                                    // with one type 1 record that was in stock now also has the
                                    // type 6 write-off, so 1 - 1 = 0. A serial with two 1/4/3
                                    // records and none in the other group gives 2.
                                    resultCount = tblModelForm.Count() - resultCount;
                                    // A fresh Khoroj header is created for every row with a
                                    // positive balance. It is also created once for the first row
                                    // that has other-repository copies while no Khoroj header
                                    // exists yet, so those copies have a header id to attach to.
                                    if (resultCount > 0 || (otherExist.Count() > 0 && khorojSerialMainId == 0))
                                    {
                                        t = new TblSerialMain()
                                        {
                                            CustomerID = 1,
                                            StoreID = clsPublic.StoreId,
                                            Description = this.txtDescription.Text,
                                            DocumentNumber = clsPublic.MaxDocumentNumber(clsPublic.Serial_Type.Khoroj),
                                            OperationSystemDateTime = DateTime.Now,
                                            OperationDate = this.maskedTextBox1.English_Date,
                                            OperationTypeID = 6,
                                            Recycle = 1
                                        };
                                        clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.InsertOnSubmit(t);
                                        clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                                        khorojSerialMainId = t.SerialMainID;

                                    }

                                    // Runs |resultCount| + 1 times, because j starts at -1. With a
                                    // balance of 0 there is one pass, and the serial is queued
                                    // once. A balance of -1 gives two passes, so it is queued
                                    // twice. A balance of 2 gives three passes, adding three
                                    // Khoroj details under the current header.
                                    for (int j = -1; j < Math.Abs(resultCount); j++)
                                    {

                                        // A non-positive balance queues the serial in
                                        // lstSerialsKhorojInstance, which is saved below as the
                                        // Vorod document. A filter repository of 0 is replaced by
                                        // the first row of TblRepositories.
                                        if (resultCount <= 0)
                                        {                                               //Save Vorod Anbar Gardani for insert new serial with Value
                                            lstSerialsKhorojInstance.Add(new TblSerialDetail()
                                            {
                                                ProductID =
                                                    this.grdSerialList.Rows[i].Cells["clmproductId"].Value != null
                                                              ? long.Parse(this.grdSerialList.Rows[i].Cells["clmproductId"].Value.ToString())
                                                              : tbProduct.Where(pid => pid.FactoryID == int.Parse(this._intFactoryid.ToString()) && pid.showInList == false).FirstOrDefault().ProductID,
                                                RepositoryID = this._intRepositoryID == 0 ? clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.FirstOrDefault().RepositoryID : this._intRepositoryID.Value,
                                                SerialNumber = this.grdSerialList.Rows[i].Cells["clmSerial"].Value.ToString(),
                                            });

                                        }
                                        else if (resultCount > 0)
                                        {

                                            // A positive balance inserts a Khoroj detail right
                                            // away under khorojSerialMainId and submits it.
                                            typeInstance = new TblSerialDetail()                    // Save Khoroj Anbar Gardani for check Serial In List
                                            {
                                                SerialMainID = khorojSerialMainId,
                                                ProductID =
                                                  this.grdSerialList.Rows[i].Cells["clmproductId"].Value != null
                                                            ? long.Parse(this.grdSerialList.Rows[i].Cells["clmproductId"].Value.ToString())
                                                            : tbProduct.Where(pid => pid.FactoryID == int.Parse(this._intFactoryid.ToString()) && pid.showInList == false).FirstOrDefault().ProductID,
                                                RepositoryID = this._intRepositoryID == 0 ? clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.FirstOrDefault().RepositoryID : this._intRepositoryID.Value,
                                                SerialNumber = this.grdSerialList.Rows[i].Cells["clmSerial"].Value.ToString()

                                            };

                                            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails.InsertOnSubmit(typeInstance);
                                            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                                        }

                                    }
                                }
                            }
                            else
                            {
                                // Serials whose product belongs to another factory are collected,
                                // comma-separated, for the closing message and are not queued.
                                lstOtherFactorySerial.Append(this.grdSerialList.Rows[i].Cells["clmSerial"].Value.ToString() + ",");
                            }

                            //Push other repository rows to Save again with in this repositoryID
                            if (otherExist.Count() > 0)
                            {
                                // Each other-repository copy gets a Khoroj detail in its own
                                // repository under the current Khoroj header. This runs for every
                                // grid row, whether or not its product matched the factory.
                                foreach (var oEx in otherExist)
                                {

                                    typeInstance = new TblSerialDetail()
                                    {
                                        ProductID = oEx.ProductID.Value,
                                        RepositoryID = oEx.RepositoryID.Value,
                                        SerialNumber = oEx.SerialNumber,
                                        SerialMainID = khorojSerialMainId,

                                    };
                                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails.InsertOnSubmit(typeInstance);
                                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                                }
                            }

                        }

                        TblSerialMain tm;
                        // Queued serials are saved as one Vorod document (OperationTypeID 3),
                        // numbered from the Vorod sequence, in the same header-then-details order.
                        if (lstSerialsKhorojInstance != null && lstSerialsKhorojInstance.Count() > 0)
                        {
                            tm = new TblSerialMain()                                        //Save Vorod Anbar Gardani
                            {
                                CustomerID = 1,
                                StoreID = clsPublic.StoreId,
                                Description = this.txtDescription.Text,
                                DocumentNumber = clsPublic.MaxDocumentNumber(clsPublic.Serial_Type.Vorod),
                                OperationDate = this.maskedTextBox1.English_Date,
                                OperationTypeID = 3, //Anbar Gardani
                                Recycle = 1,
                                OperationSystemDateTime = DateTime.Now
                            };

                            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.InsertOnSubmit(tm);
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

                            var sericalMainId = tm.SerialMainID;

                            foreach (var vorodItems in lstSerialsKhorojInstance)          //lstSerialsKhorojInstance -> save as vorod
                            {
                                vorodItems.SerialMainID = sericalMainId;
                                // Each detail inserted is a new TblSerialDetail copied from the
                                // queued one; the queued object itself only gets its SerialMainID
                                // set and is not inserted.
                                typeInstance = new TblSerialDetail()
                                {
                                    SerialMainID = sericalMainId,
                                    ProductID = vorodItems.ProductID,
                                    RepositoryID = vorodItems.RepositoryID,
                                    SerialNumber = vorodItems.SerialNumber
                                };
                                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails.InsertOnSubmit(typeInstance);
                            }
                        }

                        // Submits the Vorod details; it also runs when nothing was queued.
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

                        // Factory row, used only for its name in the message.
                        var FactoryTypeId = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories
                            .Where(fid => fid.FactoryID == this._intFactoryid).FirstOrDefault();

                        // The message is built only when at least one serial was skipped for
                        // belonging to another factory.
                        if (!string.IsNullOrEmpty(lstOtherFactorySerial.ToString()))
                        {
                            strOtherFactoryMessage = $@"شماره سریال های زیر مربوط به {FactoryTypeId.FactoryName} نمیباشد و در این انبارگردانی اعمال نمیشود" + "\n\n" + lstOtherFactorySerial.ToString();
                        }


                    }) == false) return;

                    // Reached only after a successful save, because a false result from
                    // Core.Db.Save returns earlier.
                    if (strOtherFactoryMessage != null)
                    {
                        AppMessageBox.Show(strOtherFactoryMessage, "",
                                                           MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                // Closes the form for either mode, and for any other mode value, once the save
                // delegate (if one ran) has succeeded.
                this.Close();
            }
        }

        private void chkHameMojod_CheckedChanged(object sender, EventArgs e)
        {
            // Checking this box unchecks the other box and marks every row present. Unchecking it
            // leaves the rows as they are. Setting chkHameNaMojod.Checked to false fires that
            // handler, which acts only when checked, so the two handlers do not call each other in
            // a loop.
            if (this.chkHameMojod.Checked == true)
            {
                this.chkHameNaMojod.Checked = false;
                for (int i = 0; i < this.grdSerialList.Rows.Count(); i++)
                {
                    this.grdSerialList.Rows[i].Cells["clmSerialNotExit"].Value = false;
                    this.grdSerialList.Rows[i].Cells["clmSerialExit"].Value = true;
                }
            }
        }

        private void chkHameNaMojod_CheckedChanged(object sender, EventArgs e)
        {
            // Mirror of chkHameMojod_CheckedChanged: checking it unchecks the other box and marks
            // every row absent.
            if (this.chkHameNaMojod.Checked == true)
            {
                this.chkHameMojod.Checked = false;
                for (int i = 0; i < this.grdSerialList.Rows.Count(); i++)
                {
                    this.grdSerialList.Rows[i].Cells["clmSerialNotExit"].Value = true;
                    this.grdSerialList.Rows[i].Cells["clmSerialExit"].Value = false;
                }
            }
        }

        private void btnAddSerial_Click(object sender, EventArgs e)
        {
            // With no product chosen in the filter (0) the serial dialog gets -1, its "no product
            // fixed", and finds each serial's product by its serial model.
            this.frmSerialInstance.lngProductID = this._lngProductID > 0 ? this._lngProductID.Value : -1;
            this.frmSerialInstance.SerialCount = 50000;

            // In file mode (third combo entry), manual entry in the dialog is turned off and its
            // file-reading handler runs before the dialog is shown. Otherwise manual entry is
            // turned back on, since an earlier file round may have turned it off on this reused
            // instance.
            if (this.cmbTypeOfProductName.SelectedIndex > 1)
            {
                this.frmSerialInstance.txtSerial.Enabled = this.frmSerialInstance.btnAddSerial.Enabled = false;
                this.frmSerialInstance.btnReadSerialFromFile_Click(sender, null);
            }
            else
            {
                this.frmSerialInstance.txtSerial.Enabled = this.frmSerialInstance.btnAddSerial.Enabled = true;
            }

            // Serials reach the grid only when the dialog closes with OK. On cancel, the dialog's
            // table is left as it is.
            if (this.frmSerialInstance.ShowDialog(this) == DialogResult.OK)
            {
                this.AddSerialToList(clsPublic.Operation_Type.Add);
            }
        }
        private void AddSerialToList(clsPublic.Operation_Type Operation_Type)
        {
            // Nothing to add when the dialog never built its table.
            if (this.frmSerialInstance.dataTable == null)
                return;


            // Joins each dialog row with TblProducts on ProductID, so serials whose product is
            // missing from TblProducts are dropped; serials containing "(" or ")" are dropped too.
            // Distinct removes rows equal in all four projected fields, so the same serial entered
            // twice for one product appears once.
            var tblSerial = this.frmSerialInstance.dataTable.AsEnumerable().Join(clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts, p => p.Field<long>("ProductID"), tp => tp.ProductID, (p, tp) => new { p, tp }).Where(a => !a.p.Field<string>("ProductSerial").Contains("(") && !a.p.Field<string>("ProductSerial").Contains(")")).Select(a => new { ProductSerial = a.p.Field<string>("ProductSerial"), ProductID = a.p.Field<long>("ProductID"), ProductName = a.tp.ProductName, ProductMainSerial = a.tp.ProductSerial }).Distinct().ToList();

            // Current stock for the filter; here it is used only to copy product and repository
            // details.
            List<sp_ExistSerialListResult> sp_ExistSerialListResultInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ExistSerialList(this._intRepositoryID, this._lngProductParentID, this._lngProductID, this._intFactoryid, 0, null).ToList();

            for (int i = 0; i < tblSerial.Count(); i++)
            {
                // Matched by ProductID, not by serial. Any stock row of the same product lends its
                // factory, group and repository fields, and the new serial is put in SerialNumber.
                var existRow = sp_ExistSerialListResultInstance.Where(sn => sn.ProductID == tblSerial[i].ProductID).FirstOrDefault();

                if (existRow != null)
                {

                    // Rows are only appended, with no check against serials already listed, so a
                    // serial entered in two rounds shows up twice.
                    this.sp_ExistSerialListResultInstance.Add(new sp_ExistSerialListResult()
                    {
                        CustomerID = 1,
                        FactoryID = existRow.FactoryID,
                        FactoryName = existRow.FactoryName,
                        ParentID = existRow.ParentID,
                        ProductGroupName = existRow.ProductGroupName,
                        ProductID = existRow.ProductID,
                        ProductName = existRow.ProductName,
                        ProductSerial = existRow.ProductSerial,
                        RepositoryID = existRow.RepositoryID,
                        RepositoryName = existRow.RepositoryName,
                        SerialNumber = tblSerial[i].ProductSerial
                    });
                }
                else
                {
                    // The product has no row in current stock, so its details come from
                    // TblProducts, where the join above ensures this ProductID exists. A
                    // repository of 0 becomes 1, and the descriptive fields are left empty.
                    var tbProduct = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(tpId => tpId.ProductID == tblSerial[i].ProductID).FirstOrDefault();
                    this.sp_ExistSerialListResultInstance.Add(new sp_ExistSerialListResult()
                    {
                        CustomerID = 1,
                        FactoryID = tbProduct != null ? tbProduct.FactoryID : 1,
                        ProductID = tbProduct.ProductID,
                        ProductName = tbProduct.ProductName,
                        RepositoryID = this._intRepositoryID == 0 ? 1 : this._intRepositoryID,
                        SerialNumber = tblSerial[i].ProductSerial,
                        CustomerName = "",
                        FactoryName = "",
                        OperationTypeID = null,
                        OperationTypeName = null,
                        ParentID = 0,
                        ProductGroupName = "",
                        ProductSerial = tbProduct.ProductSerial,
                        RowNumber = null
                    });
                }
            }
            // Setting null first makes the grid drop its binding before the same list object is
            // assigned again, so the new rows show. The rebind also raises
            // grdSerialList_DataBindingComplete.
            this.grdSerialList.DataSource = null;
            this.grdSerialList.DataSource = this.sp_ExistSerialListResultInstance;

            // Empties the reused dialog, so the next btnAddSerial_Click starts with no serials
            // left over from this round.
            this.frmSerialInstance.dataTable.Clear();
            this.frmSerialInstance.radGridView1.DataSource = null;
        }

        #endregion

        private void frmAnbarGardani_KeyDown(object sender, KeyEventArgs e)
        {
            // F2 runs the same handler as the Save button, but only while that button is enabled.
            // The handler never reads its EventArgs, so null is passed.
            if (e.KeyCode == Keys.F2 && this.btnSaveJaltelin.Enabled == true)
            {
                this.btnSaveJaltelin_Click(sender, null);
            }
        }

        /// <summary>
        /// Wired to the grid's DefaultValuesNeeded event but has no body; the grid's AllowAddNewRow
        /// is false.
        /// </summary>
        private void grdSerialList_DefaultValuesNeeded(object sender, Telerik.WinControls.UI.GridViewRowEventArgs e)
        {

        }

        private void button1_Click(object sender, EventArgs e)
        {

        }
    }
}
