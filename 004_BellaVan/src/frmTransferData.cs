/*
 * Synchronizes a local database with a remote one on a background worker. It first pulls missing
 * stores, users, customers, factories, salesmen, repositories, installers and products from the
 * remote side, then uploads local invoices that have no remote ID yet, and finally pushes the
 * Recycle flag of invoices already uploaded. The remote connection string is built from
 * totalProduct.txt, and the local one comes from clsPublic.strConnectionString. button1_Click
 * starts the worker, bakSendDataToServer_DoWork does all the data work and updates the progress
 * bars through Invoke, and bakSendDataToServer_RunWorkerCompleted re-enables the button; a user
 * close only minimizes the form.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using System.IO;
using BellaVan.Core;

namespace BellaVan
{
    public partial class frmTransferData : Form
    {
        /// <summary>
        /// Only builds the controls. No sync starts until button1 is clicked.
        /// </summary>
        public frmTransferData()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on the worker thread. Every step shares the two data contexts and the snapshot
        /// lists loaded at the start, and the steps run in a fixed order: the eight pull steps,
        /// then new invoices, then edited invoices. An exception thrown anywhere jumps to the
        /// single catch at the end, so the remaining steps are skipped for that run. e.Argument is
        /// not read, because the local connection comes straight from clsPublic.
        /// </summary>
        private void bakSendDataToServer_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                // The file must have at least four lines. With fewer, the indexing below throws
                // and the catch reports the error. Entries 0 to 3 feed the server, database, user
                // and password keys, in that order.
                string[] allLines1 = System.IO.File.ReadAllLines(Application.StartupPath + "\\totalProduct.txt");

                // Each of the four entries goes through clsPrinter.ReturnPrinterName before use,
                // so the returned values, not the raw file text, end up in the connection string.
                var str1 = clsPrinter.ReturnPrinterName(allLines1[0]);
                var str2 = clsPrinter.ReturnPrinterName(allLines1[1]);
                var str3 = clsPrinter.ReturnPrinterName(allLines1[2]);
                var str4 = clsPrinter.ReturnPrinterName(allLines1[3]);
                // Counts invoices handled in the upload phase, including ones that already existed
                // remotely. It drives the upload progress bar and its message.
                long lngCompleteTransaction = 0;



                string Constr = "Server=" + str1 + ";Database=" + str2 + ";User Id=" + str3 + "; Password=" + str4 + ";";


                // Client is the local database and Server the remote one. Both contexts live for
                // the whole method and are used from the worker thread and, inside Invoke, from
                // the UI thread.
                var Client = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString);
                var Server = new BellaVanRepositorydbmlDataContext(Constr);
                // All eight lookup tables are read in full from both sides up front. These lists
                // only serve to find which IDs are missing. The per-row copies below query Server
                // again, except for products, which read from the snapshot.
                var tStoreServer = Server.TblStores.ToList();
                var tStoreClient = Client.TblStores.ToList();

                var tUserServer = Server.TblUsers.ToList();
                var tUserClient = Client.TblUsers.ToList();

                var tFactoryServer = Server.TblFactories.ToList();
                var tFactoryClient = Client.TblFactories.ToList();

                var tCustomerServer = Server.TblCustomers.ToList();
                var tCustomerClient = Client.TblCustomers.ToList();

                var tSalesManServer = Server.TblSalesMans.ToList();
                var tSalesManClient = Client.TblSalesMans.ToList();

                var tRepositoryServer = Server.TblRepositories.ToList();
                var tRepositoryClient = Client.TblRepositories.ToList();

                var tInstallerServer = Server.TblInstallers.ToList();
                var tInstallerClient = Client.TblInstallers.ToList();

                var tProductServer = Server.TblProducts.ToList();
                var tProductClient = Client.TblProducts.ToList(); 
            
                // Invoices with ServerInvoiceID 0 count as not yet uploaded. The upload phase
                // later writes the remote ID back, which removes them from this set on the next
                // run.
                var tInvoiceClient = Client.TblInvoices.Where(sm => sm.ServerInvoiceID == 0).ToList();

                // Loads the detail rows of those same pending invoices once, so the upload loop
                // can filter them in memory by InvoiceID instead of querying per invoice.
                var tInvoiceDetails = Client.TblInvoiceDetails.Where(sm => sm.TblInvoice.ServerInvoiceID == 0).ToList();

                // Shared counter reused by every pull step and by the upload loop. Each step
                // resets it to 0 before counting its own rows.
                int EventCounter = 0;

                // The whole store step, including remote lookups and local inserts, runs inside
                // Invoke on the UI thread. The worker blocks until it returns, and the progress
                // bar can be set directly.
                this.Invoke(new MethodInvoker(delegate
                {
                    textBox1.Text = "بررسی وضعیت ارتباط با سرور عادی می باشد.";

                    // IDs present remotely but absent locally, found with Except, which also drops
                    // duplicates. Example: remote {1, 2, 3, 5} and local {1, 2} give {3, 5}, so
                    // two stores are copied and Maximum becomes 2.
                    var lstNotExistst =  tStoreServer.Select(sc => sc.StoreID).ToList().Except(tStoreClient.Select(sc => sc.StoreID).ToList()).ToList();

                    progressReciveStoreNameFromserver.Minimum = 0;
                    // Setting Maximum before the loop lets Value1 = EventCounter run from 1 up to
                    // exactly Maximum. With an empty list Maximum is 0 and the loop body never
                    // runs.
                    progressReciveStoreNameFromserver.Maximum =lstNotExistst.Count();
                    // The branch runs for an empty list as well, so the count message below is set
                    // even when no rows were missing.
                    if (lstNotExistst != null)
                    {
                        EventCounter = 0;

                        foreach (var item in lstNotExistst)
                        {
                            EventCounter++;

                            // Fetches the full remote row for this ID, converting item to long
                            // through its string form.
                            var data = Server.TblStores.Where(wh => wh.StoreID == long.Parse(item.ToString())).FirstOrDefault();

                            // The new local row is built from the fetched remote row field by
                            // field. A column added to TblStore must also be added here to be
                            // synchronized.
                            Client.TblStores.InsertOnSubmit(new TblStore
                            {
                                Address = data.Address,
                                CityID = data.CityID,
                                Description = data.Description,
                                FactorFrom = data.FactorFrom,
                                FactorTo = data.FactorTo,
                                IsActive = data.IsActive,
                                Mob = data.Mob,
                                StoreName = data.StoreName,
                                StoreStartDate = data.StoreStartDate,
                                Tel = data.Tel
                            });
                            // Each row is submitted on its own, so stores inserted before a
                            // failure stay committed locally even if a later row throws.
                            Client.SubmitChanges();
                            // Updating Value1 after each row gives live progress. With the example
                            // above it goes to 1, then 2.
                            progressReciveStoreNameFromserver.Value1 = EventCounter;
                        }
                        // Shows a formatted message with the count when at least one row was
                        // copied, and a fixed message when none were.
                        progressReciveStoreNameFromserver.Text = EventCounter != 0 ? string.Format("انتقال {0} مورد فروشگاه از سرور با موفقیت انجام شد", EventCounter.ToString()) : "فروشگاه جدیدی جهت انتقال از سرور وجود ندارد.";
                    }
                }));


                // Same pattern as the store step, applied to users. It starts only after the store
                // step's Invoke has returned, so stores are inserted before users, which carry a
                // StoreID.
                this.Invoke(new MethodInvoker(delegate
                {
                    textBox1.Text = "بررسی وضعیت ارتباط با سرور عادی می باشد.";

                    // Missing users are found by UserID, in the same way as stores.
                    var lstNotExistUserst = tUserServer.Select(sc => sc.UserID).ToList().Except(tUserClient.Select(sc => sc.UserID).ToList()).ToList();

                    progressReciveUserNameFromserver.Minimum = 0;
                    progressReciveUserNameFromserver.Maximum =lstNotExistUserst.Count();
                    if (lstNotExistUserst != null)
                    {
                        EventCounter = 0;

                        foreach (var item in lstNotExistUserst)
                        {
                            EventCounter++;

                            var data =Server.TblUsers.Where(wh => wh.UserID == long.Parse(item.ToString())).FirstOrDefault();

                            Client.TblUsers.InsertOnSubmit(new TblUser
                            {
                                AccessLevel = data.AccessLevel,
                                Active = data.Active,
                                BodyColor = data.BodyColor,
                                Edit_Password = data.Edit_Password,
                                focuscolor = data.focuscolor,
                                FooterColor = data.FooterColor,
                                HeaderColor = data.HeaderColor,
                                Password = data.Password,
                                Recycle = data.Recycle,
                                SpecificColor = data.SpecificColor,
                                StoreID = data.StoreID,
                                TitleColor = data.TitleColor,
                                UserName = data.UserName,
                                UserNumber = data.UserNumber
                            });
                            Client.SubmitChanges();
                            progressReciveUserNameFromserver.Value1 = EventCounter;
                        }
                        progressReciveUserNameFromserver.Text = EventCounter != 0 ? string.Format("انتقال {0} مورد کاربر از سرور با موفقیت انجام شد", EventCounter.ToString()) : "کاربر جدیدی جهت انتقال از سرور وجود ندارد.";
                    }
                }));


                // Customers are pulled third. Parent, join and account IDs are copied as the
                // remote values, without any remapping to local keys.
                this.Invoke(new MethodInvoker(delegate
                {
                    textBox1.Text = "بررسی وضعیت ارتباط با سرور عادی می باشد.";

                    var lstNotExistCustomerst = tCustomerServer.Select(sc => sc.CustomerID).ToList().Except(tCustomerClient.Select(sc => sc.CustomerID).ToList()).ToList();

                    progressReciveCustomerFromserver.Minimum = 0;
                    progressReciveCustomerFromserver.Maximum =lstNotExistCustomerst.Count();
                    if (lstNotExistCustomerst != null)
                    {
                        EventCounter = 0;

                        foreach (var item in lstNotExistCustomerst)
                        {
                            EventCounter++;

                            var data = Server.TblCustomers.Where(wh => wh.CustomerID == long.Parse(item.ToString())).FirstOrDefault();

                            Client.TblCustomers.InsertOnSubmit(new TblCustomer
                            {
                                
                          AccID = data.AccID,
                          AccMainCod =  data.AccMainCod,
                          AccountNumber= data.AccountNumber,
                          AccParentID = data.AccParentID,
                          Active = data.Active,
                          BirthDay= data.BirthDay,
                          Codes= data.Codes,
                          CreditWithCheck = data.CreditWithCheck,
                          CreditWithoutCheck= data.CreditWithoutCheck,
                          CustomerAccType = data.CustomerAccType,
                          CustomerAddress = data.CustomerAddress,
                          CustomerAliasName = data.CustomerAliasName,
                          CustomerCod = data.CustomerCod,
                          CustomerEmail = data.CustomerEmail,
                          CustomerFaxNumber = data.CustomerFaxNumber,
                          CustomerJoinParentID = data.CustomerJoinParentID,
                          CustomerMainCod = data.CustomerMainCod,
                          CustomerMob = data.CustomerMob,
                          CustomerName = data.CustomerName,
                          CustomerNationalCod = data.CustomerNationalCod,
                          CustomerParentID = data.CustomerParentID,
                          CustomerPostalCod = data.CustomerPostalCod,
                          CustomerSmsCenterNumber = data.CustomerSmsCenterNumber,
                          CustomerTel = data.CustomerTel,
                          CustomerType = data.CustomerType,
                          CustomerTypeCode = data.CustomerTypeCode,
                          CustomerWebSiteAddress = data.CustomerWebSiteAddress,
                          Date3 = data.Date3,
                          Date4 = data.Date4,
                          DateOfMarried = data.DateOfMarried,
                          Description = data.Description,
                          Email = data.Email,
                          Favorites = data.Favorites,
                          IdentityID = data.IdentityID,
                          IDNumber = data.IDNumber,
                          LevelID = data.LevelID,
                          Nature = data.Nature,
                          Recycle = data.Recycle,
                          RelationID = data.RelationID,
                          SettlementAccount1 = data.SettlementAccount1,
                          SettlementAccount2 = data.SettlementAccount2,
                          SettlementAccount3 = data.SettlementAccount3,
                          SettlementAccount4 = data.SettlementAccount4,
                          SettlementAccount5 = data.SettlementAccount5,
                          SettlementAccount6 = data.SettlementAccount6,
                          SettlementAccount7 = data.SettlementAccount7,
                          StoreID = data.StoreID,
                          TurnID = data.TurnID,
                          TypeOfBalance = data.TypeOfBalance,
                                WebSite = data.WebSite
                            });
                            Client.SubmitChanges();
                            progressReciveCustomerFromserver.Value1 = EventCounter;
                        }
                        progressReciveCustomerFromserver.Text = EventCounter != 0 ? string.Format("انتقال {0} مورد حساب از سرور با موفقیت انجام شد", EventCounter.ToString()) : "حساب جدیدی جهت انتقال از سرور وجود ندارد.";
                    }
                }));


                // Factories are compared by FactoryID. The image column is copied along with the
                // text fields.
                this.Invoke(new MethodInvoker(delegate
                {
                    textBox1.Text = "بررسی وضعیت ارتباط با سرور عادی می باشد.";

                    var lstNotExistFactorst = tFactoryServer.Select(sc => sc.FactoryID).ToList().Except(tFactoryClient.Select(sc => sc.FactoryID).ToList()).ToList();

                    progressReciveFactoryNameFromserver.Minimum = 0;
                    progressReciveFactoryNameFromserver.Maximum =lstNotExistFactorst.Count();
                    if (lstNotExistFactorst != null)
                    {
                        EventCounter = 0;

                        foreach (var item in lstNotExistFactorst)
                        {
                            EventCounter++;

                            var data =Server.TblFactories.Where(wh => wh.FactoryID == long.Parse(item.ToString())).FirstOrDefault();

                            Client.TblFactories.InsertOnSubmit(new TblFactory
                            {
                                Description = data.Description,
                                FactoryEmail = data.FactoryEmail,
                                FactoryFaxNumber = data.FactoryFaxNumber,
                                FactoryImage = data.FactoryImage,
                                FactoryName = data.FactoryName,
                                FactoryRefrenceID = data.FactoryRefrenceID,
                                FactorySmsCenterNumber = data.FactorySmsCenterNumber,
                                FactoryWebSiteAddress = data.FactoryWebSiteAddress,
                                FactoryWebSitePassword = data.FactoryWebSitePassword,
                                FactoryWebSiteUserName = data.FactoryWebSiteUserName,
                                SendEmailFromEmailID = data.SendEmailFromEmailID,
                                StoreCode = data.StoreCode,
                                StoreName = data.StoreName
                            });
                            Client.SubmitChanges();
                            progressReciveFactoryNameFromserver.Value1 = EventCounter;
                        }
                        progressReciveFactoryNameFromserver.Text = EventCounter != 0 ? string.Format("انتقال {0} مورد شرکت از سرور با موفقیت انجام شد", EventCounter.ToString()) : "شرکت جدیدی جهت انتقال از سرور وجود ندارد.";
                    }
                }));


                // Salesmen are compared by SalesManID and copied column by column as stored
                // remotely.
                this.Invoke(new MethodInvoker(delegate
                {
                    textBox1.Text = "بررسی وضعیت ارتباط با سرور عادی می باشد.";

                    var lstNotExistSalesManst = tSalesManServer.Select(sc => sc.SalesManID).ToList().Except(tSalesManClient.Select(sc => sc.SalesManID).ToList()).ToList();

                    progressReciveSalesManFromserver.Minimum = 0;
                    progressReciveSalesManFromserver.Maximum =lstNotExistSalesManst.Count();
                    if (lstNotExistSalesManst != null)
                    {
                        EventCounter = 0;

                        foreach (var item in lstNotExistSalesManst)
                        {
                            EventCounter++;

                            var data =Server.TblSalesMans.Where(wh => wh.SalesManID == long.Parse(item.ToString())).FirstOrDefault();

                            Client.TblSalesMans.InsertOnSubmit(new TblSalesMan
                            {
                                DateOfEnd = data.DateOfEnd,
                                DateOfStart = data.DateOfStart,
                                IsActive = data.IsActive,
                                NationalCod = data.NationalCod,
                                password = data.password,
                                SalesManAddress = data.SalesManAddress,
                                SalesManCod = data.SalesManCod,
                                SalesManDescription = data.SalesManDescription,
                                SalesManMob = data.SalesManMob,
                                SalesManName = data.SalesManName,
                                SalesManTel = data.SalesManTel
                            });
                            Client.SubmitChanges();
                            progressReciveSalesManFromserver.Value1 = EventCounter;
                        }
                        progressReciveSalesManFromserver.Text = EventCounter != 0 ? string.Format("انتقال {0} مورد فروشنده از سرور با موفقیت انجام شد", EventCounter.ToString()) : "فروشنده جدیدی جهت انتقال از سرور وجود ندارد.";
                    }
                }));


                // Repositories are compared by RepositoryID, and only their six descriptive
                // columns are copied.
                this.Invoke(new MethodInvoker(delegate
                {
                    textBox1.Text = "بررسی وضعیت ارتباط با سرور عادی می باشد.";

                    var lstNotExistRepositorytst = tRepositoryServer.Select(sc => sc.RepositoryID).ToList().Except(tRepositoryClient.Select(sc => sc.RepositoryID).ToList()).ToList();

                    progressReciveRepositoryNameFromserver.Minimum = 0;
                    progressReciveRepositoryNameFromserver.Maximum=lstNotExistRepositorytst.Count();
                    if (lstNotExistRepositorytst != null)
                    {
                        EventCounter = 0;

                        foreach (var item in lstNotExistRepositorytst)
                        {
                            EventCounter++;

                            var data = Server.TblRepositories.Where(wh => wh.RepositoryID == long.Parse(item.ToString())).FirstOrDefault();

                            Client.TblRepositories.InsertOnSubmit(new TblRepository
                            {
                                RepositoryAddress = data.RepositoryAddress,
                                RepositoryCod = data.RepositoryCod,
                                RepositoryDescription = data.RepositoryDescription,
                                RepositoryMob = data.RepositoryMob,
                                RepositoryName = data.RepositoryName,
                                RepositoryTel = data.RepositoryTel
                            });
                            Client.SubmitChanges();
                            progressReciveRepositoryNameFromserver.Value1 = EventCounter;
                        }
                        progressReciveRepositoryNameFromserver.Text = EventCounter != 0 ? string.Format("انتقال {0} مورد انبار از سرور با موفقیت انجام شد", EventCounter.ToString()) : "انبار جدیدی جهت انتقال از سرور وجود ندارد.";
                    }
                }));


                // Installers are the last lookup table pulled. Their progress goes to
                // progressReciveInstallerNameFromserver.
                this.Invoke(new MethodInvoker(delegate
                {
                    textBox1.Text = "بررسی وضعیت ارتباط با سرور عادی می باشد.";

                    var lstNotExistInstallertst = tInstallerServer.Select(sc => sc.InstallerID).ToList().Except(tInstallerClient.Select(sc => sc.InstallerID).ToList()).ToList();

                    progressReciveInstallerNameFromserver.Minimum = 0;
                    progressReciveInstallerNameFromserver.Maximum =lstNotExistInstallertst.Count();
                    if (lstNotExistInstallertst != null)
                    {
                        EventCounter = 0;

                        foreach (var item in lstNotExistInstallertst)
                        {
                            EventCounter++;

                            var data =Server.TblInstallers.Where(wh => wh.InstallerID == long.Parse(item.ToString())).FirstOrDefault();

                            Client.TblInstallers.InsertOnSubmit(new TblInstaller
                            {
                                Address = data.Address,
                                Description = data.Description,
                                InstallerCod = data.InstallerCod,
                                InstallerEndDate = data.InstallerEndDate,
                                InstallerName = data.InstallerName,
                                InstallerStartDate = data.InstallerStartDate,
                                IsActive = data.IsActive,
                                Mob = data.Mob,
                                NationalCod = data.NationalCod,
                                StoreID = data.StoreID,
                                Tel = data.Tel
                            });
                            Client.SubmitChanges();
                            progressReciveInstallerNameFromserver.Value1 = EventCounter;
                        }
                        progressReciveInstallerNameFromserver.Text = EventCounter != 0 ? string.Format("انتقال {0} مورد نصاب از سرور با موفقیت انجام شد", EventCounter.ToString()) : "نصاب جدیدی جهت انتقال از سرور وجود ندارد.";
                    }
                }));


                // Products differ from the other steps: a local row does not keep the remote
                // ProductID as its own key but stores it in ProductRefrenceID. This step also
                // leaves textBox1 unchanged.
                this.Invoke(new MethodInvoker(delegate
                {
                    // Remote ProductID values are compared with local ProductRefrenceID values.
                    // Example: remote {10, 11, 12} and local references {10, 12} leave {11}, so
                    // only product 11 is copied.
                    var lstNotExistProducttst = tProductServer.Select(sc => sc.ProductID).ToList().Except(tProductClient.Select(sc => sc.ProductRefrenceID).ToList()).ToList();

                    progressReciveProductFromserver.Minimum = 0;
                    progressReciveProductFromserver.Maximum =lstNotExistProducttst.Count();
                    if (lstNotExistProducttst != null)
                    {
                        EventCounter = 0;
                        foreach (var item in lstNotExistProducttst)
                        {
                            EventCounter++;

                            // Looks the row up in the remote snapshot loaded earlier instead of
                            // querying Server again.
                            var data =tProductServer.Where(wh => wh.ProductID == long.Parse(item.ToString())).FirstOrDefault();

                            // ProductRefrenceID is set to the remote ProductID. This makes the
                            // product drop out of the difference on the next run, and lets invoice
                            // details map local products back to remote IDs.
                            Client.TblProducts.InsertOnSubmit(new TblProduct
                            {
                                ProductName = data.ProductName,
                                ProductRefrenceID = data.ProductID,
                                AgencyUnitPrice = data.AgencyUnitPrice,
                                BarcodModel = data.BarcodModel,
                                CooperationUnitPrice = data.CooperationUnitPrice,
                                DateOfUpdate = data.DateOfUpdate,
                                Description = data.Description,
                                FactoryID = data.FactoryID,
                                GroupID = data.GroupID,
                                IsGroup = data.IsGroup,
                                LinkToCustomerIDInCancel = data.LinkToCustomerIDInCancel,
                                LinkToCustomerIDInEntry = data.LinkToCustomerIDInEntry,
                                LinkToCustomerIDInExit = data.LinkToCustomerIDInExit,
                                MajorUnitPrice = data.MajorUnitPrice,
                                ParentID = data.ParentID,
                                PointOfOrder = data.PointOfOrder,
                                ProductBarcod = data.ProductBarcod,
                                ProductCod = data.ProductCod,
                                ProductDiscountAmount = data.ProductDiscountAmount,
                                ProductDiscountAmountPercent = data.ProductDiscountAmountPercent,
                                ProductFactoryCode = data.ProductFactoryCode,
                                ProductFactoryType = data.ProductFactoryType,
                                ProductSerial = data.ProductSerial,
                                ProductTypeID = data.ProductTypeID,
                                Recycle = data.Recycle,
                                SerialCharacterCount = data.SerialCharacterCount,
                                SerialIsRequire = data.SerialIsRequire,
                                showInList = data.showInList,
                                SingleUnitPrice = data.SingleUnitPrice,
                                Unit1Count = data.Unit1Count,
                                Unit2Count = data.Unit2Count,
                                Unit3Count = data.Unit3Count,
                                UnitID1 = data.UnitID1,
                                UnitID2 = data.UnitID2,
                                UnitID3 = data.UnitID3,
                                UnitPrice = data.UnitPrice,
                                UnitPriceSalesAmount = data.UnitPriceSalesAmount,
                                UnitPriceSalesPercent = data.UnitPriceSalesPercent
                            });
                            Client.SubmitChanges();
                            progressReciveProductFromserver.Value1 = EventCounter;
                        }
                        progressReciveProductFromserver.Text = EventCounter != 0 ? string.Format("انتقال {0} مورد کالا از سرور با موفقیت انجام شد", EventCounter.ToString()) : "کالای جدیدی جهت انتقال از سرور وجود ندارد";
                    }
                }));

                // The upload phase runs on the worker thread and touches the UI only through
                // Invoke calls for the progress bar.
                if (tInvoiceClient.Count() != 0 )
                {
                    // Sets the range on the UI thread before the loop, so Value1 can climb to the
                    // number of pending invoices.
                    this.Invoke(new MethodInvoker(() =>
                    {
                        this.progressSendFactorToserver.Minimum= 0;//از اینجا شروع میکند
                        this.progressSendFactorToserver.Maximum = tInvoiceClient.Count();//تعداد فاکتور که باید آپدیت شود
                    }));
                    
                    EventCounter = 0;
                    foreach (var  invoice in tInvoiceClient)
                    {
                        EventCounter++;
                        // Stays 0 unless a remote invoice is found or created. It is written back
                        // as the local ServerInvoiceID after this invoice is handled.
                        long intServerId = 0;
                        var intClientID = invoice.InvoiceID;
                        // Checks whether an earlier run already created this invoice remotely,
                        // matching the local InvoiceID stored as ClientInvoiceID plus StoreID,
                        // InvoiceType and DocumentNumber. On a match its ID is reused and nothing
                        // is inserted, so an invoice inserted remotely but never marked locally is
                        // not uploaded twice.
                        var itemServer = Server.TblInvoices.Where(wh => wh.ClientInvoiceID == invoice.InvoiceID && wh.StoreID == invoice.StoreID && wh.InvoiceType == invoice.InvoiceType && wh.DocumentNumber == invoice.DocumentNumber).FirstOrDefault();
                        if (itemServer != null)
                        {
                            intServerId = itemServer.InvoiceID;
                        }
                        else
                        {
                            // The remote inserts for one invoice are passed to Db.SaveOn as a
                            // lambda together with Server. The lambda sets intServerId through the
                            // closure.
                            Db.SaveOn(Server, () =>
                            {

                                long MainDocumentID = 0;

                                // A main document row is created first because the invoice needs
                                // its MainDocumentID. Its StoreID comes from clsPublic.StoreId,
                                // while the invoice keeps the local invoice's own StoreID.
                                var newMainDoc = new TblMainDocument { StoreID = clsPublic.StoreId, CustomerID = invoice.CustomerID, RefrenceID = invoice.InvoiceType, DocumentSerialNumber = invoice.DocumentNumber };

                                Server.TblMainDocuments.InsertOnSubmit(newMainDoc);

                                // The key read on the next line is available on newMainDoc only
                                // after this submit.
                                Server.SubmitChanges();

                                // Captured before the invoice is built, so the new invoice row
                                // points at this main document.
                                MainDocumentID = newMainDoc.MainDocumentID;

                                var add = new TblInvoice
                                {
                                    CustomerID = invoice.CustomerID,
                                    Address = invoice.Address,
                                    ChangeFromInvoiceID = invoice.ChangeFromInvoiceID,
                                    ChangeToFactor = invoice.ChangeToFactor,
                                    ClientInvoiceID = invoice.InvoiceID,
                                    CustomerCodes = invoice.CustomerCodes,
                                    CustomerName = invoice.CustomerName,
                                    Decisive = invoice.Decisive,
                                    DeliveryDate = invoice.DeliveryDate,
                                    Description = invoice.Description,
                                    DiscountAmount = invoice.DiscountAmount,
                                    DiscountPercent = invoice.DiscountPercent,
                                    DiscountType = invoice.DiscountType,
                                    DocumentNumber = invoice.DocumentNumber,
                                    FromOtherDevice = invoice.FromOtherDevice,
                                    InstallerID = invoice.InstallerID,
                                    InstallerTypeID = invoice.InstallerTypeID,
                                    InvoiceDate = invoice.InvoiceDate,
                                    InvoiceSystemDateTime = invoice.InvoiceSystemDateTime,
                                    InvoiceType = invoice.InvoiceType,
                                    IsDelivery = invoice.IsDelivery,
                                    IsPreInvoice = invoice.IsPreInvoice,
                                    IsView = invoice.IsView,
                                    MainDocumentID = MainDocumentID,
                                    MergeFactorID = invoice.MergeFactorID,
                                    Mob = invoice.Mob,
                                    NationalCod = invoice.NationalCod,
                                    PostalCod = invoice.PostalCod,
                                    ReceiptAndOtherType = invoice.ReceiptAndOtherType,
                                    Recycle = invoice.Recycle,
                                    StoreID = invoice.StoreID,
                                    Tel = invoice.Tel,
                                    TotalAmount = invoice.TotalAmount,
                                    Transfer = invoice.Transfer,
                                    UserID = invoice.UserID
                                };
                                intClientID = (long)invoice.InvoiceID;
                                add.ClientInvoiceID = invoice.InvoiceID;
                                Server.TblInvoices.InsertOnSubmit(add);
                                // After this submit, add.InvoiceID holds the remote key that the
                                // detail rows need as their InvoiceID.
                                Server.SubmitChanges();
                                intServerId = add.InvoiceID;
                                // Uses only the details preloaded for pending invoices, filtered
                                // to this invoice.
                                foreach (var invoiceDetails in  tInvoiceDetails.Where(id => id.InvoiceID == invoice.InvoiceID).ToList())
                                {
                                    // Each detail gets the remote invoice ID, and its ProductID is
                                    // replaced by the local product's ProductRefrenceID, which is
                                    // the remote product ID. Example: a detail with local
                                    // ProductID 7, whose product has ProductRefrenceID 11, is
                                    // inserted remotely with ProductID 11. FactoryID, RepositoryID
                                    // and SalesManID are copied unchanged.
                                    var detailadd = new TblInvoiceDetail
                                    {
                                        DateOfTsv = invoiceDetails.DateOfTsv,
                                        DiscountAmount = invoiceDetails.DiscountAmount,
                                        DiscountPercent = invoiceDetails.DiscountPercent,
                                        FactoryID = invoiceDetails.FactoryID,
                                        InvoiceID = intServerId,
                                        ProductID = Client.TblProducts.Where(wh=>wh.ProductID== invoiceDetails.ProductID ).FirstOrDefault().ProductRefrenceID,
                                        Quantity = invoiceDetails.Quantity,
                                        Quantity2 = invoiceDetails.Quantity2,
                                        Quantity3 = invoiceDetails.Quantity3,
                                        RepositoryID = invoiceDetails.RepositoryID,
                                        RowDescription = invoiceDetails.RowDescription,
                                        SalesManID = invoiceDetails.SalesManID,
                                        TaxAmount = invoiceDetails.TaxAmount,
                                        TaxCityAmount = invoiceDetails.TaxCityAmount,
                                        TaxCityPercent = invoiceDetails.TaxCityPercent,
                                        TaxPercent = invoiceDetails.TaxPercent,
                                        TotalAmount = invoiceDetails.TotalAmount,
                                        TotalAmountTaxDiscount = invoiceDetails.TotalAmountTaxDiscount,
                                        UnitPrice = invoiceDetails.UnitPrice
                                    };
                                    // Each detail row is submitted on its own.
                                    Server.TblInvoiceDetails.InsertOnSubmit(detailadd);
                                    Server.SubmitChanges();
                                }
                                
                            });
                        }
                        
                        // Counted whether the invoice was newly inserted or matched one that
                        // already existed remotely.
                        lngCompleteTransaction++;

                        // Invoked through the progress bar, because this code runs on the worker
                        // thread.
                        this.progressSendFactorToserver.Invoke(new MethodInvoker(delegate
                        {
                            this.progressSendFactorToserver.Value1 = (int)lngCompleteTransaction;
                        }));
                        // Writing the remote ID back is what removes the invoice from the pending
                        // set next time. If this write-back fails, the exception is caught here,
                        // so the loop goes on with the next invoice.
                        try
                        {
                            var g = Client.TblInvoices.Where(wh => wh.InvoiceID == intClientID).FirstOrDefault();
                            g.ServerInvoiceID = intServerId;
                            Client.SubmitChanges();
                        }
                        catch (Exception)
                        {

                            // Appends a line pairing the remote and local IDs to SendToServerLog
                            // in the startup folder. File.AppendText creates the file on first
                            // use, and the name has no extension. The match query above lets a
                            // later run find that remote invoice again instead of inserting a
                            // copy.
                            using (StreamWriter sw = File.AppendText(Application.StartupPath+"\\SendToServerLog"))
                            {
                                sw.WriteLine(string.Format("ServerInvoiceID:{0},ClientInvoiceID:{1}", intServerId.ToString(), intClientID.ToString()));
                            }
                        }
                        // The message shows the running count and is rewritten after every
                        // invoice.
                        this.progressSendFactorToserver.Invoke(new MethodInvoker(delegate
                        {
                            if (lngCompleteTransaction!=0)
                                progressSendFactorToserver.Text = string.Format("انتقال {0} مورد فاکتور به سرور با موفقیت انجام شد", lngCompleteTransaction.ToString());
                        }));
                    }

                }

                // Selects invoices that are already uploaded, whose change has not been sent and
                // whose Recycle is not 1.
                var tInvoiceEdit = Client.TblInvoices.Where(wh => wh.ServerInvoiceID != 0  && wh.SendEditToServer != 1  && wh.Recycle!=1).ToList();

                if (tInvoiceEdit != null && tInvoiceEdit.Count() != 0)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        progressSendEditFactorToserver.Text = "در حال انتقال فاکتورهای اصلاح شده به سرور";
                    }));
                    // For each invoice, copies only the Recycle flag to the matching remote
                    // invoice, then sets SendEditToServer to 1 locally so it is not sent again.
                    // Both sides are submitted per invoice, so a failure leaves earlier invoices
                    // marked and later ones still pending.
                    foreach (var item in tInvoiceEdit)
                    {
                        var SearchForMatch = Server.TblInvoices.Where(wh => wh.InvoiceID == item.ServerInvoiceID).FirstOrDefault();
                        SearchForMatch.Recycle = item.Recycle;
                       
                        Server.SubmitChanges();

                        item.SendEditToServer = 1;
                        Client.SubmitChanges();
                    }
                    // Reached only after every invoice in the set was processed, so the count
                    // shown equals the size of tInvoiceEdit.
                    progressSendEditFactorToserver.Invoke(new MethodInvoker(delegate
                    {
                        progressSendEditFactorToserver.Text = tInvoiceEdit.Count().ToString() + " فاکتور اصلاح شده به سرور ارسال شد ";
                        
                    }));

                }
                else
                {
                    // With nothing to send, a fixed message is shown.
                    progressSendEditFactorToserver.Invoke(new MethodInvoker(delegate
                    {
                        progressSendEditFactorToserver.Text = ".فاکتور اصلاح شده  پیدا نشد";

                    }));

                }

            }
            catch (Exception ex)
            {
                // A failure in any step lands here and replaces the log text with a fixed message
                // followed by the exception text.
                this.Invoke(new MethodInvoker(delegate
                {
                    textBox1.Text = "در همسان سازی اطلاعات مشکل بوجود آمده ارتباط خود با شبکه و یا اینترنت را بررسی کنید. در صورت بر طرف نشدن مشکل با شرکت نمونه افزار تماس بگیرید.\n\n" + ex.Message;
                }));
                // A message containing "network" in any letter case marks the run as cancelled,
                // which BackgroundWorker passes to RunWorkerCompleted as Cancelled. Other errors
                // complete without that flag.
                if (ex.Message.ToLower().Contains("network"))
                {
                    e.Cancel = true;
                    
                }
            }
        }

      

        /// <summary>
        /// A user close is turned into minimizing, so the form and any running worker stay alive.
        /// Closes for other reasons, such as application exit, go ahead.
        /// </summary>
        private void frmTransferData_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.WindowState = FormWindowState.Minimized;
            }
        }


        /// <summary>
        /// Minimizes rather than closes, matching what the close button does.
        /// </summary>
        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;

        }

        /// <summary>
        /// Starts a sync only when totalProduct.txt exists in the startup folder,
        /// frmMain2.bolInternetConnection is true and the worker is idle; otherwise the click does
        /// nothing. The IsBusy check avoids a second RunWorkerAsync call, which throws while a run
        /// is active.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {

            if (File.Exists(Application.StartupPath.ToString() + "\\totalProduct.txt") == true && frmMain2.bolInternetConnection && bakSendDataToServer.IsBusy == false)
            {
                // Stays disabled until RunWorkerCompleted turns it back on.
                button1.Enabled = false;
                // The connection string passed as the argument is not read by DoWork.
                bakSendDataToServer.RunWorkerAsync(clsPublic.strConnectionString);
            }

        }

     

        /// <summary>
        /// Runs after DoWork ends, whether it finished, caught an error or set Cancel. It
        /// re-enables the button in every case, and neither e.Error nor e.Cancelled is checked.
        /// </summary>
        private void bakSendDataToServer_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            
            button1.Enabled = true;
        }

    }
}
