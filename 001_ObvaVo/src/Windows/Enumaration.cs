namespace ObvaVo.Windows
{
    public class Enumaration
    {
        public Enumaration()
        {
        }

        /// <summary>
        /// Numbers are assigned explicitly, so reordering or inserting members does not shift
        /// existing values. The message enums share one numbering range: 9–11 and 16–18 here, 12–14
        /// for send types.
        /// </summary>
        public enum Message_Send_Type
        {
            Send_Only = 12,
            Send_Group = 13,
            Send_Region = 14
        }
        public enum Message_Type
        {
            SendSms = 9,
            SendFax = 10,
            SenEmail = 11,
            ReceiveSMS = 16,
            ReceiveFax = 17,
            ReceiceEmail = 18,
            پیامک_تحویل_کالا_به_نصاب = 19
        }

        public enum Text_Input_Type
        {
            Text = 0,
            Currency = 1,
            Number = 2,
            Date = 3,
            Time = 4,
            // Other names the forms use. Free text:
            All = Text, AllChar = Text, String = Text, Text_String = Text, Normal = Text, NormalText = Text,
            General = Text, None = Text, Lable = Text, string_Size_Null_or_whitespace = Text,
            AllPersianLetter = Text, PersianCharacterOnly = Text,
            // whole numbers:
            Int = Number, Intiger = Number, int_32 = Number, int_64 = Number, LongNumber = Number,
            Numeric = Number, Numeric_Without_Decimal = Number, Continuous_Numeric = Number,
            Only_Number = Number, Digit_Only = Number,
            // amounts, which keep one decimal mark:
            Money = Currency, Double = Currency, Int_and_Decimal = Currency, Numeric_With_Decimal = Currency,
            Only_Number_With_Coma = Currency,
            // a signed number has no filter of its own, so it is typed as free text.
            PositivNegativeNumber = 5,
        }

        public enum Document_Type
        {
            Save_Mode = 0,
            Edit_Mode = 1,
            Ok_Mode = 2,
            View_Mode = 3,
            Delete_Mode = 4,
            // Other names the forms use for these modes. A form's tag holds the mode's name, and
            // another form compares it with the name it knows, so the same mode is one value.
            New = Save_Mode, New_Doc = Save_Mode, New_Document = Save_Mode, NewDocument = Save_Mode, Add_Document = Save_Mode, AddDocument = Save_Mode, Add_New = Save_Mode, Save = Save_Mode, Insert = Save_Mode, جدید = Save_Mode,
            Edit = Edit_Mode, Edit_Doc = Edit_Mode, Edit_Document = Edit_Mode, EditDocument = Edit_Mode, edittype = Edit_Mode, edit_mode = Edit_Mode, اصلاح_سند = Edit_Mode,
            View = View_Mode, View_Doc = View_Mode, View_Document = View_Mode, viewtype = View_Mode, show = View_Mode, ReadOnly = View_Mode,
            Delete = Delete_Mode, delete = Delete_Mode, DeleteDocument = Delete_Mode,
            // Other modes, each with a value of its own.
            Print = 5,
            Ahead = 6,
            lngInvoiceID = 7,
            Search = 8,
            NormalAndNotViewing = 9,
            ViewingAndPerview = 10,
            Invoice = 11,
            Return = 12,
            PreInvoice = 13,
            VariziKala = 14,
            BargashtForush = 15,
            Forush = 16,
            Order_Invoice = 17,
            Khoroj_Invoice = 18,
            ReciveCheck = 19,
            DayfoteEgtebary = 20,
            EditIncomeCheck = 21,
            EditOutgoingCheck = 22,
            Sanim_Invoice = 23,
            Sanim = 24,
            پیش_نمایش_فاکتور = 25,
            Vorod = 26,
            Preview = 27,
            ImmediatePayment = 28,
            Document_Cantineu = 29,
        }

        public enum UserControlType
        {
            Header = 0,
            Body = 1,
            Footer = 2,
            // Other names the forms use: header and footer strips take those colours, the rest the body's.
            Header1 = Header, ReportHeader = Header, HeaderBackColor = Header,
            FooterPanel = Footer, FooterBackColor = Footer, FooterBody = Footer, Footer_Body = Footer,
            Default = Body, Normal = Body, _None = Body, Myform = Body, MainForm = Body, Child = Body, DetailMaster = Body,
            Search = Body, frmJaltelin = Body, PanelHeaderFooterBody = Body, FormSter = Body, Transparent = Body,
            TransparentBackColor = Body, Gray_One = Body, Gray_Three = Body, Font_Color_Button = Body,
            HeaderBody = Body, Header_Footer = Body,
        }

        public enum Input_Languege
        {
            Farsi = 0,
            English = 1,
            // Other names the forms use. Persian and Arabic are typed right to left.
            Persian = Farsi, fa_IR = Farsi, Fa_Ir = Farsi, Arabic = Farsi, EN = English,
            // No language: the direction is left as it is.
            None = 2, Normal = None
        }

        public enum FormType
        {
            DataEntry = 0,
            Report = 1,
            Dialog = 2,
            Form = 3,
            Question = 4,
            Other = 5,
            AdvanceForm = 6,
            Setting = 7,
            Modal = 8,
            AddUpdateWithHelp = 9,
            InputForm = 10,
            Search = 11,
            Tasvir = 12,
            DashBord = 13,
            MaterialForm = 14,
            Alert = 15,
            Professional = 16,
            Child = 17,
        }

        /// <summary>
        /// There is no zero member, so default(Recycle) is not any named value. The same holds for
        /// enumSaveOrUpdate and NoeGozareshe_Serial.
        /// </summary>
        public enum Recycle
        {
            Exist = 1,
            Edit = 2,
            Delete = 3,
            Valid = Exist, INUSEDATA = Exist, Deleted = Delete, RECYCLEDDATA = Delete,
        }

        public enum enumSaveOrUpdate
        {
            Save = 1,
            Update = 2,
        }

        public enum CustomerType
        {
            Nothing = 0,
            Customer = 1,
            Acc = 2,
            Bank = 3,
            AsnadeDaryafti = 4,
            AsnadePardakhti = 5,
            AsnadeDarJaryaneVosol = 6,
            Visitor = 7,
            Sandogh = 8,
        }

        public enum DiscountType
        {
            None = 0,
            Percent = 1,
            TomanOrRial = 2,
            Nothing = None, Value = TomanOrRial,
        }

        /// <summary>
        /// The values run 1–16 without gaps. A new type should take the next free number rather
        /// than reuse one.
        /// </summary>
        public enum Invoice_And_PayReceipt_Type
        {
            FactoreKharid = 1,
            FactoreForosh = 2,
            BargashtAzKharid = 3,
            BarGashtAzForosh = 4,
            KharideArzi = 5,
            PishFactor = 6,
            KharideAmani = 7,
            Daryaft = 8,
            Pardakht = 9,
            ForosheAmani = 10,
            FactoreForosheArzi = 11,
            SanadeHesabdari = 12,
            GozashtaneCheckBeHesab = 13,
            CheckeBargashti = 14,
            KhorojeEnteghalAzAnbar = 15,
            VorodEnteghalBeAnbar = 16,

            // Other names the forms use for the same types; the stored number stays the one above.
            Buy = FactoreKharid, Buye = FactoreKharid, Kharid = FactoreKharid, Parchess = FactoreKharid,
            Purchase = FactoreKharid, PURCHASE = FactoreKharid, PurchaseFactor = FactoreKharid,
            PurchaseInvoice = FactoreKharid, InvoicePurchase = FactoreKharid, FactorForBuy = FactoreKharid,
            enumInvoice_BUY = FactoreKharid, Form_Of_Bought_Goods = FactoreKharid, فاکتور_خرید = FactoreKharid,
            خرید = FactoreKharid,
            Sales = FactoreForosh, Sell = FactoreForosh, Sale = FactoreForosh, Forush = FactoreForosh,
            Forosh = FactoreForosh, SalesInvoice = FactoreForosh, SaleInvoice = FactoreForosh,
            InvoiceSales = FactoreForosh, InvoiceSale = FactoreForosh, FactorForSales = FactoreForosh,
            enumInvoice_Sale = FactoreForosh, Form_Of_Saled_Goods = FactoreForosh, Normal_Invoice = FactoreForosh,
            فاکتور_فروش = FactoreForosh, فروش = FactoreForosh,
            Return_Buy = BargashtAzKharid, ReturnBuy = BargashtAzKharid, BuyReturn = BargashtAzKharid,
            PurchaseReturn = BargashtAzKharid, PurchaseReturnInvoice = BargashtAzKharid,
            ReturnPurchase = BargashtAzKharid, ReturnOfBuys = BargashtAzKharid, ReturnFromBuy = BargashtAzKharid,
            ParchessRevert = BargashtAzKharid, BargashtKharid = BargashtAzKharid, FactorForBuyRe = BargashtAzKharid,
            enumInvoice_Return_BuyBack = BargashtAzKharid, Form_Of_Return_By_Bought = BargashtAzKharid,
            فاکتور_برگشت_خرید = BargashtAzKharid, فاکتور_برگشت_از_خرید = BargashtAzKharid, برگشت_خرید = BargashtAzKharid,
            Return_Sell = BarGashtAzForosh, ReturnSell = BarGashtAzForosh, SellReturn = BarGashtAzForosh,
            SalesReturn = BarGashtAzForosh, SalesReturnInvoice = BarGashtAzForosh, SaleReturnInvoice = BarGashtAzForosh,
            ReturnOfSales = BarGashtAzForosh, ReturnFromSales = BarGashtAzForosh, SalesRevert = BarGashtAzForosh,
            BargashtForush = BarGashtAzForosh, BargashtForoosh = BarGashtAzForosh, BackFromSale = BarGashtAzForosh,
            FactorForSalesRe = BarGashtAzForosh, enumInvoice_Return_SaleBack = BarGashtAzForosh,
            Form_Of_Return_By_Saled = BarGashtAzForosh, InvoiceBazargardan = BarGashtAzForosh,
            فاکتور_برگشت_از_فروش = BarGashtAzForosh, برگشت_فروش = BarGashtAzForosh,
            PreInvoice = PishFactor, Pish_Factor = PishFactor, Proforma = PishFactor, Proforma_Invoice = PishFactor,
            FactorForBasket = PishFactor, Form_Of_Sale_preInvoice = PishFactor, enumInvoice_Temp_Sale = PishFactor,
            پیش_فاکتور_فروش = PishFactor, فاکتور_پیش_فروش = PishFactor,
            BuyAmani = KharideAmani, ConsignmentPurchase = KharideAmani,
            SanadeDaryaft = Daryaft, Receipt = Daryaft, PayReceiptIn = Daryaft, InReceiptCash = Daryaft,
            SanadePardakht = Pardakht, Payment = Pardakht, PayReceiptOut = Pardakht, PayReceiptCash = Pardakht,
            Consignment = ForosheAmani, SellAmani = ForosheAmani, ConsignmentSales = ForosheAmani,
            enumInvoice_Consignment_Sale = ForosheAmani, فروش_امانی = ForosheAmani,
            AccountingDocument = SanadeHesabdari, Account = SanadeHesabdari, سند_حسابداری = SanadeHesabdari,
            سند_عادي_حسابداری = SanadeHesabdari,
            PecheckRaghami_to_Bank = GozashtaneCheckBeHesab,
            Cheque_ReceivedBounced = CheckeBargashti,
            Invoice_Repository_Exit = KhorojeEnteghalAzAnbar, Exit = KhorojeEnteghalAzAnbar, Khoroj_Invoice = KhorojeEnteghalAzAnbar,
            Invoice_Repository_Enter = VorodEnteghalBeAnbar, Vorod_Invoice = VorodEnteghalBeAnbar,

            // Types the forms use that have no number above; each takes the next free one.
            None = 0,
            PreInvoicePurchase = 17, enumInvoice_Temp_BUY = PreInvoicePurchase,
            FactorForBuyOrder = 18,
            OrderSalesInvoice = 19, سفارش = OrderSalesInvoice,
            Estelam_To_Invoice = 20,
            InvoiceAggregated = 21,
            DailyCash = 22,
            PecheckPardakhti_from_Bank = 23,
            Asnad_Zimmat_Tahvildar_and_Hesab_Bank = 24,
            PayFactor = 25,
            فاکتور_تحویل_کالا = 26,
            فروش_سریع = 27,
            فاکتور_انبار = 28,
            RepositoryExitForSale = 29,
            RepositoryExitForUse = 30, فاکتور_پشتیبانی_مصرف = RepositoryExitForUse,
            ConversionDoc = 31,
            enumInvoice_Consignment_BuyBack = 32,
            enumInvoice_Consignment_ReturnSaleBack = 33,
            enumInvoice_Consignment_ReturnBuyBack = 34,
        }

        public enum NoeGozareshe_Serial
        {
            SerialHayeMojod = 1,
            VorodOKhorojeSerial = 2,
            VorodeSerial = 3,
            KhorojeSerial = 4,
            Anbargardani = 5,
            Ebtali = 6,
        }


        /// <summary>
        /// Product kinds as stored in ProductTypeID; physical goods are 1.
        /// </summary>
        public enum ProductType
        {
            کالای_فیزیکی = 1,
        }

        /// <summary>
        /// Kinds of rows in the bank table (Type); a bank account is 0.
        /// </summary>
        public enum ManageBatnek
        {
            BankAccount = 0,
        }

        /// <summary>
        /// Account kinds (AccountType) take the number of the document type that makes them.
        /// </summary>
        public enum Account_Type
        {
            Asnad_Zemmat_Tahvildar = Invoice_And_PayReceipt_Type.Asnad_Zimmat_Tahvildar_and_Hesab_Bank,
        }

        /// <summary>
        /// Whether a payroll row was paid or received, as the payment (9) and receipt (8) document types.
        /// </summary>
        public enum Payreceipt_Status
        {
            دریافت_شده = Invoice_And_PayReceipt_Type.Daryaft,
            پرداخت_شده = Invoice_And_PayReceipt_Type.Pardakht,
        }

        /// <summary>
        /// Editions that Program.int_Program_Type holds. 3 and 4 are the editions that keep offices
        /// as their parties; the group-ticket and transportation editions take numbers of their own.
        /// </summary>
        public enum ProgramType
        {
            Student = 3,
            DevelopmentCompanyEitelaf = 4,
            GroupTicket = 5,
            Transportation = 6,
            Silver = 8, // no code fixes its number: 8 is no other edition's
        }

    }
}
