-- الگوی دفتر مالی تازه؛ clsFinancialBook.Create آن را بخش به بخش اجرا می‌کند.
-- SCHEMA: جدول‌ها و روال‌های ذخیره‌شده، DATA: اطلاعات پایه، FOREIGNKEYS: ارتباط جدول‌ها (پس از ثبت فروشگاه و کاربر مدیر).
-- جدول‌هایی که خود برنامه در هنگام کار می‌سازد اینجا نیستند.

-- #SECTION SCHEMA
CREATE TABLE [dbo].[TblAccount] (
    [AccountID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AccountDate] DATETIME2 NOT NULL,
    [MainDocumentID] BIGINT NOT NULL,
    [DocumentNumber] BIGINT NOT NULL,
    [Recycle] TINYINT NOT NULL,
    [UserID] SMALLINT NOT NULL,
    [AccountDateTimeRegister] DATETIME2 NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [CustomerID] BIGINT NOT NULL,
    [AccountType] TINYINT NOT NULL,
    [DraftID] BIGINT NULL,
    [BillNumber] BIGINT NOT NULL,
    [Automatic] TINYINT NOT NULL,
    [StoreID] INT NOT NULL,
    [ClientAccountID] BIGINT NOT NULL,
    [ServerAccountID] BIGINT NOT NULL
)
GO

CREATE TABLE [dbo].[TblAccountDetails] (
    [AccountDetailsID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AccountID] BIGINT NOT NULL,
    [Debit] MONEY NOT NULL,
    [Creditor] MONEY NOT NULL,
    [CustomerID] BIGINT NOT NULL,
    [RowDescription] NVARCHAR(MAX) NULL,
    [DraftCostID] INT NOT NULL,
    [BankId] INT NOT NULL,
    [PayReceiptID] INT NOT NULL,
    [CreditorID] BIGINT NOT NULL,
    [DebitID] BIGINT NOT NULL,
    [RowIndex] INT NOT NULL,
    [CashID] INT NOT NULL,
    [SalesManID] INT NOT NULL
)
GO

CREATE TABLE [dbo].[TblAccRelation] (
    [RelationID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [RelationName] NVARCHAR(150) NOT NULL
)
GO

CREATE TABLE [dbo].[TblArchiveDetails] (
    [ArchiveDetailsID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ArchiveDetialsDescription] NVARCHAR(MAX) NULL,
    [ArchiveFile] VARBINARY(MAX) NULL,
    [ArchiveFileExtension] VARCHAR(10) NULL,
    [FileTypeID] INT NOT NULL,
    [FileName] NVARCHAR(150) NOT NULL,
    [Path] NVARCHAR(MAX) NOT NULL,
    [ArchiveMainID] BIGINT NOT NULL
)
GO

CREATE TABLE [dbo].[TblArchiveMain] (
    [ArchiveMainID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ArchiveTitleID] BIGINT NOT NULL,
    [ArchiveDescription] NVARCHAR(MAX) NULL,
    [ArchiveName] NVARCHAR(250) NOT NULL,
    [DocumentNumber] BIGINT NOT NULL,
    [ArchiveDate] DATETIME NULL,
    [LastUpGradeDate] DATETIME NULL,
    [CountOfChange] INT NOT NULL,
    [CustomerID] BIGINT NOT NULL
)
GO

CREATE TABLE [dbo].[TblArchiveTitle] (
    [ArchiveTitleID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ArchiveTitleParentID] BIGINT NOT NULL,
    [ArchiveTitleName] NVARCHAR(250) NOT NULL,
    [ArchiveDescription] NVARCHAR(MAX) NULL,
    [DateOfCreate] DATETIME NULL,
    [ImportanceID] INT NOT NULL
)
GO

CREATE TABLE [dbo].[TblAutoGenerateSerialDetails] (
    [AutoGenerateSerialDetailsID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AutoGenerateSerialMainID] BIGINT NOT NULL,
    [ProductID] BIGINT NOT NULL,
    [SerialNumber] NVARCHAR(50) NOT NULL,
    [SeiralIndex] INT NOT NULL
)
GO

CREATE TABLE [dbo].[TblAutoGenerateSerialMain] (
    [AutoGenerateSerialMainID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [LastDateOfPrint] DATETIME2 NOT NULL,
    [InvoiceID] BIGINT NOT NULL,
    [DateOfCreate] DATE NOT NULL,
    [SerialMainID] BIGINT NOT NULL,
    [Recycle] TINYINT NOT NULL
)
GO

CREATE TABLE [dbo].[TblBank] (
    [BankId] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BankName] NVARCHAR(150) NOT NULL,
    [AsanBankID] INT NOT NULL,
    [Recycle] TINYINT NOT NULL,
    [Branch] NVARCHAR(50) NULL,
    [Jari] NVARCHAR(50) NULL,
    [Address] NVARCHAR(MAX) NULL,
    [Tel] NVARCHAR(50) NULL,
    [Type] TINYINT NULL,
    [BankCod] NVARCHAR(50) NULL,
    [Description] NVARCHAR(MAX) NULL,
    [CustomerID] BIGINT NOT NULL,
    [AccID] INT NULL
)
GO

CREATE TABLE [dbo].[TblBox] (
    [BoxID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BoxCod] NVARCHAR(150) NOT NULL,
    [UserID] SMALLINT NOT NULL,
    [Count] INT NOT NULL,
    [DateOfCreate] DATETIME NULL,
    [Recycle] TINYINT NOT NULL,
    [ReceiveFromCustomerID] BIGINT NOT NULL,
    [DeliveryToStoreID] INT NOT NULL,
    [DateOfDelivery] DATE NULL
)
GO

CREATE TABLE [dbo].[TblCar] (
    [CarID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CarName] NVARCHAR(50) NOT NULL,
    [CompanyID] INT NOT NULL
)
GO

CREATE TABLE [dbo].[TblCash] (
    [CashID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CashName] NVARCHAR(150) NOT NULL,
    [CustomerID] BIGINT NOT NULL,
    [SalesManID] INT NOT NULL,
    [UserID] SMALLINT NOT NULL,
    [Recycle] TINYINT NOT NULL,
    [AccID] BIGINT NULL,
    [CashCod] INT NOT NULL,
    [IsActive] BIT NOT NULL,
    [Description] NVARCHAR(MAX) NULL
)
GO

CREATE TABLE [dbo].[TblChat] (
    [ChatID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [DepartmentID] INT NOT NULL,
    [ChatHeader] NVARCHAR(500) NOT NULL,
    [Status] TINYINT NOT NULL,
    [SerialNumber] VARCHAR(30) NULL,
    [ChatType] TINYINT NOT NULL,
    [LinkWithChatID] BIGINT NOT NULL,
    [ChatContent] NVARCHAR(MAX) NOT NULL,
    [DateTime] DATETIME NULL
)
GO

CREATE TABLE [dbo].[TblCheck] (
    [AccountDetailsID] BIGINT NOT NULL,
    [CheckID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CheckType] TINYINT NOT NULL,
    [CheckNumber] BIGINT NOT NULL,
    [Jari] VARCHAR(50) NOT NULL,
    [BankId] INT NOT NULL,
    [Amount] BIGINT NOT NULL,
    [BranchCode] INT NULL,
    [BranchName] NVARCHAR(50) NULL,
    [CheckDate] DATE NOT NULL,
    [ParentID] BIGINT NOT NULL,
    [RefrenceID] INT NOT NULL,
    [Description] NVARCHAR(250) NULL,
    [ClientCheckID] BIGINT NOT NULL
)
GO

CREATE TABLE [dbo].[TblCheckStatus] (
    [CheckID] BIGINT NOT NULL PRIMARY KEY,
    [CheckStatus] INT NOT NULL
)
GO

CREATE TABLE [dbo].[TblChekRefrence] (
    [RefrenceID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [RefrenceName] NVARCHAR(50) NOT NULL
)
GO

CREATE TABLE [dbo].[TblCity] (
    [CityID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CityName] NVARCHAR(50) NOT NULL,
    [ParentID] INT NOT NULL,
    [CityCode] BIGINT NOT NULL,
    [OstanCode] NVARCHAR(50) NULL,
    [OstanName] NVARCHAR(50) NOT NULL
)
GO

CREATE TABLE [dbo].[TblColor] (
    [ColorID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ColorName] NVARCHAR(50) NOT NULL,
    [ColorArg] INT NOT NULL
)
GO

CREATE TABLE [dbo].[TblCustomer] (
    [CustomerID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CustomerName] NVARCHAR(150) NOT NULL,
    [CustomerWebSiteAddress] NVARCHAR(150) NULL,
    [CustomerSmsCenterNumber] NVARCHAR(50) NULL,
    [CustomerEmail] NVARCHAR(50) NULL,
    [CustomerMob] NVARCHAR(50) NULL,
    [CustomerTel] NVARCHAR(50) NULL,
    [CustomerFaxNumber] NVARCHAR(50) NULL,
    [Description] NVARCHAR(MAX) NULL,
    [CustomerCod] BIGINT NOT NULL,
    [CustomerAddress] NVARCHAR(MAX) NULL,
    [CustomerNationalCod] NVARCHAR(50) NULL,
    [CustomerPostalCod] NVARCHAR(50) NULL,
    [IdentityID] INT NOT NULL,
    [Active] BIT NOT NULL,
    [Recycle] BIT NOT NULL,
    [AccID] BIGINT NOT NULL,
    [DateOfMarried] DATETIME2 NULL,
    [BirthDay] DATETIME2 NULL,
    [Date3] DATETIME2 NULL,
    [Date4] DATETIME2 NULL,
    [Favorites] NVARCHAR(MAX) NULL,
    [AccountNumber] NVARCHAR(250) NULL,
    [CustomerParentID] BIGINT NOT NULL,
    [CustomerAliasName] NVARCHAR(250) NULL,
    [WebSite] NVARCHAR(250) NULL,
    [Email] NVARCHAR(250) NULL,
    [CreditWithCheck] BIGINT NOT NULL,
    [CreditWithoutCheck] BIGINT NOT NULL,
    [SettlementAccount1] BIT NOT NULL,
    [SettlementAccount2] BIT NOT NULL,
    [SettlementAccount3] BIT NOT NULL,
    [SettlementAccount4] BIT NOT NULL,
    [SettlementAccount5] BIT NOT NULL,
    [SettlementAccount6] BIT NOT NULL,
    [SettlementAccount7] BIT NOT NULL,
    [Codes] NVARCHAR(50) NULL,
    [TypeOfBalance] TINYINT NOT NULL,
    [RelationID] INT NOT NULL,
    [AccMainCod] BIGINT NOT NULL,
    [Nature] TINYINT NOT NULL,
    [AccParentID] BIGINT NULL,
    [CustomerAccType] INT NOT NULL,
    [CustomerTypeCode] TINYINT NOT NULL,
    [CustomerJoinParentID] BIGINT NULL,
    [CustomerType] TINYINT NOT NULL,
    [CustomerMainCod] BIGINT NOT NULL,
    [LevelID] INT NOT NULL,
    [TurnID] INT NOT NULL,
    [IDNumber] NVARCHAR(50) NULL,
    [StoreID] INT NOT NULL
)
GO

CREATE TABLE [dbo].[TblCustomerAccType] (
    [CustomerAccTypeID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CustomerAccTypeName] NVARCHAR(150) NOT NULL,
    [ParentID] BIGINT NOT NULL,
    [AccCod] BIGINT NOT NULL,
    [AccDescription] NVARCHAR(250) NULL,
    [TypeOfBalance] TINYINT NOT NULL,
    [Nature] TINYINT NULL,
    [RelationID] INT NOT NULL,
    [Recycle] TINYINT NOT NULL,
    [AccMainCod] BIGINT NOT NULL,
    [Level] TINYINT NOT NULL
)
GO

CREATE TABLE [dbo].[TblCustomerRelation] (
    [RelationID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CustomerID] BIGINT NOT NULL,
    [LinkToCustomerID] BIGINT NOT NULL,
    [Recycle] TINYINT NOT NULL
)
GO

CREATE TABLE [dbo].[TblDepartment] (
    [DepartmentID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [DepartmentName] NVARCHAR(250) NOT NULL
)
GO

CREATE TABLE [dbo].[TblDiningTable] (
    [TableID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [TableNumber] INT NOT NULL,
    [Title] NVARCHAR(50) NULL,
    [Capacity] INT NOT NULL,
    [IsActive] BIT NOT NULL,
    [SortOrder] INT NOT NULL
)
GO

CREATE TABLE [dbo].[TblEmailSetting] (
    [EmailID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [EmailType] TINYINT NOT NULL,
    [SmTP] NVARCHAR(150) NOT NULL,
    [EmailPortNumber] INT NOT NULL,
    [IsSsl] BIT NOT NULL,
    [EmailUserName] NVARCHAR(250) NOT NULL,
    [EmailPassword] NVARCHAR(250) NOT NULL,
    [EmailDescription] NVARCHAR(350) NULL
)
GO

CREATE TABLE [dbo].[TblEmploee] (
    [EmployeeID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CustomerID] BIGINT NOT NULL,
    [PeronalCode] NVARCHAR(50) NOT NULL,
    [Password] NVARCHAR(1500) NULL,
    [InsuranceCode] BIGINT NOT NULL,
    [MethodOfSalaryID] INT NOT NULL,
    [Salary] MONEY NOT NULL,
    [OverTimePrice] MONEY NOT NULL,
    [MaxHoursOfDelay] SMALLMONEY NOT NULL,
    [TypeOfWorkTime] TINYINT NOT NULL,
    [CoOverTime] SMALLMONEY NOT NULL,
    [CoNightWork] SMALLMONEY NOT NULL,
    [CoHoliday] SMALLMONEY NOT NULL,
    [CoDelay] SMALLMONEY NOT NULL,
    [CoAbsence] SMALLMONEY NOT NULL,
    [TypeOfWorkID] TINYINT NOT NULL,
    [DateStart] DATETIME NULL,
    [DateEnd] DATETIME NULL,
    [Description] NVARCHAR(MAX) NULL,
    [Pic] VARBINARY(MAX) NULL,
    [IsActive] BIT NOT NULL
)
GO

CREATE TABLE [dbo].[TblEmploeeTypeOfWork] (
    [TypeOfWorkID] TINYINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [TypeOfWorkName] NVARCHAR(50) NOT NULL
)
GO

CREATE TABLE [dbo].[TblExpression] (
    [ExpressionID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [FactoryID] INT NOT NULL,
    [ExpressionText] NVARCHAR(150) NOT NULL,
    [ExpressionRefrenceID] INT NOT NULL,
    [IsActive] BIT NOT NULL,
    [ExpressionTextLength] INT NOT NULL
)
GO

CREATE TABLE [dbo].[TblFactory] (
    [FactoryID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [FactoryName] NVARCHAR(150) NOT NULL,
    [FactoryWebSiteAddress] NVARCHAR(150) NULL,
    [FactorySmsCenterNumber] NVARCHAR(50) NULL,
    [FactoryEmail] NVARCHAR(50) NULL,
    [FactoryWebSiteUserName] NVARCHAR(50) NULL,
    [FactoryWebSitePassword] NVARCHAR(50) NULL,
    [FactoryFaxNumber] NVARCHAR(50) NULL,
    [Description] NVARCHAR(MAX) NULL,
    [FactoryImage] VARBINARY(MAX) NULL,
    [StoreName] NVARCHAR(150) NULL,
    [StoreCode] NVARCHAR(50) NULL,
    [SendEmailFromEmailID] INT NOT NULL DEFAULT (1),
    [FactoryRefrenceID] INT NOT NULL
)
GO

CREATE TABLE [dbo].[TblFestival] (
    [FestivalID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [FestivalDate] DATE NOT NULL,
    [CustomerID] BIGINT NOT NULL,
    [StoreID] INT NOT NULL
)
GO

CREATE TABLE [dbo].[TblFestivalDetails] (
    [FestivalDetailsID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SerialNumber] NVARCHAR(50) NOT NULL,
    [FestivalID] BIGINT NOT NULL,
    [ProductID] BIGINT NOT NULL,
    [JobCode] BIGINT NOT NULL
)
GO

CREATE TABLE [dbo].[TblFileType] (
    [FileTypeID] TINYINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [FileTypeName] NVARCHAR(50) NOT NULL
)
GO

CREATE TABLE [dbo].[tblIdentity] (
    [IdentityID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IdentityName] NVARCHAR(50) NOT NULL
)
GO

CREATE TABLE [dbo].[TblImportance] (
    [ImportanceID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [importanceName] NVARCHAR(150) NOT NULL,
    [ImportanceGrade] TINYINT NOT NULL
)
GO

CREATE TABLE [dbo].[TblInstaller] (
    [InstallerID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [InstallerName] NVARCHAR(150) NOT NULL,
    [Tel] NVARCHAR(50) NULL,
    [Mob] NVARCHAR(50) NULL,
    [Address] NVARCHAR(50) NULL,
    [InstallerCod] INT NOT NULL,
    [InstallerStartDate] DATE NULL,
    [InstallerEndDate] DATE NULL,
    [IsActive] BIT NOT NULL,
    [NationalCod] BIGINT NOT NULL,
    [Description] NVARCHAR(250) NULL,
    [StoreID] INT NOT NULL
)
GO

CREATE TABLE [dbo].[TblInstallerType] (
    [InstallerTypeID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [InstallerTypeNumber] INT NOT NULL,
    [InstallerTypeName] NVARCHAR(250) NOT NULL
)
GO

CREATE TABLE [dbo].[TblInvoice] (
    [InvoiceID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CustomerID] BIGINT NOT NULL,
    [CustomerName] NVARCHAR(250) NULL,
    [Address] NVARCHAR(MAX) NULL,
    [Mob] NVARCHAR(50) NULL,
    [Tel] NVARCHAR(50) NULL,
    [InvoiceDate] DATE NOT NULL,
    [Decisive] BIT NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [Recycle] TINYINT NOT NULL,
    [IsPreInvoice] BIT NOT NULL,
    [IsDelivery] TINYINT NOT NULL,
    [ChangeToFactor] TINYINT NOT NULL,
    [FromOtherDevice] BIT NOT NULL,
    [IsView] BIT NOT NULL,
    [UserID] SMALLINT NOT NULL,
    [InstallerID] INT NULL,
    [ChangeFromInvoiceID] BIGINT NOT NULL,
    [InvoiceSystemDateTime] DATETIME NULL,
    [DeliveryDate] DATETIME NULL,
    [DocumentNumber] BIGINT NOT NULL,
    [InvoiceType] TINYINT NOT NULL,
    [DiscountAmount] MONEY NOT NULL,
    [DiscountPercent] SMALLMONEY NOT NULL,
    [Transfer] BIGINT NOT NULL,
    [DiscountType] TINYINT NOT NULL,
    [TotalAmount] MONEY NOT NULL,
    [PostalCod] NVARCHAR(50) NULL,
    [NationalCod] NVARCHAR(50) NULL,
    [CustomerCodes] NVARCHAR(50) NULL,
    [MainDocumentID] BIGINT NOT NULL,
    [MergeFactorID] BIGINT NOT NULL,
    [ReceiptAndOtherType] TINYINT NOT NULL,
    [StoreID] INT NOT NULL,
    [ServerInvoiceID] BIGINT NOT NULL,
    [ClientInvoiceID] BIGINT NOT NULL,
    [SendEditToServer] TINYINT NOT NULL,
    [InstallerTypeID] INT NOT NULL,
    [PrePay] BIGINT NOT NULL,
    [TableNumber] INT NULL
)
GO

CREATE TABLE [dbo].[TblInvoiceDetails] (
    [InvoiceID] BIGINT NOT NULL,
    [InvoiceDetailsID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ProductID] BIGINT NOT NULL,
    [Quantity] MONEY NOT NULL,
    [UnitPrice] MONEY NOT NULL,
    [TotalAmount] MONEY NOT NULL,
    [DiscountAmount] MONEY NOT NULL,
    [DiscountPercent] SMALLMONEY NOT NULL,
    [SalesManID] INT NOT NULL,
    [RepositoryID] INT NOT NULL,
    [Quantity2] MONEY NULL,
    [Quantity3] MONEY NULL,
    [RowDescription] NVARCHAR(MAX) NULL,
    [DateOfTsv] DATETIME NULL,
    [TotalAmountTaxDiscount] MONEY NOT NULL,
    [TaxCityPercent] SMALLMONEY NOT NULL,
    [TaxCityAmount] MONEY NOT NULL,
    [TaxPercent] SMALLMONEY NOT NULL,
    [TaxAmount] MONEY NOT NULL,
    [FactoryID] INT NOT NULL
)
GO

CREATE TABLE [dbo].[TblInvoiceForPrint] (
    [PrintID] SMALLINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PrintLable] NVARCHAR(150) NULL,
    [FileNameIndex] TINYINT NOT NULL,
    [RowIndex] TINYINT NOT NULL
)
GO

CREATE TABLE [dbo].[TblLevel] (
    [LevelID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [LevelName] NVARCHAR(150) NOT NULL,
    [LevelParentID] INT NOT NULL
)
GO

CREATE TABLE [dbo].[TblLocation] (
    [LocationID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [LocationName] NVARCHAR(250) NOT NULL
)
GO

CREATE TABLE [dbo].[TblLocationDetails] (
    [LocationDetailsID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [LocationID] INT NOT NULL,
    [CustomerID] BIGINT NOT NULL,
    [Description] NVARCHAR(150) NULL
)
GO

CREATE TABLE [dbo].[TblMainDocument] (
    [MainDocumentID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [RefrenceID] INT NOT NULL,
    [Recycle] TINYINT NOT NULL,
    [CustomerID] BIGINT NOT NULL,
    [BankID] BIGINT NOT NULL,
    [DocumentSerialNumber] BIGINT NOT NULL,
    [StoreID] INT NOT NULL
)
GO

CREATE TABLE [dbo].[TblMarketingTip] (
    [TipID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Topic] NVARCHAR(100) NOT NULL,
    [TipText] NVARCHAR(500) NOT NULL,
    [SortOrder] INT NOT NULL,
    [IsActive] BIT NOT NULL
)
GO

CREATE TABLE [dbo].[TblMessage] (
    [MessageID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MessageName] NVARCHAR(250) NOT NULL
)
GO

CREATE TABLE [dbo].[TblMessageDetails] (
    [MessageDetailsID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MessageID] BIGINT NOT NULL,
    [Number] NVARCHAR(50) NOT NULL,
    [Message] NVARCHAR(MAX) NOT NULL,
    [MessageRefrenceID] NVARCHAR(50) NULL,
    [BeSent] BIT NOT NULL,
    [CountOfSent] TINYINT NOT NULL,
    [DeliveryDateTime] DATETIME NULL
)
GO

CREATE TABLE [dbo].[TblMessageManagment] (
    [MessageID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SendTypeID] INT NOT NULL,
    [MessageType] INT NOT NULL,
    [MessageDateTime] DATETIME NOT NULL,
    [UserID] INT NOT NULL,
    [MessageSendFromDateTime] DATETIME NULL,
    [MessageSendToDateTime] DATETIME NULL,
    [Description] NVARCHAR(MAX) NULL,
    [Recycle] TINYINT NOT NULL,
    [DocumentID] BIGINT NOT NULL,
    [RefrenceID] BIGINT NOT NULL
)
GO

CREATE TABLE [dbo].[TblMethodOfSalary] (
    [MethodOfSalaryID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MethodOfSalaryName] NVARCHAR(50) NOT NULL
)
GO

CREATE TABLE [dbo].[TblMoreSerial] (
    [ProductID] BIGINT NOT NULL,
    [BarcodModel] NVARCHAR(50) NOT NULL,
    [ID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [StartBarcodLenght] TINYINT NOT NULL
)
GO

CREATE TABLE [dbo].[TblNews] (
    [NewsID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [NewsGrouprID] BIGINT NOT NULL,
    [NewsHeader] NVARCHAR(250) NOT NULL,
    [NewsText] NVARCHAR(MAX) NOT NULL,
    [NewsHeaderImage] NVARCHAR(MAX) NULL,
    [NewsStartDate] DATETIME NOT NULL,
    [NewsEndDate] DATETIME NULL,
    [Importance] TINYINT NOT NULL,
    [SerialNumber] NVARCHAR(50) NULL,
    [NewsRefrenceID] BIGINT NOT NULL,
    [NewsWebPage] NVARCHAR(500) NULL
)
GO

CREATE TABLE [dbo].[TblNote] (
    [NoteID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [NoteDateChange] DATETIME NOT NULL,
    [NoteText] NVARCHAR(MAX) NULL,
    [UserID] SMALLINT NOT NULL,
    [StoreID] INT NOT NULL
)
GO

CREATE TABLE [dbo].[TblOperationType] (
    [OperationTypeID] TINYINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [OperationTypeName] NVARCHAR(50) NOT NULL
)
GO

CREATE TABLE [dbo].[TblOption] (
    [OptionID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [OptionParentID] INT NOT NULL,
    [OptionName] NVARCHAR(MAX) NOT NULL,
    [OptionValueNumber] DECIMAL(18,5) NOT NULL,
    [OptionValueDateTime] DATETIME2 NULL,
    [OptionValueText] NVARCHAR(MAX) NULL,
    [OptionValueBoolean] BIT NOT NULL,
    [OptionDescription] NVARCHAR(MAX) NULL,
    [ControlVal] NVARCHAR(50) NULL
)
GO

CREATE TABLE [dbo].[TblPayReceiptType] (
    [PayReceiptID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PayReceiptName] NVARCHAR(150) NOT NULL,
    [RefrenceID] INT NOT NULL,
    [PayReceiptValue] INT NOT NULL
)
GO

CREATE TABLE [dbo].[TblProduct] (
    [ProductID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ProductName] NVARCHAR(150) NOT NULL,
    [ProductSerial] NVARCHAR(150) NOT NULL,
    [FactoryID] INT NOT NULL,
    [ParentID] BIGINT NOT NULL,
    [showInList] BIT NOT NULL,
    [BarcodModel] NVARCHAR(50) NULL,
    [ProductRefrenceID] BIGINT NOT NULL,
    [SerialCharacterCount] TINYINT NOT NULL,
    [DateOfUpdate] DATETIME NULL,
    [ProductFactoryCode] NVARCHAR(50) NULL,
    [IsGroup] BIT NOT NULL,
    [GroupID] INT NOT NULL,
    [Recycle] TINYINT NOT NULL,
    [UnitPrice] MONEY NULL,
    [Image1] NVARCHAR(150) NULL,
    [Image2] NVARCHAR(150) NULL,
    [Image3] NVARCHAR(150) NULL,
    [Description] NVARCHAR(MAX) NULL,
    [SerialIsRequire] BIT NOT NULL,
    [ProductFactoryType] TINYINT NOT NULL,
    [UnitPriceSalesPercent] MONEY NOT NULL,
    [UnitPriceSalesAmount] MONEY NOT NULL,
    [UnitID1] INT NULL,
    [UnitID2] INT NULL,
    [UnitID3] INT NULL,
    [Unit1Count] MONEY NULL,
    [Unit2Count] MONEY NULL,
    [Unit3Count] MONEY NULL,
    [ProductTypeID] TINYINT NOT NULL,
    [SingleUnitPrice] MONEY NOT NULL,
    [CooperationUnitPrice] MONEY NOT NULL,
    [MajorUnitPrice] MONEY NOT NULL,
    [AgencyUnitPrice] MONEY NOT NULL,
    [PointOfOrder] MONEY NOT NULL,
    [ProductCod] BIGINT NOT NULL,
    [ProductBarcod] NVARCHAR(75) NULL,
    [ProductDiscountAmount] MONEY NOT NULL,
    [ProductDiscountAmountPercent] MONEY NOT NULL,
    [LinkToCustomerIDInEntry] BIGINT NOT NULL,
    [LinkToCustomerIDInExit] BIGINT NOT NULL,
    [LinkToCustomerIDInCancel] BIGINT NOT NULL
)
GO

CREATE TABLE [dbo].[TblProductType] (
    [ProductTypeID] TINYINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ProductTypeName] NVARCHAR(150) NOT NULL,
    [Description] NVARCHAR(250) NULL
)
GO

CREATE TABLE [dbo].[TblRecycle] (
    [RecycleID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [RefrenceID] INT NOT NULL,
    [RecycleDateTime] DATETIME NOT NULL,
    [UserID] SMALLINT NOT NULL,
    [RecycleType] TINYINT NOT NULL,
    [DocumetMainIDBeforeEdit] BIGINT NOT NULL,
    [DocumetMainIDAfterEdit] BIGINT NOT NULL,
    [ComputerName] NVARCHAR(50) NOT NULL,
    [ServerRecycleID] BIGINT NOT NULL
)
GO

CREATE TABLE [dbo].[TblRefrence] (
    [RefrenceID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [RefrenceName] NVARCHAR(150) NOT NULL,
    [RefrenceDescription] NVARCHAR(150) NULL
)
GO

CREATE TABLE [dbo].[TblRepository] (
    [RepositoryID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [RepositoryName] NVARCHAR(150) NOT NULL,
    [RepositoryAddress] NVARCHAR(MAX) NULL,
    [RepositoryTel] NVARCHAR(150) NULL,
    [RepositoryMob] NVARCHAR(50) NULL,
    [RepositoryDescription] NVARCHAR(MAX) NULL,
    [RepositoryCod] INT NOT NULL
)
GO

CREATE TABLE [dbo].[TblSalesMan] (
    [SalesManID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SalesManName] NVARCHAR(250) NOT NULL,
    [SalesManTel] NVARCHAR(50) NULL,
    [SalesManMob] NVARCHAR(50) NULL,
    [SalesManAddress] NVARCHAR(MAX) NULL,
    [DateOfStart] DATE NULL,
    [DateOfEnd] DATE NULL,
    [password] NVARCHAR(50) NULL,
    [IsActive] BIT NOT NULL,
    [SalesManCod] INT NOT NULL,
    [SalesManDescription] NVARCHAR(250) NULL,
    [NationalCod] BIGINT NOT NULL
)
GO

CREATE TABLE [dbo].[TblSalesManShare] (
    [SalesManID] INT NOT NULL,
    [ProductID] BIGINT NOT NULL,
    [SalesManShareID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SharePercent] MONEY NOT NULL,
    [ShareTotal] MONEY NOT NULL,
    [Recycle] TINYINT NOT NULL,
    [ProfitPercentOfRepresentation] MONEY NOT NULL,
    [SharePercentOfProfit] MONEY NOT NULL
)
GO

CREATE TABLE [dbo].[TblSendInformationDetails] (
    [SendInformationDetailsID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SendInformationID] BIGINT NOT NULL,
    [ProductID] BIGINT NOT NULL,
    [SendByWebSiteStatus] TINYINT NOT NULL,
    [SerialNumber] NVARCHAR(50) NOT NULL,
    [ByEmailSendStatus] TINYINT NOT NULL,
    [SendByFaxStatus] TINYINT NOT NULL,
    [SendBySmsStatus] TINYINT NOT NULL,
    [SendByTelStatus] TINYINT NOT NULL,
    [DateTimeSendToWebSite] DATETIME NULL,
    [DateTimeSentToEmail] DATETIME NULL,
    [DateTimeSentToFax] DATETIME NULL,
    [DateTimeSentToSms] DATETIME NULL,
    [DateTimeSentToTel] DATETIME NULL,
    [SendToWebSiteErrorDescription] NVARCHAR(MAX) NULL,
    [SendToEmailErrorDescription] NVARCHAR(MAX) NULL,
    [SendToFaxErrorDescription1] NVARCHAR(MAX) NULL,
    [SendToSmsErrorDescription1] NVARCHAR(MAX) NULL,
    [SendToTellErrorDescription1] NVARCHAR(MAX) NULL
)
GO

CREATE TABLE [dbo].[TblSendInformationMain] (
    [SendInformationID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SendInformationDate] DATETIME NOT NULL,
    [FactoryID] INT NOT NULL,
    [UserDescription] NVARCHAR(MAX) NULL,
    [SystemDescription] NVARCHAR(MAX) NULL,
    [SendInformationByFax] TINYINT NOT NULL,
    [SendInformationByEmail] TINYINT NOT NULL,
    [SendInformationBySms] TINYINT NOT NULL,
    [SendInformationByTel] TINYINT NOT NULL,
    [SendInformationByWebSite] TINYINT NOT NULL,
    [FilePath1] NVARCHAR(MAX) NULL,
    [FilePath2] NVARCHAR(MAX) NULL,
    [FilePath3] NVARCHAR(MAX) NULL,
    [FilePath4] NVARCHAR(MAX) NULL,
    [FilePath5] NVARCHAR(MAX) NULL,
    [MessageHeader] NVARCHAR(500) NULL
)
GO

CREATE TABLE [dbo].[TblSendInformationType] (
    [SendInformationTypeID] TINYINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SendInformationTypeName] NVARCHAR(50) NOT NULL,
    [SendInformationImage] VARBINARY(MAX) NULL
)
GO

CREATE TABLE [dbo].[TblSerialDetails] (
    [SerialDetailsID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ProductID] BIGINT NOT NULL,
    [SerialMainID] BIGINT NOT NULL,
    [SerialNumber] VARCHAR(70) NOT NULL,
    [RepositoryID] INT NOT NULL,
    [InvoiceDetailsID] BIGINT NOT NULL,
    [SerialType] TINYINT NOT NULL,
    [UserID] SMALLINT NOT NULL,
    [BoxID] BIGINT NOT NULL,
    [RowIndex] INT NULL
)
GO

CREATE TABLE [dbo].[TblSerialMain] (
    [SerialMainID] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [OperationDate] DATE NOT NULL,
    [OperationTypeID] TINYINT NOT NULL,
    [CustomerID] BIGINT NOT NULL,
    [Description] NVARCHAR(MAX) NULL,
    [DocumentNumber] BIGINT NOT NULL,
    [CustomerName] NVARCHAR(150) NULL,
    [CustomerMob] NVARCHAR(50) NULL,
    [CustomerTel] NVARCHAR(50) NULL,
    [Recycle] TINYINT NOT NULL,
    [OperationSystemDateTime] DATETIME NULL,
    [UserID] SMALLINT NOT NULL,
    [TransferFromSerialMainID] BIGINT NOT NULL,
    [InvoiceID] BIGINT NOT NULL,
    [StoreID] INT NOT NULL,
    [ClientSerialMain] BIGINT NOT NULL,
    [ServerSerialMain] BIGINT NOT NULL
)
GO

CREATE TABLE [dbo].[TblServices] (
    [ServiceID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CustomerID] BIGINT NOT NULL,
    [CarID] INT NOT NULL,
    [CarNumber] NVARCHAR(50) NULL,
    [CarModel] INT NULL,
    [ColorID] INT NOT NULL,
    [StartDate] DATE NULL,
    [EndDate] DATE NULL,
    [IsActive] BIT NOT NULL,
    [CertificateNumber] NVARCHAR(50) NULL,
    [ChassisNumber] NVARCHAR(50) NULL,
    [Description] NVARCHAR(MAX) NULL
)
GO

CREATE TABLE [dbo].[tblSettlement] (
    [ID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Settlement] NVARCHAR(50) NOT NULL
)
GO

CREATE TABLE [dbo].[TblSmsSetting] (
    [SmsID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [SMSNumber] NVARCHAR(50) NOT NULL,
    [SmsUserName] NVARCHAR(50) NOT NULL,
    [SmsPassword] NVARCHAR(250) NOT NULL,
    [SmsCenterType] TINYINT NOT NULL
)
GO

CREATE TABLE [dbo].[TblSoftwareChangeLog] (
    [SoftwareID] INT NOT NULL,
    [DateOfOperation] DATE NOT NULL,
    [Description] NVARCHAR(MAX) NOT NULL,
    [ID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Status] TINYINT NOT NULL,
    [version] NVARCHAR(20) NULL
)
GO

CREATE TABLE [dbo].[TblStore] (
    [StoreID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [StoreName] NVARCHAR(50) NOT NULL,
    [Tel] NVARCHAR(50) NULL,
    [Mob] NVARCHAR(50) NULL,
    [Address] NVARCHAR(50) NULL,
    [StoreCod] INT NOT NULL,
    [StoreStartDate] DATE NULL,
    [StoreEndDate] DATE NULL,
    [IsActive] BIT NOT NULL,
    [Description] NVARCHAR(250) NULL,
    [FactorFrom] BIGINT NOT NULL,
    [FactorTo] BIGINT NOT NULL,
    [CityID] INT NOT NULL
)
GO

CREATE TABLE [dbo].[TblTurn] (
    [TurnID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [TurnName] NVARCHAR(50) NOT NULL
)
GO

CREATE TABLE [dbo].[TblUnit] (
    [UnitID] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UnitName] NVARCHAR(50) NOT NULL
)
GO

CREATE TABLE [dbo].[TblUser] (
    [UserID] SMALLINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserNumber] SMALLINT NOT NULL,
    [UserName] NVARCHAR(50) NOT NULL,
    [Password] NVARCHAR(500) NOT NULL,
    [AccessLevel] SMALLINT NOT NULL,
    [TitleColor] NVARCHAR(20) NULL,
    [HeaderColor] NVARCHAR(20) NULL,
    [FooterColor] NVARCHAR(20) NULL,
    [BodyColor] NVARCHAR(20) NULL,
    [SpecificColor] NVARCHAR(10) NULL,
    [focuscolor] NVARCHAR(10) NULL,
    [Edit_Password] NVARCHAR(50) NULL,
    [Recycle] TINYINT NULL,
    [Active] BIT NULL,
    [StoreID] INT NOT NULL
)
GO

CREATE PROCEDURE [dbo].[CustomerTotalAmount] @CustomerID BIGINT = NULL
AS
BEGIN
    SET NOCOUNT ON;
    SELECT x.CustomerID, x.CustomerName, x.CustomerMob, x.CustomerTel, x.CustomerAddress, x.CustomerCod,
        x.Debit - x.Creditor AS CustomerTotalAmount,
        CASE WHEN x.Debit - x.Creditor < 0 THEN N'بستانکار' WHEN x.Debit - x.Creditor = 0 THEN N'تسویه' ELSE N'بدهکار' END AS AccountType,
        x.LastInvoiceDate, x.LastPayAndReceiptDate, x.CustomerPostalCod, x.accid, x.CustomerAccType, x.CustomerTypeCode, x.CustomerJoinParentID
    FROM (
        SELECT tc.CustomerID, tc.CustomerName, tc.CustomerMob, tc.CustomerTel, tc.CustomerAddress, tc.CustomerCod,
            tc.CustomerPostalCod, tc.AccID AS accid, tc.CustomerAccType, tc.CustomerTypeCode, tc.CustomerJoinParentID,
            ISNULL((SELECT SUM(tad.Debit) FROM dbo.TblAccount ta JOIN dbo.TblAccountDetails tad ON ta.AccountID = tad.AccountID
                WHERE ta.Recycle = 1 AND tad.DebitID = tc.CustomerID AND tad.Debit > 0
                  AND NOT EXISTS (SELECT 1 FROM dbo.TblInvoice ai WHERE ta.Automatic = 1 AND ai.InvoiceID = ta.DraftID AND ai.CustomerID = tc.CustomerID)), 0)
            + ISNULL((SELECT SUM(tid.TotalAmountTaxDiscount) FROM dbo.TblInvoice ti JOIN dbo.TblInvoiceDetails tid ON ti.InvoiceID = tid.InvoiceID
                WHERE ti.Recycle = 1 AND ti.CustomerID = tc.CustomerID AND ti.InvoiceType IN (2, 3, 11)), 0)
            - ISNULL((SELECT SUM(ti.DiscountAmount) - SUM(ti.[Transfer]) FROM dbo.TblInvoice ti
                WHERE ti.Recycle = 1 AND ti.CustomerID = tc.CustomerID AND ti.InvoiceType IN (2, 3, 11)), 0) AS Debit,
            ISNULL((SELECT SUM(tad.Creditor) FROM dbo.TblAccount ta JOIN dbo.TblAccountDetails tad ON ta.AccountID = tad.AccountID
                WHERE ta.Recycle = 1 AND tad.CreditorID = tc.CustomerID AND tad.Creditor > 0
                  AND NOT EXISTS (SELECT 1 FROM dbo.TblInvoice ai WHERE ta.Automatic = 1 AND ai.InvoiceID = ta.DraftID AND ai.CustomerID = tc.CustomerID)), 0)
            + ISNULL((SELECT SUM(tid.TotalAmountTaxDiscount) FROM dbo.TblInvoice ti JOIN dbo.TblInvoiceDetails tid ON ti.InvoiceID = tid.InvoiceID
                WHERE ti.Recycle = 1 AND ti.CustomerID = tc.CustomerID AND ti.InvoiceType IN (1, 4, 5)), 0)
            - ISNULL((SELECT SUM(ti.DiscountAmount) - SUM(ti.[Transfer]) FROM dbo.TblInvoice ti
                WHERE ti.Recycle = 1 AND ti.CustomerID = tc.CustomerID AND ti.InvoiceType IN (1, 4, 5)), 0) AS Creditor,
            (SELECT MAX(ti.InvoiceDate) FROM dbo.TblInvoice ti WHERE ti.Recycle = 1 AND ti.CustomerID = tc.CustomerID) AS LastInvoiceDate,
            (SELECT MAX(ta.AccountDate) FROM dbo.TblAccount ta JOIN dbo.TblAccountDetails tad ON ta.AccountID = tad.AccountID
                WHERE ta.Recycle = 1 AND ((tad.DebitID = tc.CustomerID AND tad.Debit > 0) OR (tad.CreditorID = tc.CustomerID AND tad.Creditor > 0))) AS LastPayAndReceiptDate
        FROM dbo.TblCustomer tc
        WHERE tc.Active = 1 AND tc.Recycle = 0 AND (@CustomerID IS NULL OR tc.CustomerID = @CustomerID)
    ) x
    ORDER BY x.Debit - x.Creditor DESC, x.CustomerName ASC
END
GO

CREATE PROCEDURE [dbo].[AccHierarchyList] @Parent BIGINT
AS
BEGIN
    SET NOCOUNT ON;
    SELECT c.CustomerID, c.AccID, c.CustomerName, c.CustomerParentID, c.AccParentID,
        ISNULL(p.CustomerName, N'') AS Parents, c.AccParentID AS MainParent, p.CustomerName AS ParentName
    FROM dbo.TblCustomer c
    LEFT JOIN dbo.TblCustomer p ON p.AccID = c.AccParentID AND p.CustomerID <> c.CustomerID
    WHERE c.Recycle = 0 AND c.CustomerID > 0 AND (ISNULL(@Parent, 0) = 0 OR c.AccParentID = @Parent)
    ORDER BY c.AccParentID, c.CustomerCod
END
GO

CREATE PROCEDURE [dbo].[CustomerHierarchyList] @Parent BIGINT
AS
BEGIN
    SET NOCOUNT ON;
    SELECT c.CustomerID, c.AccID, c.CustomerName, c.CustomerParentID, c.AccParentID,
        ISNULL(p.CustomerName, N'') AS Parents, c.CustomerParentID AS MainParent, p.CustomerName AS ParentName
    FROM dbo.TblCustomer c
    LEFT JOIN dbo.TblCustomer p ON p.CustomerID = c.CustomerParentID AND p.CustomerID <> c.CustomerID
    WHERE c.Recycle = 0 AND c.CustomerID > 0 AND (ISNULL(@Parent, 0) = 0 OR c.CustomerParentID = @Parent)
    ORDER BY c.CustomerParentID, c.CustomerCod
END
GO

CREATE PROCEDURE [dbo].[ExistSerialListInRepository]
AS
BEGIN
    SET NOCOUNT ON;
    -- سریال‌هایی که آخرین عملیاتشان ورود است (۱ ورود، ۳ ورود انبارگردانی، ۴ ورود انتقال)
    SELECT p.ProductName, sd.ProductID AS productid, sd.SerialDetailsID AS [INDEX], sm.OperationTypeID, sd.SerialNumber
    FROM dbo.TblSerialDetails sd
    JOIN dbo.TblSerialMain sm ON sm.SerialMainID = sd.SerialMainID
    JOIN dbo.TblProduct p ON p.ProductID = sd.ProductID
    WHERE sm.Recycle = 1 AND sm.OperationTypeID IN (1, 3, 4)
      AND NOT EXISTS (SELECT 1 FROM dbo.TblSerialDetails sd2 JOIN dbo.TblSerialMain sm2 ON sm2.SerialMainID = sd2.SerialMainID
                      WHERE sm2.Recycle = 1 AND sd2.SerialNumber = sd.SerialNumber AND sd2.SerialDetailsID > sd.SerialDetailsID)
    ORDER BY p.ProductName, sd.SerialNumber
END
GO

CREATE PROCEDURE [dbo].[PayReceiptForPrint] @AccountID BIGINT, @ReceiptType TINYINT
AS
BEGIN
    SET NOCOUNT ON;
    SELECT ISNULL(md.MainDocumentID, 0) AS MainDocumentID, ta.AccountID, CAST(ta.DocumentNumber AS NVARCHAR(50)) AS DocumentNumber,
        ta.AccountDate AS [Date],
        ISNULL(pr.PayReceiptName, CASE WHEN @ReceiptType = 1 THEN N'پرداخت' ELSE N'دریافت' END) AS Operation,
        CASE WHEN @ReceiptType = 1 THEN tad.Debit ELSE tad.Creditor END AS Amount,
        tad.RowDescription, ta.Description, ta.DraftID, ch.CheckNumber, ch.Jari, ch.CheckDate, ch.BranchName, ch.BranchCode,
        b.BankName, tad.PayReceiptID AS PayReceiptId
    FROM dbo.TblAccount ta
    JOIN dbo.TblAccountDetails tad ON tad.AccountID = ta.AccountID
    LEFT JOIN dbo.TblMainDocument md ON md.MainDocumentID = ta.MainDocumentID
    LEFT JOIN dbo.TblPayReceiptType pr ON pr.PayReceiptValue = tad.PayReceiptID
    LEFT JOIN dbo.TblCheck ch ON ch.AccountDetailsID = tad.AccountDetailsID
    LEFT JOIN dbo.TblBank b ON b.BankId = CASE WHEN ch.BankId IS NULL THEN tad.BankId ELSE ch.BankId END
    WHERE ta.AccountID = @AccountID
      AND ((@ReceiptType = 1 AND tad.Debit > 0) OR (ISNULL(@ReceiptType, 2) <> 1 AND tad.Creditor > 0))
    ORDER BY tad.RowIndex, tad.AccountDetailsID
END
GO

CREATE PROCEDURE [dbo].[PayReceiptReport] @FromDate DATE, @Todate DATE, @lngPayReceiptValue BIGINT
AS
BEGIN
    SET NOCOUNT ON;
    SELECT ta.AccountID, ta.AccountDate AS [Date], ISNULL(pr.PayReceiptName, N'') AS operation,
        CASE WHEN tad.Debit > 0 THEN d.CustomerName ELSE c.CustomerName END AS CustomerName,
        tad.DebitID, tad.CreditorID, tad.Debit, tad.Creditor, CAST(tad.PayReceiptID AS BIGINT) AS PayReceiptID,
        tad.RowDescription, ta.AccountDateTimeRegister, tad.Debit + tad.Creditor AS TotalAmount
    FROM dbo.TblAccount ta
    JOIN dbo.TblAccountDetails tad ON tad.AccountID = ta.AccountID
    LEFT JOIN dbo.TblPayReceiptType pr ON pr.PayReceiptValue = tad.PayReceiptID
    LEFT JOIN dbo.TblCustomer d ON d.CustomerID = tad.DebitID
    LEFT JOIN dbo.TblCustomer c ON c.CustomerID = tad.CreditorID
    WHERE ta.Recycle = 1 AND tad.PayReceiptID > 0
      AND (@FromDate IS NULL OR ta.AccountDate >= @FromDate)
      AND (@Todate IS NULL OR ta.AccountDate < DATEADD(DAY, 1, @Todate))
      AND (ISNULL(@lngPayReceiptValue, 0) = 0 OR tad.PayReceiptID = @lngPayReceiptValue)
    ORDER BY ta.AccountDate, ta.AccountID, tad.RowIndex
END
GO

CREATE PROCEDURE [dbo].[Sp_Sales_Report] @RepositoryID INT, @ProductParentID BIGINT, @ProductId BIGINT, @FactoryID INT, @CustomerID BIGINT,
    @SalesManID INT, @FromDate DATETIME, @ToDate DATETIME, @ProductType TINYINT, @ReportType TINYINT, @FactorType TINYINT, @FactorRefrence TINYINT
AS
BEGIN
    SET NOCOUNT ON;
    -- @FactorType و @FactorRefrence صفر یعنی همه؛ در غیر این صورت نوع فاکتور
    SELECT ti.InvoiceSystemDateTime AS OperationSystemDateTime, ti.Description, tid.SalesManID, sm.SalesManName,
        ISNULL(ti.CustomerName, tc.CustomerName) AS CustomerName, r.RepositoryCod, r.RepositoryName, tid.RepositoryID,
        tid.ProductID, p.BarcodModel AS ProductModel, p.ProductName, CAST(ti.InvoiceDate AS DATETIME) AS OperationDate,
        tid.InvoiceDetailsID, ti.DocumentNumber, tid.Quantity, tid.UnitPrice, tid.TotalAmountTaxDiscount AS TotalAmount,
        ref.RefrenceName AS FactorType, ti.InvoiceID, p.ProductCod, p.ProductSerial AS Serial
    FROM dbo.TblInvoice ti
    JOIN dbo.TblInvoiceDetails tid ON tid.InvoiceID = ti.InvoiceID
    JOIN dbo.TblProduct p ON p.ProductID = tid.ProductID
    LEFT JOIN dbo.TblCustomer tc ON tc.CustomerID = ti.CustomerID
    LEFT JOIN dbo.TblSalesMan sm ON sm.SalesManID = tid.SalesManID
    LEFT JOIN dbo.TblRepository r ON r.RepositoryID = tid.RepositoryID
    LEFT JOIN dbo.TblRefrence ref ON ref.RefrenceID = ti.InvoiceType
    WHERE ti.Recycle = 1
      AND (ISNULL(@RepositoryID, 0) = 0 OR tid.RepositoryID = @RepositoryID)
      AND (ISNULL(@ProductParentID, 0) = 0 OR p.ParentID = @ProductParentID)
      AND (ISNULL(@ProductId, 0) = 0 OR tid.ProductID = @ProductId)
      AND (ISNULL(@FactoryID, 0) = 0 OR tid.FactoryID = @FactoryID OR p.FactoryID = @FactoryID)
      AND (ISNULL(@CustomerID, 0) = 0 OR ti.CustomerID = @CustomerID)
      AND (ISNULL(@SalesManID, 0) = 0 OR tid.SalesManID = @SalesManID)
      AND (@FromDate IS NULL OR ti.InvoiceDate >= CAST(@FromDate AS DATE))
      AND (@ToDate IS NULL OR ti.InvoiceDate <= CAST(@ToDate AS DATE))
      AND (ISNULL(@ProductType, 0) = 0 OR p.ProductFactoryType = @ProductType)
      AND (ISNULL(@FactorType, 0) = 0 OR ti.InvoiceType = @FactorType)
      AND (ISNULL(@FactorRefrence, 0) = 0 OR ti.InvoiceType = @FactorRefrence)
    ORDER BY ti.InvoiceDate, ti.DocumentNumber, tid.InvoiceDetailsID
END
GO

CREATE PROCEDURE [dbo].[sp_ArchiveList]
AS
BEGIN
    SET NOCOUNT ON;
    SELECT t.ArchiveTitleName, t.ArchiveTitleParentID, t.ArchiveTitleID,
        CASE WHEN t.ArchiveTitleParentID = 0 THEN 0 ELSE 1 END AS GENERATION,
        CASE WHEN p.ArchiveTitleName IS NULL THEN t.ArchiveTitleName ELSE p.ArchiveTitleName + N' / ' + t.ArchiveTitleName END AS hierarchy,
        m.ArchiveName
    FROM dbo.TblArchiveTitle t
    LEFT JOIN dbo.TblArchiveTitle p ON p.ArchiveTitleID = t.ArchiveTitleParentID AND p.ArchiveTitleID <> t.ArchiveTitleID
    LEFT JOIN dbo.TblArchiveMain m ON m.ArchiveTitleID = t.ArchiveTitleID
    WHERE t.ArchiveTitleID > 0
    ORDER BY t.ArchiveTitleParentID, t.ArchiveTitleName
END
GO

CREATE PROCEDURE [dbo].[sp_DeleteTableData] @DeleteSecurityCode BIGINT, @DeleteSerial BIT, @DeleteSendInformation BIT, @DeleteFactory BIT,
    @DeleteEmailSeting BIT, @DeleteRepository BIT, @DeleteArchive BIT, @DeleteProduct BIT, @DeleteCustomer BIT
AS
BEGIN
    SET NOCOUNT ON;
    SET XACT_ABORT ON;
    IF @DeleteSecurityCode IS NULL
    BEGIN
        SELECT N'کد امنیتی حذف اطلاعات فرستاده نشد؛ اطلاعات پاک نشد.' AS Message;
        RETURN;
    END
    BEGIN TRAN;
    IF @DeleteSerial = 1
    BEGIN
        DELETE FROM dbo.TblAutoGenerateSerialDetails;
        DELETE FROM dbo.TblAutoGenerateSerialMain;
        DELETE FROM dbo.TblSerialDetails;
        DELETE FROM dbo.TblSerialMain;
        DELETE FROM dbo.TblBox;
    END
    IF @DeleteSendInformation = 1
    BEGIN
        DELETE FROM dbo.TblSendInformationDetails;
        DELETE FROM dbo.TblSendInformationMain;
    END
    IF @DeleteFactory = 1
    BEGIN
        DELETE FROM dbo.TblExpression;
        DELETE FROM dbo.TblFactory WHERE FactoryID > 0;
    END
    IF @DeleteEmailSeting = 1
        DELETE FROM dbo.TblEmailSetting WHERE EmailID > 1;
    IF @DeleteArchive = 1
    BEGIN
        DELETE FROM dbo.TblArchiveDetails;
        DELETE FROM dbo.TblArchiveMain;
        DELETE FROM dbo.TblArchiveTitle WHERE ArchiveTitleID > 0;
    END
    IF @DeleteProduct = 1
    BEGIN
        DELETE FROM dbo.TblMoreSerial;
        DELETE FROM dbo.TblSalesManShare;
        DELETE FROM dbo.TblFestivalDetails;
        DELETE FROM dbo.TblProduct WHERE ProductID > 0;
    END
    IF @DeleteRepository = 1
        DELETE FROM dbo.TblRepository WHERE RepositoryID > 1;
    IF @DeleteCustomer = 1
    BEGIN
        DELETE FROM dbo.TblCustomerRelation;
        DELETE FROM dbo.TblLocationDetails;
        DELETE FROM dbo.TblEmploee;
        DELETE FROM dbo.TblCustomer WHERE CustomerID > 0 AND IdentityID <> 7;
    END
    COMMIT;
    SELECT N'اطلاعات انتخاب شده پاک شد.' AS Message;
END
GO

CREATE PROCEDURE [dbo].[sp_InsertDataTo_TblArchiveDetails] @ArchiveMainID BIGINT, @StrArchiveFileNamePath NVARCHAR(MAX), @ArchiveFileExtension NVARCHAR(10),
    @FileTypeID INT, @FileName NVARCHAR(MAX), @Path NVARCHAR(MAX)
AS
BEGIN
    SET NOCOUNT ON;
    -- فایل در پوشهٔ بایگانی می‌ماند؛ جدول مسیر و نام آن را نگه می‌دارد
    INSERT INTO dbo.TblArchiveDetails (ArchiveDetialsDescription, ArchiveFile, ArchiveFileExtension, FileTypeID, FileName, Path, ArchiveMainID)
    VALUES (@StrArchiveFileNamePath, NULL, @ArchiveFileExtension, ISNULL(@FileTypeID, 0), LEFT(ISNULL(@FileName, N''), 150), ISNULL(@Path, N''), @ArchiveMainID);
    RETURN 1;
END
GO

CREATE PROCEDURE [dbo].[sp_ProductRanking]
AS
BEGIN
    SET NOCOUNT ON;
    SELECT CAST(ROW_NUMBER() OVER (ORDER BY x.TotalSales - x.TotalReturn DESC, x.ProductId) AS BIGINT) AS [Rank],
        x.ProductId, x.ParentId, x.productname, x.TotalSales, x.TotalReturn, x.TotalSales - x.TotalReturn AS TotalSalesAfterReturn
    FROM (
        SELECT p.ProductID AS ProductId, p.ParentID AS ParentId, p.ProductName AS productname,
            ISNULL(SUM(CASE WHEN ti.InvoiceType IN (2, 11) THEN tid.Quantity ELSE 0 END), 0) AS TotalSales,
            ISNULL(SUM(CASE WHEN ti.InvoiceType = 4 THEN tid.Quantity ELSE 0 END), 0) AS TotalReturn
        FROM dbo.TblProduct p
        LEFT JOIN dbo.TblInvoiceDetails tid ON tid.ProductID = p.ProductID
        LEFT JOIN dbo.TblInvoice ti ON ti.InvoiceID = tid.InvoiceID AND ti.Recycle = 1
        WHERE p.ProductID > 0
        GROUP BY p.ProductID, p.ParentID, p.ProductName
    ) x
END
GO

CREATE PROCEDURE [dbo].[sp_Report_Customer_Complete] @CustomerID BIGINT, @FromDate DATE, @Todate DATE
AS
BEGIN
    SET NOCOUNT ON;
    -- ردیف‌های فاکتور مشتری
    SELECT ti.MainDocumentID, CAST(0 AS BIGINT) AS AccountID, CAST(0 AS BIGINT) AS AccountDetailsID, tid.InvoiceDetailsID, ti.InvoiceID,
        CAST(ti.DocumentNumber AS NVARCHAR(50)) AS DocumentNumber, CAST(ti.InvoiceDate AS DATETIME) AS [Date],
        p.ProductName AS Operation, ref.RefrenceName,
        CASE WHEN ti.InvoiceType IN (2, 3, 11) THEN ti.CustomerID ELSE CAST(0 AS BIGINT) END AS DebitID,
        CASE WHEN ti.InvoiceType IN (1, 4, 5) THEN ti.CustomerID ELSE CAST(0 AS BIGINT) END AS CreditorID,
        tid.Quantity AS Quantity1, tid.Quantity2, tid.Quantity3, tid.UnitPrice,
        CASE WHEN ti.InvoiceType IN (2, 3, 11) THEN tid.TotalAmountTaxDiscount ELSE 0 END AS Debit,
        CASE WHEN ti.InvoiceType IN (1, 4, 5) THEN tid.TotalAmountTaxDiscount ELSE 0 END AS Creditor,
        tid.TotalAmountTaxDiscount AS TotalAmount, tid.RowDescription, ti.InvoiceSystemDateTime AS DateTimeOFRegister,
        CAST(ti.InvoiceType AS INT) AS RefrenceID, tid.RepositoryID, r.RepositoryName, ISNULL(r.RepositoryCod, 0) AS RepositoryCod,
        u1.UnitName AS UnitName1, u2.UnitName AS UnitName2, u3.UnitName AS UnitName3, N'فاکتور' AS AccountType
    FROM dbo.TblInvoice ti
    JOIN dbo.TblInvoiceDetails tid ON tid.InvoiceID = ti.InvoiceID
    JOIN dbo.TblProduct p ON p.ProductID = tid.ProductID
    LEFT JOIN dbo.TblRefrence ref ON ref.RefrenceID = ti.InvoiceType
    LEFT JOIN dbo.TblRepository r ON r.RepositoryID = tid.RepositoryID
    LEFT JOIN dbo.TblUnit u1 ON u1.UnitID = p.UnitID1
    LEFT JOIN dbo.TblUnit u2 ON u2.UnitID = p.UnitID2
    LEFT JOIN dbo.TblUnit u3 ON u3.UnitID = p.UnitID3
    WHERE ti.Recycle = 1 AND ti.CustomerID = @CustomerID AND ti.InvoiceType IN (1, 2, 3, 4, 5, 11)
      AND (@FromDate IS NULL OR ti.InvoiceDate >= @FromDate) AND (@Todate IS NULL OR ti.InvoiceDate <= @Todate)
    UNION ALL
    -- ردیف‌های اسناد دریافت، پرداخت و حسابداری
    SELECT ta.MainDocumentID, ta.AccountID, tad.AccountDetailsID, CAST(0 AS BIGINT), CAST(0 AS BIGINT),
        CAST(ta.DocumentNumber AS NVARCHAR(50)), CAST(ta.AccountDate AS DATETIME),
        CASE
            WHEN tad.PayReceiptId = 9 AND tad.CreditorID = @CustomerID AND tad.Creditor > 0 THEN N'واریز به حساب ' + ISNULL((SELECT o.CustomerName FROM dbo.TblCustomer o WHERE o.CustomerID = tad.DebitID), N'')
            WHEN tad.PayReceiptId = 9 AND tad.DebitID = @CustomerID AND tad.Debit > 0 THEN N'واریز از طرف ' + ISNULL((SELECT o.CustomerName FROM dbo.TblCustomer o WHERE o.CustomerID = tad.CreditorID), N'')
            ELSE ISNULL(pr.PayReceiptName, ISNULL(tad.RowDescription, N''))
        END,
        ref.RefrenceName, tad.DebitID, tad.CreditorID, CAST(NULL AS MONEY), CAST(NULL AS MONEY), CAST(NULL AS MONEY), CAST(0 AS MONEY),
        CASE WHEN tad.DebitID = @CustomerID THEN tad.Debit ELSE 0 END,
        CASE WHEN tad.CreditorID = @CustomerID THEN tad.Creditor ELSE 0 END,
        tad.Debit + tad.Creditor, tad.RowDescription, CAST(ta.AccountDateTimeRegister AS DATETIME),
        ISNULL(md.RefrenceID, 0), 0, CAST(NULL AS NVARCHAR(150)), 0, CAST(NULL AS NVARCHAR(50)), CAST(NULL AS NVARCHAR(50)), CAST(NULL AS NVARCHAR(50)), N'سند'
    FROM dbo.TblAccount ta
    JOIN dbo.TblAccountDetails tad ON tad.AccountID = ta.AccountID
    LEFT JOIN dbo.TblMainDocument md ON md.MainDocumentID = ta.MainDocumentID
    LEFT JOIN dbo.TblRefrence ref ON ref.RefrenceID = md.RefrenceID
    LEFT JOIN dbo.TblPayReceiptType pr ON pr.PayReceiptValue = tad.PayReceiptID
    WHERE ta.Recycle = 1 AND (tad.DebitID = @CustomerID OR tad.CreditorID = @CustomerID)
      AND NOT (ta.Automatic = 1 AND EXISTS (SELECT 1 FROM dbo.TblInvoice ai WHERE ai.InvoiceID = ta.DraftID AND ai.CustomerID = @CustomerID))
      AND (@FromDate IS NULL OR ta.AccountDate >= @FromDate) AND (@Todate IS NULL OR ta.AccountDate < DATEADD(DAY, 1, @Todate))
    ORDER BY [Date], DateTimeOFRegister
END
GO

CREATE PROCEDURE [dbo].[sp_Report_Product] @ProductId BIGINT, @FromDate DATE, @ToDate DATE
AS
BEGIN
    SET NOCOUNT ON;
    -- ردیف نقل از قبل (InvoiceID = 0) نخست می‌آید؛ کاردکس مانده ابتدای بازه را در آن می‌گذارد و مانده هر ردیف بعدی را از ردیف پیشین می‌سازد
    SELECT CAST(0 AS BIGINT) AS MainDocumentID, CAST(0 AS BIGINT) AS InvoiceDetailsID, CAST(0 AS BIGINT) AS InvoiceID, N'' AS DocumentNumber,
        CAST(@FromDate AS DATETIME) AS [Date], N'نقل از قبل' AS Operation, NULL AS RefrenceName, CAST(0 AS MONEY) AS Quantity1,
        CAST(0 AS MONEY) AS Quantity2, CAST(0 AS MONEY) AS Quantity3, CAST(NULL AS MONEY) AS UnitPrice, CAST(0 AS MONEY) AS TotalAmount1,
        CAST(0 AS MONEY) AS TotalAmount2, CAST(0 AS MONEY) AS TotalAmount3, NULL AS RowDescription, CAST(NULL AS DATETIME) AS InvoiceSystemDateTime, 0 AS InvoiceType,
        0 AS RepositoryID, NULL AS RepositoryName, 0 AS RepositoryCod, u1.UnitName AS UnitName1, u2.UnitName AS UnitName2, u3.UnitName AS UnitName3
    FROM dbo.TblProduct p
    LEFT JOIN dbo.TblUnit u1 ON u1.UnitID = p.UnitID1
    LEFT JOIN dbo.TblUnit u2 ON u2.UnitID = p.UnitID2
    LEFT JOIN dbo.TblUnit u3 ON u3.UnitID = p.UnitID3
    WHERE p.ProductID = @ProductId
    UNION ALL
    SELECT ti.MainDocumentID, tid.InvoiceDetailsID, ti.InvoiceID, CAST(ti.DocumentNumber AS NVARCHAR(50)) AS DocumentNumber,
        CAST(ti.InvoiceDate AS DATETIME) AS [Date],
        CASE
            WHEN ti.InvoiceType = 7 THEN N'خرید امانی از ' + ISNULL(tc.CustomerName, N'')
            WHEN ti.InvoiceType = 10 THEN N'فروش امانی به ' + ISNULL(tc.CustomerName, N'')
            WHEN ti.InvoiceType = 17 THEN N'برگشت امانی از ' + ISNULL(tc.CustomerName, N'')
            WHEN ti.InvoiceType = 18 THEN N'برگشت امانی به ' + ISNULL(tc.CustomerName, N'')
            ELSE ISNULL(ref.RefrenceName, N'') + N' ' + ISNULL(tc.CustomerName, N'')
        END AS Operation,
        ref.RefrenceName, tid.Quantity AS Quantity1, tid.Quantity2, tid.Quantity3, tid.UnitPrice,
        tid.TotalAmountTaxDiscount AS TotalAmount1, tid.Quantity2 * tid.UnitPrice AS TotalAmount2, tid.Quantity3 * tid.UnitPrice AS TotalAmount3,
        tid.RowDescription, ti.InvoiceSystemDateTime, CAST(ti.InvoiceType AS INT) AS InvoiceType,
        tid.RepositoryID, r.RepositoryName, ISNULL(r.RepositoryCod, 0) AS RepositoryCod, u1.UnitName AS UnitName1, u2.UnitName AS UnitName2, u3.UnitName AS UnitName3
    FROM dbo.TblInvoiceDetails tid
    JOIN dbo.TblInvoice ti ON ti.InvoiceID = tid.InvoiceID
    JOIN dbo.TblProduct p ON p.ProductID = tid.ProductID
    LEFT JOIN dbo.TblCustomer tc ON tc.CustomerID = ti.CustomerID
    LEFT JOIN dbo.TblRefrence ref ON ref.RefrenceID = ti.InvoiceType
    LEFT JOIN dbo.TblRepository r ON r.RepositoryID = tid.RepositoryID
    LEFT JOIN dbo.TblUnit u1 ON u1.UnitID = p.UnitID1
    LEFT JOIN dbo.TblUnit u2 ON u2.UnitID = p.UnitID2
    LEFT JOIN dbo.TblUnit u3 ON u3.UnitID = p.UnitID3
    WHERE ti.Recycle = 1 AND tid.ProductID = @ProductId
      AND (@FromDate IS NULL OR ti.InvoiceDate >= @FromDate) AND (@ToDate IS NULL OR ti.InvoiceDate <= @ToDate)
    ORDER BY [Date], InvoiceSystemDateTime
END
GO

CREATE PROCEDURE [dbo].[sp_TotalProduct] @ProductID BIGINT, @RepositoryID BIGINT, @GroupRepository BIT
AS
BEGIN
    SET NOCOUNT ON;
    -- @GroupRepository = 1: یک ردیف برای هر کالا در هر انبار؛ 0: جمع همه انبارها (نام انبار خالی)
    SELECT x.ProductId, x.ParentId, x.productname,
        x.S1 AS TotalQuantitySales1, x.S2 AS TotalQuantitySales2, x.S3 AS TotalQuantitySales3,
        x.RS1 AS TotalQuantityReturnOfSales1, x.RS2 AS TotalQuantityReturnOfSales2, x.RS3 AS TotalQuantityReturnOfSales3,
        x.B1 AS TotalQuantityBuy1, x.B2 AS TotalQuantityBuy2, x.B3 AS TotalQuantityBuy3,
        x.RB1 AS TotalQuantityReturnOfBuy1, x.RB2 AS TotalQuantityReturnOfBuy2, x.RB3 AS TotalQuantityReturnOfBuy3,
        x.P1 AS TotalQuantityPreInvoice1, x.P2 AS TotalQuantityPreInvoice2, x.P3 AS TotalQuantityPreInvoice3,
        x.InQty - x.OutQty AS ProductTotalCount,
        x.RepositoryID, r.RepositoryName, r.RepositoryCod, r.RepositoryTel,
        (SELECT TOP 1 d.UnitPrice FROM dbo.TblInvoiceDetails d JOIN dbo.TblInvoice i ON i.InvoiceID = d.InvoiceID
            WHERE i.Recycle = 1 AND i.InvoiceType IN (1, 5) AND d.ProductID = x.ProductId ORDER BY i.InvoiceDate DESC, d.InvoiceDetailsID DESC) AS LastBuyePrice,
        (SELECT TOP 1 d.UnitPrice FROM dbo.TblInvoiceDetails d JOIN dbo.TblInvoice i ON i.InvoiceID = d.InvoiceID
            WHERE i.Recycle = 1 AND i.InvoiceType IN (2, 11) AND d.ProductID = x.ProductId ORDER BY i.InvoiceDate DESC, d.InvoiceDetailsID DESC) AS LastSalesPrice,
        x.TotalPriceBuye, x.TotalPriceSeals
    FROM (
        SELECT p.ProductID AS ProductId, p.ParentID AS ParentId, p.ProductName AS productname,
            CASE WHEN @GroupRepository = 1 THEN tid.RepositoryID ELSE NULL END AS RepositoryID,
            ISNULL(SUM(CASE WHEN ti.InvoiceType IN (2, 11) THEN tid.Quantity END), 0) AS S1,
            ISNULL(SUM(CASE WHEN ti.InvoiceType IN (2, 11) THEN tid.Quantity2 END), 0) AS S2,
            ISNULL(SUM(CASE WHEN ti.InvoiceType IN (2, 11) THEN tid.Quantity3 END), 0) AS S3,
            ISNULL(SUM(CASE WHEN ti.InvoiceType = 4 THEN tid.Quantity END), 0) AS RS1,
            ISNULL(SUM(CASE WHEN ti.InvoiceType = 4 THEN tid.Quantity2 END), 0) AS RS2,
            ISNULL(SUM(CASE WHEN ti.InvoiceType = 4 THEN tid.Quantity3 END), 0) AS RS3,
            ISNULL(SUM(CASE WHEN ti.InvoiceType IN (1, 5) THEN tid.Quantity END), 0) AS B1,
            ISNULL(SUM(CASE WHEN ti.InvoiceType IN (1, 5) THEN tid.Quantity2 END), 0) AS B2,
            ISNULL(SUM(CASE WHEN ti.InvoiceType IN (1, 5) THEN tid.Quantity3 END), 0) AS B3,
            ISNULL(SUM(CASE WHEN ti.InvoiceType = 3 THEN tid.Quantity END), 0) AS RB1,
            ISNULL(SUM(CASE WHEN ti.InvoiceType = 3 THEN tid.Quantity2 END), 0) AS RB2,
            ISNULL(SUM(CASE WHEN ti.InvoiceType = 3 THEN tid.Quantity3 END), 0) AS RB3,
            ISNULL(SUM(CASE WHEN ti.InvoiceType = 6 THEN tid.Quantity END), 0) AS P1,
            ISNULL(SUM(CASE WHEN ti.InvoiceType = 6 THEN tid.Quantity2 END), 0) AS P2,
            ISNULL(SUM(CASE WHEN ti.InvoiceType = 6 THEN tid.Quantity3 END), 0) AS P3,
            ISNULL(SUM(CASE WHEN ti.InvoiceType IN (1, 4, 5, 7, 16, 17) THEN tid.Quantity END), 0) AS InQty,
            ISNULL(SUM(CASE WHEN ti.InvoiceType IN (2, 3, 10, 11, 15, 18) THEN tid.Quantity END), 0) AS OutQty,
            ISNULL(SUM(CASE WHEN ti.InvoiceType IN (1, 5) THEN tid.TotalAmountTaxDiscount END), 0) AS TotalPriceBuye,
            ISNULL(SUM(CASE WHEN ti.InvoiceType IN (2, 11) THEN tid.TotalAmountTaxDiscount END), 0) AS TotalPriceSeals
        FROM dbo.TblProduct p
        LEFT JOIN dbo.TblInvoiceDetails tid ON tid.ProductID = p.ProductID
            AND EXISTS (SELECT 1 FROM dbo.TblInvoice i2 WHERE i2.InvoiceID = tid.InvoiceID AND i2.Recycle = 1)
            AND (ISNULL(@RepositoryID, 0) = 0 OR tid.RepositoryID = @RepositoryID)
        LEFT JOIN dbo.TblInvoice ti ON ti.InvoiceID = tid.InvoiceID
        WHERE p.ProductID > 0 AND p.Recycle = 1 AND (ISNULL(@ProductID, 0) = 0 OR p.ProductID = @ProductID)
        GROUP BY p.ProductID, p.ParentID, p.ProductName, CASE WHEN @GroupRepository = 1 THEN tid.RepositoryID ELSE NULL END
    ) x
    LEFT JOIN dbo.TblRepository r ON r.RepositoryID = x.RepositoryID
    ORDER BY x.productname
END
GO

CREATE PROCEDURE [dbo].[sp_ExistSerialList] @RepositoryID INT, @ProductParentID BIGINT, @ProductId BIGINT, @FactoryID INT, @CustomerID BIGINT, @SerialToDate DATE
AS
BEGIN
    SET NOCOUNT ON;
    -- سریال‌هایی که آخرین عملیاتشان (تا تاریخ داده شده) ورود است (۱ ورود، ۳ ورود انبارگردانی، ۴ ورود انتقال)
    SELECT p.ProductName, sd.ProductID, CAST(ROW_NUMBER() OVER (ORDER BY p.ProductName, sd.SerialNumber) AS BIGINT) AS RowNumber,
        sm.OperationTypeID, sd.SerialNumber, ot.OperationTypeName, sd.RepositoryID, r.RepositoryName, f.FactoryName, p.FactoryID,
        p.ParentID, sm.CustomerID, ISNULL(sm.CustomerName, tc.CustomerName) AS CustomerName, g.ProductName AS ProductGroupName, p.ProductSerial,
        CAST(sm.OperationDate AS DATETIME) AS MaxEntryDate, CAST(NULL AS DATETIME) AS MaxExitDate, sm.Description, b.BoxCod, sd.RowIndex,
        s.StoreName, sm.StoreID, CAST(NULL AS BIT) AS ExistInCurrentTotal, CAST(NULL AS BIT) AS ExistInNewTotal,
        CAST(NULL AS DECIMAL(18,0)) AS RepositoryTotalCount, CAST(NULL AS DECIMAL(18,0)) AS NewTotalCount,
        CAST(NULL AS DECIMAL(18,0)) AS SameSerialCount, CAST(NULL AS DECIMAL(18,0)) AS DiferentSerialCount
    FROM dbo.TblSerialDetails sd
    JOIN dbo.TblSerialMain sm ON sm.SerialMainID = sd.SerialMainID
    JOIN dbo.TblProduct p ON p.ProductID = sd.ProductID
    LEFT JOIN dbo.TblProduct g ON g.ProductID = p.ParentID AND p.ParentID > 0
    LEFT JOIN dbo.TblOperationType ot ON ot.OperationTypeID = sm.OperationTypeID
    LEFT JOIN dbo.TblRepository r ON r.RepositoryID = sd.RepositoryID
    LEFT JOIN dbo.TblFactory f ON f.FactoryID = p.FactoryID
    LEFT JOIN dbo.TblCustomer tc ON tc.CustomerID = sm.CustomerID
    LEFT JOIN dbo.TblBox b ON b.BoxID = sd.BoxID
    LEFT JOIN dbo.TblStore s ON s.StoreID = sm.StoreID
    WHERE sm.Recycle = 1 AND sm.OperationTypeID IN (1, 3, 4)
      AND (@SerialToDate IS NULL OR sm.OperationDate <= @SerialToDate)
      AND NOT EXISTS (SELECT 1 FROM dbo.TblSerialDetails sd2 JOIN dbo.TblSerialMain sm2 ON sm2.SerialMainID = sd2.SerialMainID
                      WHERE sm2.Recycle = 1 AND sd2.SerialNumber = sd.SerialNumber AND sd2.SerialDetailsID > sd.SerialDetailsID
                        AND (@SerialToDate IS NULL OR sm2.OperationDate <= @SerialToDate))
      AND (ISNULL(@RepositoryID, 0) = 0 OR sd.RepositoryID = @RepositoryID)
      AND (ISNULL(@ProductParentID, 0) = 0 OR p.ParentID = @ProductParentID)
      AND (ISNULL(@ProductId, 0) = 0 OR sd.ProductID = @ProductId)
      AND (ISNULL(@FactoryID, 0) = 0 OR p.FactoryID = @FactoryID)
      AND (ISNULL(@CustomerID, 0) = 0 OR sm.CustomerID = @CustomerID)
    ORDER BY p.ProductName, sd.SerialNumber
END
GO

CREATE PROCEDURE [dbo].[sp_ImportAndExportSerialReport] @ProductTypeID INT, @RepositoryID INT, @ProductId BIGINT, @FactoryID INT, @CustomerID BIGINT,
    @SerialNumber NVARCHAR(50), @SerialFromDate DATE, @SerialToDate DATE
AS
BEGIN
    SET NOCOUNT ON;
    -- @ProductTypeID: صفر همه عملیات، ۱ ورودها (۱، ۳، ۴)، ۲ خروج‌ها (۲، ۵، ۶ و ابطال ۹)؛ سریال «0» یعنی همه
    SELECT p.ProductName, sd.ProductID, sm.OperationTypeID, sd.SerialNumber, ot.OperationTypeName, sd.RepositoryID, r.RepositoryName,
        f.FactoryName, p.FactoryID, p.ParentID, sm.CustomerID, ISNULL(sm.CustomerName, tc.CustomerName) AS CustomerName,
        g.ProductName AS ProductGroupName, p.ProductSerial, CAST(sm.OperationDate AS DATETIME) AS OperationDate, sm.DocumentNumber,
        sm.OperationSystemDateTime, sm.Description, CAST(NULL AS BIT) AS ExistInCurrentTotal, CAST(NULL AS BIT) AS ExistInNewTotal,
        CAST(NULL AS DECIMAL(18,0)) AS RepositoryTotalCount, CAST(NULL AS DECIMAL(18,0)) AS NewTotalCount,
        CAST(NULL AS DECIMAL(18,0)) AS SameSerialCount, CAST(NULL AS DECIMAL(18,0)) AS DiferentSerialCount,
        b.BoxCod, sd.RowIndex, s.StoreName, sm.StoreID
    FROM dbo.TblSerialDetails sd
    JOIN dbo.TblSerialMain sm ON sm.SerialMainID = sd.SerialMainID
    JOIN dbo.TblProduct p ON p.ProductID = sd.ProductID
    LEFT JOIN dbo.TblProduct g ON g.ProductID = p.ParentID AND p.ParentID > 0
    LEFT JOIN dbo.TblOperationType ot ON ot.OperationTypeID = sm.OperationTypeID
    LEFT JOIN dbo.TblRepository r ON r.RepositoryID = sd.RepositoryID
    LEFT JOIN dbo.TblFactory f ON f.FactoryID = p.FactoryID
    LEFT JOIN dbo.TblCustomer tc ON tc.CustomerID = sm.CustomerID
    LEFT JOIN dbo.TblBox b ON b.BoxID = sd.BoxID
    LEFT JOIN dbo.TblStore s ON s.StoreID = sm.StoreID
    WHERE sm.Recycle = 1
      AND (ISNULL(@ProductTypeID, 0) = 0
           OR (@ProductTypeID = 1 AND sm.OperationTypeID IN (1, 3, 4))
           OR (@ProductTypeID = 2 AND sm.OperationTypeID IN (2, 5, 6, 9)))
      AND (ISNULL(@RepositoryID, 0) = 0 OR sd.RepositoryID = @RepositoryID)
      AND (ISNULL(@ProductId, 0) = 0 OR sd.ProductID = @ProductId)
      AND (ISNULL(@FactoryID, 0) = 0 OR p.FactoryID = @FactoryID)
      AND (ISNULL(@CustomerID, 0) = 0 OR sm.CustomerID = @CustomerID)
      AND (@SerialNumber IS NULL OR @SerialNumber = N'' OR @SerialNumber = N'0' OR sd.SerialNumber LIKE N'%' + @SerialNumber + N'%')
      AND (@SerialFromDate IS NULL OR sm.OperationDate >= @SerialFromDate)
      AND (@SerialToDate IS NULL OR sm.OperationDate <= @SerialToDate)
    ORDER BY sm.OperationDate, sm.DocumentNumber, sd.RowIndex
END
GO

CREATE PROCEDURE [dbo].[sp_SerilaImportAndExport_ShortReport] @RepositoryID INT, @ProductId BIGINT, @FactoryID INT, @CustomerID BIGINT,
    @SerialNumber NVARCHAR(50), @SerialFromDate DATE, @SerialToDate DATE
AS
BEGIN
    SET NOCOUNT ON;
    -- هر ورود سریال با خروج بعدی همان سریال در یک ردیف
    SELECT p.ProductName, ei.ProductID, ei.SerialNumber, ei.RepositoryID, r.RepositoryName, f.FactoryName, p.FactoryID,
        em.DocumentNumber AS EntryDocumentNumber, xm.DocumentNumber AS ExitDocumentNumber,
        CAST(em.OperationDate AS DATETIME) AS EntryDate, CAST(xm.OperationDate AS DATETIME) AS ExitDate, p.ProductSerial,
        em.CustomerID AS EntryCustomerID, xm.CustomerID AS ExitCustomerID, ec.CustomerName AS EntryCustomerName, xc.CustomerName AS ExitCustomerName,
        g.ProductName AS ProductGroupName, p.ParentID, em.OperationSystemDateTime AS EntryTime, xm.OperationSystemDateTime AS ExitTime,
        em.Description, CAST(NULL AS BIT) AS ExistInCurrentTotal, CAST(NULL AS BIT) AS ExistInNewTotal,
        CAST(NULL AS DECIMAL(18,0)) AS RepositoryTotalCount, CAST(NULL AS DECIMAL(18,0)) AS NewTotalCount,
        CAST(NULL AS DECIMAL(18,0)) AS SameSerialCount, CAST(NULL AS DECIMAL(18,0)) AS DiferentSerialCount, em.StoreID
    FROM dbo.TblSerialDetails ei
    JOIN dbo.TblSerialMain em ON em.SerialMainID = ei.SerialMainID AND em.OperationTypeID IN (1, 3, 4) AND em.Recycle = 1
    JOIN dbo.TblProduct p ON p.ProductID = ei.ProductID
    LEFT JOIN dbo.TblProduct g ON g.ProductID = p.ParentID AND p.ParentID > 0
    LEFT JOIN dbo.TblSerialDetails xo ON xo.SerialNumber = ei.SerialNumber AND xo.SerialDetailsID = (
        SELECT MIN(x2.SerialDetailsID) FROM dbo.TblSerialDetails x2 JOIN dbo.TblSerialMain m2 ON m2.SerialMainID = x2.SerialMainID
        WHERE m2.Recycle = 1 AND m2.OperationTypeID NOT IN (1, 3, 4) AND x2.SerialNumber = ei.SerialNumber AND x2.SerialDetailsID > ei.SerialDetailsID)
    LEFT JOIN dbo.TblSerialMain xm ON xm.SerialMainID = xo.SerialMainID
    LEFT JOIN dbo.TblCustomer ec ON ec.CustomerID = em.CustomerID
    LEFT JOIN dbo.TblCustomer xc ON xc.CustomerID = xm.CustomerID
    LEFT JOIN dbo.TblRepository r ON r.RepositoryID = ei.RepositoryID
    LEFT JOIN dbo.TblFactory f ON f.FactoryID = p.FactoryID
    WHERE (ISNULL(@RepositoryID, 0) = 0 OR ei.RepositoryID = @RepositoryID)
      AND (ISNULL(@ProductId, 0) = 0 OR ei.ProductID = @ProductId)
      AND (ISNULL(@FactoryID, 0) = 0 OR p.FactoryID = @FactoryID)
      AND (ISNULL(@CustomerID, 0) = 0 OR em.CustomerID = @CustomerID OR xm.CustomerID = @CustomerID)
      AND (@SerialNumber IS NULL OR @SerialNumber = N'' OR @SerialNumber = N'0' OR ei.SerialNumber LIKE N'%' + @SerialNumber + N'%')
      AND (@SerialFromDate IS NULL OR em.OperationDate >= @SerialFromDate)
      AND (@SerialToDate IS NULL OR em.OperationDate <= @SerialToDate)
    ORDER BY em.OperationDate, ei.SerialNumber
END
GO

CREATE PROCEDURE [dbo].[sp_BoxTotal] @StoreID INT, @DateOfCreateFrom DATE, @DateOfCreateTo DATE, @DateOfDeliveryFrom DATE, @DateOfDeliveryTo DATE
AS
BEGIN
    SET NOCOUNT ON;
    SELECT x.BoxID, x.DateOfCreate, x.BoxCod, x.[Count], x.EntryCount, x.ExitCount, x.EntryCount - x.ExitCount AS Total,
        CASE WHEN x.[Count] > x.EntryCount THEN x.[Count] - x.EntryCount ELSE 0 END AS shortageEntryCount,
        CASE WHEN x.[Count] > x.ExitCount THEN x.[Count] - x.ExitCount ELSE 0 END AS shortageExitCount,
        s.StoreName, x.StoreID, x.DateOfDelivery
    FROM (
        SELECT b.BoxID, b.DateOfCreate, b.BoxCod, b.[Count], b.DeliveryToStoreID AS StoreID, CAST(b.DateOfDelivery AS DATETIME) AS DateOfDelivery,
            (SELECT COUNT(*) FROM dbo.TblSerialDetails sd JOIN dbo.TblSerialMain sm ON sm.SerialMainID = sd.SerialMainID
                WHERE sd.BoxID = b.BoxID AND sm.Recycle = 1 AND sm.OperationTypeID IN (1, 3, 4)) AS EntryCount,
            (SELECT COUNT(*) FROM dbo.TblSerialDetails sd JOIN dbo.TblSerialMain sm ON sm.SerialMainID = sd.SerialMainID
                WHERE sd.BoxID = b.BoxID AND sm.Recycle = 1 AND sm.OperationTypeID IN (2, 5, 6)) AS ExitCount
        FROM dbo.TblBox b
        WHERE b.Recycle = 1
          AND (ISNULL(@StoreID, 0) = 0 OR b.DeliveryToStoreID = @StoreID)
          AND (@DateOfCreateFrom IS NULL OR b.DateOfCreate >= @DateOfCreateFrom)
          AND (@DateOfCreateTo IS NULL OR b.DateOfCreate < DATEADD(DAY, 1, @DateOfCreateTo))
          AND (@DateOfDeliveryFrom IS NULL OR b.DateOfDelivery >= @DateOfDeliveryFrom)
          AND (@DateOfDeliveryTo IS NULL OR b.DateOfDelivery <= @DateOfDeliveryTo)
    ) x
    LEFT JOIN dbo.TblStore s ON s.StoreID = x.StoreID
    ORDER BY x.DateOfCreate DESC
END
GO

CREATE PROCEDURE [dbo].[sp_SerilaDetailsWithBoxID] @BoxID BIGINT
AS
BEGIN
    SET NOCOUNT ON;
    SELECT sd.SerialDetailsID, sd.ProductID, sd.SerialMainID, sd.SerialNumber, sd.RepositoryID, sd.InvoiceDetailsID, sd.SerialType, sd.UserID,
        sd.BoxID, sd.RowIndex, sm.SerialMainID AS SerialMainID1, CAST(sm.OperationDate AS DATETIME) AS OperationDate, sm.OperationTypeID,
        sm.CustomerID, sm.Description, sm.DocumentNumber, sm.CustomerName, sm.CustomerMob, sm.CustomerTel, sm.Recycle, sm.OperationSystemDateTime,
        sm.UserID AS UserID1, sm.TransferFromSerialMainID, sm.InvoiceID, sm.StoreID
    FROM dbo.TblSerialDetails sd
    JOIN dbo.TblSerialMain sm ON sm.SerialMainID = sd.SerialMainID
    WHERE sd.BoxID = @BoxID AND sm.Recycle = 1
    ORDER BY sd.RowIndex, sd.SerialDetailsID
END
GO

CREATE PROCEDURE [dbo].[sp_SearchSerial] @SerialNumber NVARCHAR(50)
AS
BEGIN
    SET NOCOUNT ON;
    SELECT sd.SerialDetailsID, sd.ProductID, sd.SerialMainID, sd.SerialNumber, sd.RepositoryID, sd.InvoiceDetailsID, sd.SerialType, sd.UserID,
        sd.BoxID, sd.RowIndex, sm.SerialMainID AS SerialMainID1, CAST(sm.OperationDate AS DATETIME) AS OperationDate, sm.OperationTypeID,
        sm.CustomerID, sm.Description, sm.DocumentNumber, sm.CustomerName, sm.CustomerMob, sm.CustomerTel, sm.Recycle, sm.OperationSystemDateTime,
        sm.UserID AS UserID1, sm.TransferFromSerialMainID, sm.InvoiceID, sm.StoreID
    FROM dbo.TblSerialDetails sd
    JOIN dbo.TblSerialMain sm ON sm.SerialMainID = sd.SerialMainID
    WHERE sm.Recycle = 1 AND sd.SerialNumber LIKE N'%' + ISNULL(@SerialNumber, N'') + N'%'
    ORDER BY sm.OperationDate, sd.SerialDetailsID
END
GO

CREATE PROCEDURE [dbo].[sp_SerilaDetailsWithSerialMainID] @SerialMainID BIGINT
AS
BEGIN
    SET NOCOUNT ON;
    SELECT sd.SerialDetailsID, sd.ProductID, sd.SerialMainID, sd.SerialNumber, sd.RepositoryID, sd.InvoiceDetailsID, sd.SerialType, sd.UserID,
        sd.BoxID, sd.RowIndex, sm.SerialMainID AS SerialMainID1, CAST(sm.OperationDate AS DATETIME) AS OperationDate, sm.OperationTypeID,
        sm.CustomerID, sm.Description, sm.DocumentNumber, sm.CustomerName, sm.CustomerMob, sm.CustomerTel, sm.Recycle, sm.OperationSystemDateTime,
        sm.UserID AS UserID1, sm.TransferFromSerialMainID, sm.InvoiceID, sm.StoreID
    FROM dbo.TblSerialDetails sd
    JOIN dbo.TblSerialMain sm ON sm.SerialMainID = sd.SerialMainID
    WHERE sd.SerialMainID = @SerialMainID
    ORDER BY sd.RowIndex, sd.SerialDetailsID
END
GO

-- #SECTION DATA
-- گزینه‌های دفتر؛ همان گزینه‌های اسکریپت دادهٔ پیش‌فرض (CodeFirst/Migrations/Sql/202610110000000_DefaultData.sql)
SET IDENTITY_INSERT [dbo].[TblOption] ON;
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'AccName') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (1, 0, N'AccName', 0, N'', 0, N'نام دفتر');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'AccBeaginDate') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (2, 0, N'AccBeaginDate', 0, N'', 0, N'تاریخ شروع دوره');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'AccEndDate') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (3, 0, N'AccEndDate', 0, N'', 0, N'تاریخ پایان دوره');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'StoreName') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (4, 0, N'StoreName', 0, N'', 0, N'نام فروشگاه');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'StoreNamesubTitle') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (5, 0, N'StoreNamesubTitle', 0, N'', 0, N'زیرعنوان فروشگاه');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'StoreCodes') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (6, 0, N'StoreCodes', 0, N'', 0, N'کد فروشگاه');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'StoreEmail') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (7, 0, N'StoreEmail', 0, N'', 0, N'ایمیل فروشگاه');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'StoreNationalCod') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (8, 0, N'StoreNationalCod', 0, N'', 0, N'شناسه ملی فروشگاه');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'StoreAddress') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (9, 0, N'StoreAddress', 0, N'', 0, N'نشانی فروشگاه');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'StoreTel') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (10, 0, N'StoreTel', 0, N'', 0, N'تلفن فروشگاه');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'StoreFax') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (11, 0, N'StoreFax', 0, N'', 0, N'فکس فروشگاه');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'StorePostalCod') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (12, 0, N'StorePostalCod', 0, N'', 0, N'کد پستی فروشگاه');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'StoreWebsite') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (13, 0, N'StoreWebsite', 0, N'', 0, N'وب سایت فروشگاه');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'ShopingName') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (14, 0, N'ShopingName', 0, N'', 0, N'نام فروشگاه اینترنتی');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'ShopingAddress') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (15, 0, N'ShopingAddress', 0, N'', 0, N'نشانی فروشگاه اینترنتی');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'ShopingTel') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (16, 0, N'ShopingTel', 0, N'', 0, N'تلفن فروشگاه اینترنتی');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'UnitPrice') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (17, 0, N'UnitPrice', 0, N'ریال', 0, N'واحد پول');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'AutoBackPath') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (18, 0, N'AutoBackPath', 0, N'', 0, N'مسیر پشتیبان خودکار');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'WallPaperPath') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (19, 0, N'WallPaperPath', 0, N'', 0, N'تصویر زمینه');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'InvoiceFooterMessage') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (20, 0, N'InvoiceFooterMessage', 0, N'', 0, N'پیام پایین فاکتور');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'ServerConnectionStringForTotalProduct') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (21, 0, N'ServerConnectionStringForTotalProduct', 0, N'', 0, N'اتصال موجودی آنلاین');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'SmsMassegaInSales') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (22, 0, N'SmsMassegaInSales', 0, N'', 0, N'متن پیامک فروش');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'SmsMassegaInDelivery') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (23, 0, N'SmsMassegaInDelivery', 0, N'', 0, N'متن پیامک تحویل');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'SmsConfig') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (24, 0, N'SmsConfig', 0, N'', 0, N'تنظیمات پیامک');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'Tax') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (25, 0, N'Tax', 0, NULL, 0, N'درصد مالیات بر ارزش افزوده');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'TaxCity') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (26, 0, N'TaxCity', 0, NULL, 0, N'درصد عوارض');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'SalesAccID') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (27, 0, N'SalesAccID', 77, NULL, 0, N'حساب فروش');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'SalesDiscountAccID') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (28, 0, N'SalesDiscountAccID', 101, NULL, 0, N'حساب تخفیف فروش');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'BuyeAccID') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (29, 0, N'BuyeAccID', 99, NULL, 0, N'حساب خرید');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'BuyeDiscountAccID') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (30, 0, N'BuyeDiscountAccID', 100, NULL, 0, N'حساب تخفیف خرید');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'CashAccID') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (31, 0, N'CashAccID', 57, NULL, 0, N'حساب صندوق');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'BankAccID') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (32, 0, N'BankAccID', 56, NULL, 0, N'حساب بانک');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'CustomerIDForOnlineSales') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (33, 0, N'CustomerIDForOnlineSales', 0, NULL, 0, N'مشتری فروش آنلاین');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'SarJamAmount') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (34, 0, N'SarJamAmount', 0, NULL, 0, N'مبلغ سرجمع');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'SerialCharCount') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (35, 0, N'SerialCharCount', 0, NULL, 0, N'تعداد حروف سریال');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'UnitCount') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (36, 0, N'UnitCount', 1, NULL, 0, N'تعداد واحدهای کالا');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'TypeOfShowUnitPriceInSales') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (37, 0, N'TypeOfShowUnitPriceInSales', 0, NULL, 0, N'نمایش قیمت فی در فروش');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'CalculateProductDiscountInSalesFromTblProduct') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (38, 0, N'CalculateProductDiscountInSalesFromTblProduct', 0, NULL, 0, N'محاسبه تخفیف کالا از اطلاعات کالا');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'SelectSalesManInSales') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (39, 0, N'SelectSalesManInSales', 0, NULL, 0, N'انتخاب بازاریاب در فروش');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'ShowPrintDialogInInvoiceSales') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (40, 0, N'ShowPrintDialogInInvoiceSales', 1, NULL, 0, N'تعداد چاپ و نمایش پنجره چاپ فاکتور فروش');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'EnabledRapidSales') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (41, 0, N'EnabledRapidSales', 0, NULL, 0, N'فروش سریع و مشتری آن');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'SelectRepositoryNameAutomatic') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (42, 0, N'SelectRepositoryNameAutomatic', 1, NULL, 1, N'انتخاب خودکار انبار و کد آن');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'KasreArzeshAfzodeAzablagheFiVaNamayesheJodagane') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (43, 0, N'KasreArzeshAfzodeAzablagheFiVaNamayesheJodagane', 0, NULL, 0, N'کسر ارزش افزوده از فی');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'EntryFactorNumberInPayReceipt') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (44, 0, N'EntryFactorNumberInPayReceipt', 0, NULL, 0, N'شماره فاکتور در دریافت و پرداخت');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'ShowProductListWithTypeInModelBox') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (45, 0, N'ShowProductListWithTypeInModelBox', 0, NULL, 0, N'نمایش نوع کالا در جستجو');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'EntryFactorNumberBuyeByUser') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (46, 0, N'EntryFactorNumberBuyeByUser', 0, NULL, 1, N'شماره فاکتور خرید توسط کاربر');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'EntryFactorNumberSalesByUser') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (47, 0, N'EntryFactorNumberSalesByUser', 0, NULL, 0, N'شماره فاکتور فروش توسط کاربر');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'SelectDifferenteFactoryNameForProduct') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (48, 0, N'SelectDifferenteFactoryNameForProduct', 0, NULL, 0, N'انتخاب تامین کننده متفاوت برای کالا');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'SelectSalesManInFactorDetails') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (49, 0, N'SelectSalesManInFactorDetails', 0, NULL, 0, N'بازاریاب در ردیف فاکتور');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'SelectTaxInSales') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (50, 0, N'SelectTaxInSales', 0, NULL, 0, N'مالیات در فروش');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'SelectDateOfTsvInRowInvoice') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (51, 0, N'SelectDateOfTsvInRowInvoice', 0, NULL, 0, N'تاریخ تسویه در ردیف فاکتور');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'SelectCustomerPropertyInSales') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (52, 0, N'SelectCustomerPropertyInSales', 0, NULL, 0, N'مشخصات مشتری در فروش');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'SelectDateOfDelivery') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (53, 0, N'SelectDateOfDelivery', 0, NULL, 0, N'تاریخ تحویل');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'SelectInestallerInSales') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (54, 0, N'SelectInestallerInSales', 0, NULL, 0, N'نصاب در فروش');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'ShowSuccedMessageAfterSaveOdeEdit') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (55, 0, N'ShowSuccedMessageAfterSaveOdeEdit', 0, NULL, 1, N'پیام پس از ثبت');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'ClosFormAfterSaveData') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (56, 0, N'ClosFormAfterSaveData', 0, NULL, 0, N'بستن فرم پس از ثبت');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'SelectFactroyInProductDefine') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (57, 0, N'SelectFactroyInProductDefine', 0, NULL, 0, N'تامین کننده در تعریف کالا');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'SelectDiscountRowInInvoice') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (58, 0, N'SelectDiscountRowInInvoice', 0, NULL, 0, N'تخفیف ردیفی');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'SelectSerialInInvoice') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (59, 0, N'SelectSerialInInvoice', 0, NULL, 0, N'سریال در فاکتور');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'RegardlessFactoryPatternInEntry') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (60, 0, N'RegardlessFactoryPatternInEntry', 0, NULL, 0, N'نادیده گرفتن الگوی سریال تامین کننده');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'EnabledProductNameInEntry') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (61, 0, N'EnabledProductNameInEntry', 0, NULL, 0, N'نام کالا در ورود سریال');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'UseBarCodeDeviceInSales') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (62, 0, N'UseBarCodeDeviceInSales', 0, NULL, 0, N'بارکدخوان در فروش');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'UseBarCodeDeviceInBuye') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (63, 0, N'UseBarCodeDeviceInBuye', 0, NULL, 0, N'بارکدخوان در خرید');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'RepositoryNameEnabled') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (64, 0, N'RepositoryNameEnabled', 0, NULL, 1, N'انتخاب انبار');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'CreateUserOnCreateStore') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (65, 0, N'CreateUserOnCreateStore', 0, NULL, 0, N'ساخت کاربر با ساخت فروشگاه');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'EachStoreOnlyEditOwnData') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (66, 0, N'EachStoreOnlyEditOwnData', 0, NULL, 0, N'هر فروشگاه فقط داده خود');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'EachStoreUseOwnFactor') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (67, 0, N'EachStoreUseOwnFactor', 0, NULL, 0, N'شماره فاکتور جدا برای هر فروشگاه');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'ShoCustomerNameAndTelInExitSerial') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (68, 0, N'ShoCustomerNameAndTelInExitSerial', 0, NULL, 0, N'مشتری در خروج سریال');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'RapidSerialEntry') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (69, 0, N'RapidSerialEntry', 0, NULL, 0, N'ورود سریع سریال');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'DateTimeFromServer') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (70, 0, N'DateTimeFromServer', 0, NULL, 1, N'ساعت از سرور');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'PrintLogoImage') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (71, 0, N'PrintLogoImage', 0, N'', 0, N'لوگوی چاپ');
IF NOT EXISTS (SELECT 1 FROM [dbo].[TblOption] WHERE [OptionName] = N'PrintLogoLayout') INSERT INTO [dbo].[TblOption] ([OptionID], [OptionParentID], [OptionName], [OptionValueNumber], [OptionValueText], [OptionValueBoolean], [OptionDescription]) VALUES (72, 0, N'PrintLogoLayout', 0, N'', 0, N'جای لوگوی چاپ');
SET IDENTITY_INSERT [dbo].[TblOption] OFF;
GO

-- استان‌ها (شهر ۱ تهران است)؛ فرم دفتر فروش (frmStore) ردیفی را استان می‌شمارد که CityCode آن به 00000 ختم شود و شهرهای هر استان را با OstanCode آن می‌یابد
SET IDENTITY_INSERT [dbo].[TblCity] ON;
INSERT INTO [dbo].[TblCity] ([CityID], [CityName], [ParentID], [CityCode], [OstanCode], [OstanName]) VALUES
    (2, N'آذربایجان شرقی', 0, 100000, N'1', N'آذربایجان شرقی'),
    (3, N'آذربایجان غربی', 0, 200000, N'2', N'آذربایجان غربی'),
    (4, N'اردبیل', 0, 300000, N'3', N'اردبیل'),
    (5, N'اصفهان', 0, 400000, N'4', N'اصفهان'),
    (6, N'البرز', 0, 500000, N'5', N'البرز'),
    (7, N'ایلام', 0, 600000, N'6', N'ایلام'),
    (8, N'بوشهر', 0, 700000, N'7', N'بوشهر'),
    (1, N'تهران', 0, 800000, N'8', N'تهران'),
    (9, N'چهارمحال و بختیاری', 0, 900000, N'9', N'چهارمحال و بختیاری'),
    (10, N'خراسان جنوبی', 0, 1000000, N'10', N'خراسان جنوبی'),
    (11, N'خراسان رضوی', 0, 1100000, N'11', N'خراسان رضوی'),
    (12, N'خراسان شمالی', 0, 1200000, N'12', N'خراسان شمالی'),
    (13, N'خوزستان', 0, 1300000, N'13', N'خوزستان'),
    (14, N'زنجان', 0, 1400000, N'14', N'زنجان'),
    (15, N'سمنان', 0, 1500000, N'15', N'سمنان'),
    (16, N'سیستان و بلوچستان', 0, 1600000, N'16', N'سیستان و بلوچستان'),
    (17, N'فارس', 0, 1700000, N'17', N'فارس'),
    (18, N'قزوین', 0, 1800000, N'18', N'قزوین'),
    (19, N'قم', 0, 1900000, N'19', N'قم'),
    (20, N'کردستان', 0, 2000000, N'20', N'کردستان'),
    (21, N'کرمان', 0, 2100000, N'21', N'کرمان'),
    (22, N'کرمانشاه', 0, 2200000, N'22', N'کرمانشاه'),
    (23, N'کهگیلویه و بویراحمد', 0, 2300000, N'23', N'کهگیلویه و بویراحمد'),
    (24, N'گلستان', 0, 2400000, N'24', N'گلستان'),
    (25, N'گیلان', 0, 2500000, N'25', N'گیلان'),
    (26, N'لرستان', 0, 2600000, N'26', N'لرستان'),
    (27, N'مازندران', 0, 2700000, N'27', N'مازندران'),
    (28, N'مرکزی', 0, 2800000, N'28', N'مرکزی'),
    (29, N'هرمزگان', 0, 2900000, N'29', N'هرمزگان'),
    (30, N'همدان', 0, 3000000, N'30', N'همدان'),
    (31, N'یزد', 0, 3100000, N'31', N'یزد');
SET IDENTITY_INSERT [dbo].[TblCity] OFF;
GO

-- نوع اسناد (Invoice_And_PayReceipt_Type)
SET IDENTITY_INSERT [dbo].[TblRefrence] ON;
INSERT INTO [dbo].[TblRefrence] ([RefrenceID], [RefrenceName], [RefrenceDescription]) VALUES (1, N'فاکتور خرید', N'1');
INSERT INTO [dbo].[TblRefrence] ([RefrenceID], [RefrenceName], [RefrenceDescription]) VALUES (2, N'فاکتور فروش', N'2');
INSERT INTO [dbo].[TblRefrence] ([RefrenceID], [RefrenceName], [RefrenceDescription]) VALUES (3, N'برگشت از خرید', N'3');
INSERT INTO [dbo].[TblRefrence] ([RefrenceID], [RefrenceName], [RefrenceDescription]) VALUES (4, N'برگشت از فروش', N'4');
INSERT INTO [dbo].[TblRefrence] ([RefrenceID], [RefrenceName], [RefrenceDescription]) VALUES (5, N'خرید ارزی', N'5');
INSERT INTO [dbo].[TblRefrence] ([RefrenceID], [RefrenceName], [RefrenceDescription]) VALUES (6, N'پیش فاکتور', N'6');
INSERT INTO [dbo].[TblRefrence] ([RefrenceID], [RefrenceName], [RefrenceDescription]) VALUES (7, N'خرید امانی', N'7');
INSERT INTO [dbo].[TblRefrence] ([RefrenceID], [RefrenceName], [RefrenceDescription]) VALUES (8, N'دریافت', N'8');
INSERT INTO [dbo].[TblRefrence] ([RefrenceID], [RefrenceName], [RefrenceDescription]) VALUES (9, N'پرداخت', N'9');
INSERT INTO [dbo].[TblRefrence] ([RefrenceID], [RefrenceName], [RefrenceDescription]) VALUES (10, N'فروش امانی', N'10');
INSERT INTO [dbo].[TblRefrence] ([RefrenceID], [RefrenceName], [RefrenceDescription]) VALUES (11, N'فاکتور فروش ارزی', N'11');
INSERT INTO [dbo].[TblRefrence] ([RefrenceID], [RefrenceName], [RefrenceDescription]) VALUES (12, N'سند حسابداری', N'12');
INSERT INTO [dbo].[TblRefrence] ([RefrenceID], [RefrenceName], [RefrenceDescription]) VALUES (13, N'گذاشتن چک به حساب', N'13');
INSERT INTO [dbo].[TblRefrence] ([RefrenceID], [RefrenceName], [RefrenceDescription]) VALUES (14, N'چک برگشتی', N'14');
INSERT INTO [dbo].[TblRefrence] ([RefrenceID], [RefrenceName], [RefrenceDescription]) VALUES (15, N'خروج انتقال از انبار', N'15');
INSERT INTO [dbo].[TblRefrence] ([RefrenceID], [RefrenceName], [RefrenceDescription]) VALUES (16, N'ورود انتقال به انبار', N'16');
INSERT INTO [dbo].[TblRefrence] ([RefrenceID], [RefrenceName], [RefrenceDescription]) VALUES (17, N'برگشت فروش امانی', N'17');
INSERT INTO [dbo].[TblRefrence] ([RefrenceID], [RefrenceName], [RefrenceDescription]) VALUES (18, N'برگشت خرید امانی', N'18');
SET IDENTITY_INSERT [dbo].[TblRefrence] OFF;
GO

-- انواع دریافت و پرداخت
SET IDENTITY_INSERT [dbo].[TblPayReceiptType] ON;
INSERT INTO [dbo].[TblPayReceiptType] ([PayReceiptID], [PayReceiptName], [RefrenceID], [PayReceiptValue]) VALUES (1, N'واریز', 0, 1);
INSERT INTO [dbo].[TblPayReceiptType] ([PayReceiptID], [PayReceiptName], [RefrenceID], [PayReceiptValue]) VALUES (2, N'برگشت از حساب', 0, 2);
INSERT INTO [dbo].[TblPayReceiptType] ([PayReceiptID], [PayReceiptName], [RefrenceID], [PayReceiptValue]) VALUES (3, N'دریافت وام و قرض', 0, 3);
INSERT INTO [dbo].[TblPayReceiptType] ([PayReceiptID], [PayReceiptName], [RefrenceID], [PayReceiptValue]) VALUES (4, N'پرداخت وام و قرض', 0, 4);
INSERT INTO [dbo].[TblPayReceiptType] ([PayReceiptID], [PayReceiptName], [RefrenceID], [PayReceiptValue]) VALUES (5, N'برگشت وجه', 0, 5);
INSERT INTO [dbo].[TblPayReceiptType] ([PayReceiptID], [PayReceiptName], [RefrenceID], [PayReceiptValue]) VALUES (6, N'درآمد سود', 0, 6);
INSERT INTO [dbo].[TblPayReceiptType] ([PayReceiptID], [PayReceiptName], [RefrenceID], [PayReceiptValue]) VALUES (7, N'مبلغ قابل پرداخت', 0, 7);
INSERT INTO [dbo].[TblPayReceiptType] ([PayReceiptID], [PayReceiptName], [RefrenceID], [PayReceiptValue]) VALUES (8, N'هزینه‌های جانبی', 0, 8);
INSERT INTO [dbo].[TblPayReceiptType] ([PayReceiptID], [PayReceiptName], [RefrenceID], [PayReceiptValue]) VALUES (9, N'واریز به حساب دیگران', 0, 9);
INSERT INTO [dbo].[TblPayReceiptType] ([PayReceiptID], [PayReceiptName], [RefrenceID], [PayReceiptValue]) VALUES (10, N'حساب حسابداری', 0, 10);
SET IDENTITY_INSERT [dbo].[TblPayReceiptType] OFF;
GO

-- انواع کالا (فرم کالا نوع اولِ فهرستِ مرتب‌شده بر پایهٔ نام را برمی‌گزیند؛ نام نوع ۱ پیش از دیگران می‌آید)
SET IDENTITY_INSERT [dbo].[TblProductType] ON;
INSERT INTO [dbo].[TblProductType] ([ProductTypeID], [ProductTypeName]) VALUES (1, N'اجناس و کالا');
INSERT INTO [dbo].[TblProductType] ([ProductTypeID], [ProductTypeName]) VALUES (2, N'خدمات');
SET IDENTITY_INSERT [dbo].[TblProductType] OFF;
GO

-- واحدها
SET IDENTITY_INSERT [dbo].[TblUnit] ON;
INSERT INTO [dbo].[TblUnit] ([UnitID], [UnitName]) VALUES (1, N'عدد');
SET IDENTITY_INSERT [dbo].[TblUnit] OFF;
GO

SET IDENTITY_INSERT [dbo].[TblChekRefrence] ON;
INSERT INTO [dbo].[TblChekRefrence] ([RefrenceID], [RefrenceName]) VALUES (1, N'دریافتی');
INSERT INTO [dbo].[TblChekRefrence] ([RefrenceID], [RefrenceName]) VALUES (2, N'پرداختی');
SET IDENTITY_INSERT [dbo].[TblChekRefrence] OFF;
GO

SET IDENTITY_INSERT [dbo].[TblOperationType] ON;
INSERT INTO [dbo].[TblOperationType] ([OperationTypeID], [OperationTypeName]) VALUES (1, N'ورود');
INSERT INTO [dbo].[TblOperationType] ([OperationTypeID], [OperationTypeName]) VALUES (2, N'خروج');
INSERT INTO [dbo].[TblOperationType] ([OperationTypeID], [OperationTypeName]) VALUES (3, N'ورود انبارگردانی');
INSERT INTO [dbo].[TblOperationType] ([OperationTypeID], [OperationTypeName]) VALUES (4, N'ورود انتقال بین انبارها');
INSERT INTO [dbo].[TblOperationType] ([OperationTypeID], [OperationTypeName]) VALUES (5, N'خروج انتقال بین انبارها');
INSERT INTO [dbo].[TblOperationType] ([OperationTypeID], [OperationTypeName]) VALUES (6, N'خروج انبارگردانی');
INSERT INTO [dbo].[TblOperationType] ([OperationTypeID], [OperationTypeName]) VALUES (9, N'ابطال');
SET IDENTITY_INSERT [dbo].[TblOperationType] OFF;
GO

SET IDENTITY_INSERT [dbo].[TblSendInformationType] ON;
INSERT INTO [dbo].[TblSendInformationType] ([SendInformationTypeID], [SendInformationTypeName]) VALUES (1, N'وب سایت');
INSERT INTO [dbo].[TblSendInformationType] ([SendInformationTypeID], [SendInformationTypeName]) VALUES (2, N'ایمیل');
INSERT INTO [dbo].[TblSendInformationType] ([SendInformationTypeID], [SendInformationTypeName]) VALUES (3, N'فکس');
INSERT INTO [dbo].[TblSendInformationType] ([SendInformationTypeID], [SendInformationTypeName]) VALUES (4, N'پیامک');
INSERT INTO [dbo].[TblSendInformationType] ([SendInformationTypeID], [SendInformationTypeName]) VALUES (5, N'تلفن');
SET IDENTITY_INSERT [dbo].[TblSendInformationType] OFF;
GO

SET IDENTITY_INSERT [dbo].[TblFileType] ON;
INSERT INTO [dbo].[TblFileType] ([FileTypeID], [FileTypeName]) VALUES (1, N'تصویر');
INSERT INTO [dbo].[TblFileType] ([FileTypeID], [FileTypeName]) VALUES (2, N'سند متنی');
INSERT INTO [dbo].[TblFileType] ([FileTypeID], [FileTypeName]) VALUES (3, N'صفحه گسترده');
INSERT INTO [dbo].[TblFileType] ([FileTypeID], [FileTypeName]) VALUES (4, N'PDF');
INSERT INTO [dbo].[TblFileType] ([FileTypeID], [FileTypeName]) VALUES (5, N'سایر');
SET IDENTITY_INSERT [dbo].[TblFileType] OFF;
GO

SET IDENTITY_INSERT [dbo].[TblImportance] ON;
INSERT INTO [dbo].[TblImportance] ([ImportanceID], [importanceName], [ImportanceGrade]) VALUES (1, N'عادی', 1);
INSERT INTO [dbo].[TblImportance] ([ImportanceID], [importanceName], [ImportanceGrade]) VALUES (2, N'مهم', 2);
INSERT INTO [dbo].[TblImportance] ([ImportanceID], [importanceName], [ImportanceGrade]) VALUES (3, N'خیلی مهم', 3);
SET IDENTITY_INSERT [dbo].[TblImportance] OFF;
GO

SET IDENTITY_INSERT [dbo].[tblSettlement] ON;
INSERT INTO [dbo].[tblSettlement] ([ID], [Settlement]) VALUES (1, N'نقدی');
INSERT INTO [dbo].[tblSettlement] ([ID], [Settlement]) VALUES (2, N'چک');
INSERT INTO [dbo].[tblSettlement] ([ID], [Settlement]) VALUES (3, N'اعتباری');
SET IDENTITY_INSERT [dbo].[tblSettlement] OFF;
GO

-- عنوان اشخاص؛ حساب‌های ساخته‌شده برای اشخاص، بانک و صندوق IdentityID = 7 می‌گیرند
SET IDENTITY_INSERT [dbo].[tblIdentity] ON;
INSERT INTO [dbo].[tblIdentity] ([IdentityID], [IdentityName]) VALUES (1, N'آقای');
INSERT INTO [dbo].[tblIdentity] ([IdentityID], [IdentityName]) VALUES (2, N'خانم');
INSERT INTO [dbo].[tblIdentity] ([IdentityID], [IdentityName]) VALUES (3, N'شرکت');
INSERT INTO [dbo].[tblIdentity] ([IdentityID], [IdentityName]) VALUES (4, N'فروشگاه');
INSERT INTO [dbo].[tblIdentity] ([IdentityID], [IdentityName]) VALUES (5, N'موسسه');
INSERT INTO [dbo].[tblIdentity] ([IdentityID], [IdentityName]) VALUES (6, N'سازمان');
INSERT INTO [dbo].[tblIdentity] ([IdentityID], [IdentityName]) VALUES (7, N'حساب');
SET IDENTITY_INSERT [dbo].[tblIdentity] OFF;
GO

-- نوع حساب اشخاص (سرفصل: ۱ بدهکاران و بستانکاران تجاری، ۲ هزینه، ۳ بانک، ...)
SET IDENTITY_INSERT [dbo].[TblCustomerAccType] ON;
INSERT INTO [dbo].[TblCustomerAccType] ([CustomerAccTypeID], [CustomerAccTypeName], [ParentID], [AccCod], [TypeOfBalance], [Nature], [RelationID], [Recycle], [AccMainCod], [Level]) VALUES (1, N'اشخاص (بدهکاران و بستانکاران)', 0, 1, 1, 1, 1, 0, 1, 1);
INSERT INTO [dbo].[TblCustomerAccType] ([CustomerAccTypeID], [CustomerAccTypeName], [ParentID], [AccCod], [TypeOfBalance], [Nature], [RelationID], [Recycle], [AccMainCod], [Level]) VALUES (2, N'هزینه', 58, 2, 1, 1, 1, 0, 8, 1);
INSERT INTO [dbo].[TblCustomerAccType] ([CustomerAccTypeID], [CustomerAccTypeName], [ParentID], [AccCod], [TypeOfBalance], [Nature], [RelationID], [Recycle], [AccMainCod], [Level]) VALUES (3, N'بانک', 59, 3, 1, 1, 1, 0, 1, 1);
INSERT INTO [dbo].[TblCustomerAccType] ([CustomerAccTypeID], [CustomerAccTypeName], [ParentID], [AccCod], [TypeOfBalance], [Nature], [RelationID], [Recycle], [AccMainCod], [Level]) VALUES (4, N'سایر حساب‌ها', 60, 4, 1, 1, 1, 0, 8, 1);
INSERT INTO [dbo].[TblCustomerAccType] ([CustomerAccTypeID], [CustomerAccTypeName], [ParentID], [AccCod], [TypeOfBalance], [Nature], [RelationID], [Recycle], [AccMainCod], [Level]) VALUES (5, N'دارایی', 1, 5, 1, 1, 1, 0, 1, 1);
INSERT INTO [dbo].[TblCustomerAccType] ([CustomerAccTypeID], [CustomerAccTypeName], [ParentID], [AccCod], [TypeOfBalance], [Nature], [RelationID], [Recycle], [AccMainCod], [Level]) VALUES (6, N'پیش‌پرداخت', 17, 6, 1, 1, 1, 0, 1, 1);
INSERT INTO [dbo].[TblCustomerAccType] ([CustomerAccTypeID], [CustomerAccTypeName], [ParentID], [AccCod], [TypeOfBalance], [Nature], [RelationID], [Recycle], [AccMainCod], [Level]) VALUES (7, N'سایر دارایی‌ها', 1, 7, 1, 1, 1, 0, 1, 1);
SET IDENTITY_INSERT [dbo].[TblCustomerAccType] OFF;
GO

-- نوع ارسال و تحویل فاکتور
SET IDENTITY_INSERT [dbo].[TblInstallerType] ON;
INSERT INTO [dbo].[TblInstallerType] ([InstallerTypeID], [InstallerTypeNumber], [InstallerTypeName]) VALUES (1, 1, N'تحویل حضوری');
INSERT INTO [dbo].[TblInstallerType] ([InstallerTypeID], [InstallerTypeNumber], [InstallerTypeName]) VALUES (2, 2, N'ارسال با پیک');
INSERT INTO [dbo].[TblInstallerType] ([InstallerTypeID], [InstallerTypeNumber], [InstallerTypeName]) VALUES (3, 3, N'ارسال پستی');
INSERT INTO [dbo].[TblInstallerType] ([InstallerTypeID], [InstallerTypeNumber], [InstallerTypeName]) VALUES (4, 4, N'نصب توسط نصاب');
SET IDENTITY_INSERT [dbo].[TblInstallerType] OFF;
GO

SET IDENTITY_INSERT [dbo].[TblDepartment] ON;
INSERT INTO [dbo].[TblDepartment] ([DepartmentID], [DepartmentName]) VALUES (1, N'فروش');
INSERT INTO [dbo].[TblDepartment] ([DepartmentID], [DepartmentName]) VALUES (2, N'پشتیبانی');
SET IDENTITY_INSERT [dbo].[TblDepartment] OFF;
GO

SET IDENTITY_INSERT [dbo].[TblLevel] ON;
INSERT INTO [dbo].[TblLevel] ([LevelID], [LevelName], [LevelParentID]) VALUES (1, N'عادی', 0);
SET IDENTITY_INSERT [dbo].[TblLevel] OFF;
GO

SET IDENTITY_INSERT [dbo].[TblTurn] ON;
INSERT INTO [dbo].[TblTurn] ([TurnID], [TurnName]) VALUES (1, N'عادی');
SET IDENTITY_INSERT [dbo].[TblTurn] OFF;
GO

SET IDENTITY_INSERT [dbo].[TblEmploeeTypeOfWork] ON;
INSERT INTO [dbo].[TblEmploeeTypeOfWork] ([TypeOfWorkID], [TypeOfWorkName]) VALUES (1, N'تمام وقت');
INSERT INTO [dbo].[TblEmploeeTypeOfWork] ([TypeOfWorkID], [TypeOfWorkName]) VALUES (2, N'پاره وقت');
SET IDENTITY_INSERT [dbo].[TblEmploeeTypeOfWork] OFF;
GO

SET IDENTITY_INSERT [dbo].[TblMethodOfSalary] ON;
INSERT INTO [dbo].[TblMethodOfSalary] ([MethodOfSalaryID], [MethodOfSalaryName]) VALUES (1, N'ساعتی');
INSERT INTO [dbo].[TblMethodOfSalary] ([MethodOfSalaryID], [MethodOfSalaryName]) VALUES (2, N'روزانه');
INSERT INTO [dbo].[TblMethodOfSalary] ([MethodOfSalaryID], [MethodOfSalaryName]) VALUES (3, N'ماهانه');
SET IDENTITY_INSERT [dbo].[TblMethodOfSalary] OFF;
GO

SET IDENTITY_INSERT [dbo].[TblAccRelation] ON;
INSERT INTO [dbo].[TblAccRelation] ([RelationID], [RelationName]) VALUES (1, N'اشخاص');
INSERT INTO [dbo].[TblAccRelation] ([RelationID], [RelationName]) VALUES (2, N'کالا');
INSERT INTO [dbo].[TblAccRelation] ([RelationID], [RelationName]) VALUES (3, N'هزینه');
INSERT INTO [dbo].[TblAccRelation] ([RelationID], [RelationName]) VALUES (4, N'صندوق');
INSERT INTO [dbo].[TblAccRelation] ([RelationID], [RelationName]) VALUES (5, N'بانک');
SET IDENTITY_INSERT [dbo].[TblAccRelation] OFF;
GO

-- حساب‌های پایه (شماره‌هایی که برنامه ثابت به کار می‌برد) و ردیف صفر «بدون حساب»
-- گروه‌های اصلی (AccParentID = 0) شماره گروه را در AccID و کد دارند: ۱ دارایی جاری، ۲ دارایی غیرجاری، ۳ بدهی جاری، ۴ بدهی غیرجاری، ۵ سرمایه، ۶ درآمد، ۷ هزینه، ۸ بهای تمام شده، ۹ اختتامیه
-- CustomerID همان شماره‌ای است که برنامه به آن سند می‌زند (EnumarationAccount.Main_cod، clsAccount)؛ AccID همان است که ساخت خودکار حساب‌ها پدر می‌گیرد (clsPayroll، clsFixedAsset، clsInstallment، frmCustomer)؛ جایی که این دو معنا به یک شماره رسیده‌اند، AccID ردیف جدا است
SET IDENTITY_INSERT [dbo].[TblCustomer] ON;
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (0, N'-', 0, 7, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (1, N'دارایی‌های جاری', 1, 7, 1, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (2, N'موجودی کالا', 1, 7, 1, 0, 115, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 0, 1, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (109, N'حساب‌ها و اسناد دریافتنی تجاری', 2, 7, 1, 0, 12, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 0, 1, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (17, N'پیش‌پرداخت‌ها', 3, 7, 1, 0, 117, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 0, 1, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (34, N'اسناد در جریان وصول', 4, 7, 1, 0, 119, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 0, 1, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (48, N'اسناد دریافتنی (نزد صندوق)', 5, 7, 1, 0, 120, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 0, 1, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (56, N'موجودی نزد بانک‌ها', 6, 7, 1, 0, 56, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 0, 1, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (25, N'مالیات بر ارزش افزوده خرید', 7, 7, 1, 0, 25, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 0, 1, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (57, N'موجودی صندوق و تنخواه', 8, 7, 1, 0, 57, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 0, 1, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (30, N'سایر دارایی‌های جاری', 9, 7, 1, 0, 118, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 0, 1, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (92, N'بانک‌ها', 1, 7, 1, 0, 92, 56, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 16, 0, 56, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (93, N'صندوق‌ها', 1, 7, 1, 0, 93, 57, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 18, 0, 57, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (98, N'صندوق', 2, 7, 1, 0, 98, 57, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 18, 0, 57, 0, 0, 0, 0, 1, 1, 1);
-- کد ۱۰۰ (کمتر از ۱۰۱، رزرو سیستم): طرف سندهای سریال جابجایی بین انبارهای خود فروشگاه و ابطال سریال (frm_Transfer_Serial_Or_Product_InRepository، frmMafghodi)، زیر موجودی کالا که فاکتورهای انتقال به آن می‌خورند
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (122, N'انتقال بین انبارها', 100, 7, 1, 0, 122, 2, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 11, 0, 115, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (106, N'دارایی‌های غیرجاری', 2, 7, 1, 0, 2, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (29, N'دارایی‌های ثابت', 1, 7, 1, 0, 17, 106, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 2, 0, 2, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (110, N'استهلاک انباشته', 2, 7, 1, 0, 18, 106, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 2, 0, 2, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (107, N'بدهی‌های جاری', 3, 7, 1, 0, 3, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (23, N'حساب‌ها و اسناد پرداختنی تجاری', 1, 7, 1, 0, 23, 107, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 3, 0, 3, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (59, N'اسناد پرداختنی (چک‌های خودمان)', 2, 7, 1, 0, 59, 107, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 3, 0, 3, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (26, N'مالیات بر ارزش افزوده فروش', 3, 7, 1, 0, 26, 107, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 3, 0, 3, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (24, N'سایر حساب‌های پرداختنی', 4, 7, 1, 0, 24, 107, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 3, 0, 3, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (111, N'ذخایر', 5, 7, 1, 0, 30, 107, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 3, 0, 3, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (108, N'بدهی‌های غیرجاری', 4, 7, 1, 0, 4, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (112, N'ذخیره مزایای پایان خدمت کارکنان', 1, 7, 1, 0, 34, 108, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 4, 0, 4, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (35, N'درآمد انتقالی به دوره‌های آتی', 2, 7, 1, 0, 35, 108, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 4, 0, 4, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (70, N'حقوق صاحبان سهام', 5, 7, 1, 0, 5, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (76, N'سود انباشته', 1, 7, 1, 0, 76, 70, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 5, 0, 5, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (89, N'حساب گردش (تراز افتتاحیه)', 2, 7, 1, 0, 89, 70, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 5, 0, 5, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (80, N'درآمدها', 6, 7, 1, 0, 6, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 0, 1, 0, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (77, N'فروش کالا', 1, 7, 1, 0, 77, 80, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 6, 1, 6, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (101, N'تخفیفات فروش', 2, 7, 1, 0, 101, 80, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 6, 1, 6, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (18, N'برگشت از فروش', 3, 7, 1, 0, 121, 80, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 6, 1, 6, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (78, N'درآمد حاصل از ارائه خدمات', 4, 7, 1, 0, 78, 80, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 6, 1, 6, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (43, N'سایر درآمدهای عملیاتی', 5, 7, 1, 0, 43, 80, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 6, 1, 6, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (44, N'سود و زیان فروش دارایی‌ها', 6, 7, 1, 0, 44, 80, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 6, 1, 6, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (104, N'تخفیفات دریافتی', 7, 7, 1, 0, 104, 80, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 1, 6, 1, 6, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (95, N'هزینه‌ها', 7, 7, 1, 0, 7, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 0, 1, 0, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (58, N'هزینه‌های عمومی و اداری', 1, 7, 1, 0, 58, 95, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 7, 1, 7, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (114, N'هزینه‌های جاری', 2, 7, 1, 0, 114, 95, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 7, 1, 7, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (60, N'سایر حساب‌ها', 3, 7, 1, 0, 60, 95, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 7, 1, 7, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (105, N'سایر هزینه‌ها', 4, 7, 1, 0, 105, 95, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 7, 1, 7, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (85, N'هزینه‌های عملیاتی (خدمات خریداری شده)', 5, 7, 1, 0, 85, 95, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 7, 1, 7, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (87, N'کارمزد بانکی', 6, 7, 1, 0, 87, 95, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 7, 1, 7, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (113, N'حقوق و دستمزد', 7, 7, 1, 0, 48, 95, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 7, 1, 7, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (49, N'هزینه استهلاک', 8, 7, 1, 0, 49, 95, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 7, 1, 7, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (52, N'زیان فروش دارایی‌ها', 9, 7, 1, 0, 52, 95, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 7, 1, 7, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (103, N'تخفیفات پرداختی', 10, 7, 1, 0, 103, 95, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 7, 1, 7, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (96, N'بهای تمام شده', 8, 7, 1, 0, 8, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 0, 1, 0, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (99, N'خرید کالا', 1, 7, 1, 0, 99, 96, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 8, 1, 8, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (100, N'تخفیفات خرید', 2, 7, 1, 0, 100, 96, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 8, 1, 8, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (19, N'برگشت از خرید', 3, 7, 1, 0, 19, 96, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 8, 1, 8, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (90, N'حساب اختتامیه', 9, 7, 1, 0, 9, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 2, 0, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (12, N'چک‌های امانی دریافتی', 1, 7, 1, 0, 116, 90, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 9, 2, 9, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (13, N'چک‌های امانی پرداختی', 2, 7, 1, 0, 13, 90, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 9, 2, 9, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (20, N'فروش امانی', 3, 7, 1, 0, 20, 90, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 9, 2, 9, 0, 0, 0, 0, 1, 1, 1);
INSERT INTO [dbo].[TblCustomer] ([CustomerID], [CustomerName], [CustomerCod], [IdentityID], [Active], [Recycle], [AccID], [CustomerParentID], [CreditWithCheck], [CreditWithoutCheck], [SettlementAccount1], [SettlementAccount2], [SettlementAccount3], [SettlementAccount4], [SettlementAccount5], [SettlementAccount6], [SettlementAccount7], [TypeOfBalance], [RelationID], [AccMainCod], [Nature], [AccParentID], [CustomerAccType], [CustomerTypeCode], [CustomerType], [CustomerMainCod], [LevelID], [TurnID], [StoreID]) VALUES (21, N'خرید امانی', 4, 7, 1, 0, 21, 90, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 9, 2, 9, 0, 0, 0, 0, 1, 1, 1);
SET IDENTITY_INSERT [dbo].[TblCustomer] OFF;
GO

-- ردیف‌های صفر: برنامه صفر را «هیچ» می‌گیرد و فهرست‌ها را با شناسه بزرگ‌تر از صفر می‌سازد
SET IDENTITY_INSERT [dbo].[TblBank] ON;
INSERT INTO [dbo].[TblBank] ([BankId], [BankName], [AsanBankID], [Recycle], [Type], [CustomerID]) VALUES (0, N'-', 0, 3, 0, 0);
SET IDENTITY_INSERT [dbo].[TblBank] OFF;
GO
SET IDENTITY_INSERT [dbo].[TblCash] ON;
INSERT INTO [dbo].[TblCash] ([CashID], [CashName], [CustomerID], [SalesManID], [UserID], [Recycle], [CashCod], [IsActive]) VALUES (0, N'-', 0, 0, 1, 3, 0, 0);
SET IDENTITY_INSERT [dbo].[TblCash] OFF;
GO
SET IDENTITY_INSERT [dbo].[TblSalesMan] ON;
INSERT INTO [dbo].[TblSalesMan] ([SalesManID], [SalesManName], [IsActive], [SalesManCod], [NationalCod]) VALUES (0, N'-', 1, 0, 0);
-- کارشناس ۱ رزرو است (frmSalesMan حذفش نمی‌کند): ردیف‌های موجودی اول دوره کالا و مانده اول دوره اشخاص به نام او ثبت می‌شوند
INSERT INTO [dbo].[TblSalesMan] ([SalesManID], [SalesManName], [IsActive], [SalesManCod], [NationalCod]) VALUES (1, N'بدون کارشناس فروش', 1, 1, 0);
SET IDENTITY_INSERT [dbo].[TblSalesMan] OFF;
GO
SET IDENTITY_INSERT [dbo].[TblFactory] ON;
INSERT INTO [dbo].[TblFactory] ([FactoryID], [FactoryName], [SendEmailFromEmailID], [FactoryRefrenceID]) VALUES (0, N'-', 1, 0);
SET IDENTITY_INSERT [dbo].[TblFactory] OFF;
GO
SET IDENTITY_INSERT [dbo].[TblRepository] ON;
INSERT INTO [dbo].[TblRepository] ([RepositoryID], [RepositoryName], [RepositoryCod]) VALUES (0, N'-', 0);
INSERT INTO [dbo].[TblRepository] ([RepositoryID], [RepositoryName], [RepositoryCod]) VALUES (1, N'انبار مرکزی', 1);
SET IDENTITY_INSERT [dbo].[TblRepository] OFF;
GO
SET IDENTITY_INSERT [dbo].[TblProduct] ON;
INSERT INTO [dbo].[TblProduct] ([ProductID], [ProductName], [ProductSerial], [FactoryID], [ParentID], [showInList], [ProductRefrenceID], [SerialCharacterCount], [IsGroup], [GroupID], [Recycle], [SerialIsRequire], [ProductFactoryType], [UnitPriceSalesPercent], [UnitPriceSalesAmount], [UnitID1], [ProductTypeID], [SingleUnitPrice], [CooperationUnitPrice], [MajorUnitPrice], [AgencyUnitPrice], [PointOfOrder], [ProductCod], [ProductDiscountAmount], [ProductDiscountAmountPercent], [LinkToCustomerIDInEntry], [LinkToCustomerIDInExit], [LinkToCustomerIDInCancel]) VALUES (0, N'-', N'', 0, 0, 0, 0, 0, 0, 0, 3, 0, 0, 0, 0, 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
SET IDENTITY_INSERT [dbo].[TblProduct] OFF;
GO
SET IDENTITY_INSERT [dbo].[TblLocation] ON;
INSERT INTO [dbo].[TblLocation] ([LocationID], [LocationName]) VALUES (0, N'-');
SET IDENTITY_INSERT [dbo].[TblLocation] OFF;
GO
SET IDENTITY_INSERT [dbo].[TblCar] ON;
INSERT INTO [dbo].[TblCar] ([CarID], [CarName], [CompanyID]) VALUES (0, N'-', 0);
SET IDENTITY_INSERT [dbo].[TblCar] OFF;
GO
SET IDENTITY_INSERT [dbo].[TblColor] ON;
INSERT INTO [dbo].[TblColor] ([ColorID], [ColorName], [ColorArg]) VALUES (0, N'-', 0);
SET IDENTITY_INSERT [dbo].[TblColor] OFF;
GO
SET IDENTITY_INSERT [dbo].[TblArchiveTitle] ON;
INSERT INTO [dbo].[TblArchiveTitle] ([ArchiveTitleID], [ArchiveTitleParentID], [ArchiveTitleName], [ImportanceID]) VALUES (0, 0, N'-', 1);
SET IDENTITY_INSERT [dbo].[TblArchiveTitle] OFF;
GO

-- پیامک
SET IDENTITY_INSERT [dbo].[TblSmsSetting] ON;
INSERT INTO [dbo].[TblSmsSetting] ([SmsID], [SMSNumber], [SmsUserName], [SmsPassword], [SmsCenterType]) VALUES (1, N'0', N'', N'', 0);
SET IDENTITY_INSERT [dbo].[TblSmsSetting] OFF;
GO

-- #SECTION FOREIGNKEYS
ALTER TABLE [dbo].[TblAccount] ADD CONSTRAINT [FK_TblAccount_TblCustomer_CustomerID] FOREIGN KEY ([CustomerID]) REFERENCES [dbo].[TblCustomer] ([CustomerID])
GO

ALTER TABLE [dbo].[TblAccount] ADD CONSTRAINT [FK_TblAccount_TblStore_StoreID] FOREIGN KEY ([StoreID]) REFERENCES [dbo].[TblStore] ([StoreID])
GO

ALTER TABLE [dbo].[TblAccountDetails] ADD CONSTRAINT [FK_TblAccountDetails_TblAccount_AccountID] FOREIGN KEY ([AccountID]) REFERENCES [dbo].[TblAccount] ([AccountID])
GO

ALTER TABLE [dbo].[TblAccountDetails] ADD CONSTRAINT [FK_TblAccountDetails_TblBank_BankId] FOREIGN KEY ([BankId]) REFERENCES [dbo].[TblBank] ([BankId])
GO

ALTER TABLE [dbo].[TblAccountDetails] ADD CONSTRAINT [FK_TblAccountDetails_TblCash_CashID] FOREIGN KEY ([CashID]) REFERENCES [dbo].[TblCash] ([CashID])
GO

ALTER TABLE [dbo].[TblAccountDetails] ADD CONSTRAINT [FK_TblAccountDetails_TblCustomer_CreditorID] FOREIGN KEY ([CreditorID]) REFERENCES [dbo].[TblCustomer] ([CustomerID])
GO

ALTER TABLE [dbo].[TblAccountDetails] ADD CONSTRAINT [FK_TblAccountDetails_TblCustomer_DebitID] FOREIGN KEY ([DebitID]) REFERENCES [dbo].[TblCustomer] ([CustomerID])
GO

ALTER TABLE [dbo].[TblArchiveDetails] ADD CONSTRAINT [FK_TblArchiveDetails_TblArchiveMain_ArchiveMainID] FOREIGN KEY ([ArchiveMainID]) REFERENCES [dbo].[TblArchiveMain] ([ArchiveMainID])
GO

ALTER TABLE [dbo].[TblArchiveMain] ADD CONSTRAINT [FK_TblArchiveMain_TblArchiveTitle_ArchiveTitleID] FOREIGN KEY ([ArchiveTitleID]) REFERENCES [dbo].[TblArchiveTitle] ([ArchiveTitleID])
GO

ALTER TABLE [dbo].[TblAutoGenerateSerialDetails] ADD CONSTRAINT [FK_TblAutoGenerateSerialDetails_TblAutoGenerateSerialMain_AutoGenerateSerialMainID] FOREIGN KEY ([AutoGenerateSerialMainID]) REFERENCES [dbo].[TblAutoGenerateSerialMain] ([AutoGenerateSerialMainID])
GO

ALTER TABLE [dbo].[TblAutoGenerateSerialMain] ADD CONSTRAINT [FK_TblAutoGenerateSerialMain_TblInvoice_InvoiceID] FOREIGN KEY ([InvoiceID]) REFERENCES [dbo].[TblInvoice] ([InvoiceID])
GO

ALTER TABLE [dbo].[TblAutoGenerateSerialMain] ADD CONSTRAINT [FK_TblAutoGenerateSerialMain_TblSerialMain_SerialMainID] FOREIGN KEY ([SerialMainID]) REFERENCES [dbo].[TblSerialMain] ([SerialMainID])
GO

ALTER TABLE [dbo].[TblBank] ADD CONSTRAINT [FK_TblBank_TblCustomer_CustomerID] FOREIGN KEY ([CustomerID]) REFERENCES [dbo].[TblCustomer] ([CustomerID])
GO

ALTER TABLE [dbo].[TblBox] ADD CONSTRAINT [FK_TblBox_TblCustomer_ReceiveFromCustomerID] FOREIGN KEY ([ReceiveFromCustomerID]) REFERENCES [dbo].[TblCustomer] ([CustomerID])
GO

ALTER TABLE [dbo].[TblBox] ADD CONSTRAINT [FK_TblBox_TblUser_UserID] FOREIGN KEY ([UserID]) REFERENCES [dbo].[TblUser] ([UserID])
GO

ALTER TABLE [dbo].[TblCash] ADD CONSTRAINT [FK_TblCash_TblCustomer_CustomerID] FOREIGN KEY ([CustomerID]) REFERENCES [dbo].[TblCustomer] ([CustomerID])
GO

ALTER TABLE [dbo].[TblCash] ADD CONSTRAINT [FK_TblCash_TblSalesMan_SalesManID] FOREIGN KEY ([SalesManID]) REFERENCES [dbo].[TblSalesMan] ([SalesManID])
GO

ALTER TABLE [dbo].[TblCash] ADD CONSTRAINT [FK_TblCash_TblUser_UserID] FOREIGN KEY ([UserID]) REFERENCES [dbo].[TblUser] ([UserID])
GO

ALTER TABLE [dbo].[TblCheck] ADD CONSTRAINT [FK_TblCheck_TblAccountDetails_AccountDetailsID] FOREIGN KEY ([AccountDetailsID]) REFERENCES [dbo].[TblAccountDetails] ([AccountDetailsID])
GO

ALTER TABLE [dbo].[TblCheck] ADD CONSTRAINT [FK_TblCheck_TblBank_BankId] FOREIGN KEY ([BankId]) REFERENCES [dbo].[TblBank] ([BankId])
GO

ALTER TABLE [dbo].[TblCheck] ADD CONSTRAINT [FK_TblCheck_TblChekRefrence_RefrenceID] FOREIGN KEY ([RefrenceID]) REFERENCES [dbo].[TblChekRefrence] ([RefrenceID])
GO

ALTER TABLE [dbo].[TblCheckStatus] ADD CONSTRAINT [FK_TblCheckStatus_TblCheck_CheckID] FOREIGN KEY ([CheckID]) REFERENCES [dbo].[TblCheck] ([CheckID])
GO

ALTER TABLE [dbo].[TblCustomer] ADD CONSTRAINT [FK_TblCustomer_tblIdentity_IdentityID] FOREIGN KEY ([IdentityID]) REFERENCES [dbo].[tblIdentity] ([IdentityID])
GO

ALTER TABLE [dbo].[TblCustomer] ADD CONSTRAINT [FK_TblCustomer_TblLevel_LevelID] FOREIGN KEY ([LevelID]) REFERENCES [dbo].[TblLevel] ([LevelID])
GO

ALTER TABLE [dbo].[TblCustomer] ADD CONSTRAINT [FK_TblCustomer_TblStore_StoreID] FOREIGN KEY ([StoreID]) REFERENCES [dbo].[TblStore] ([StoreID])
GO

ALTER TABLE [dbo].[TblCustomer] ADD CONSTRAINT [FK_TblCustomer_TblTurn_TurnID] FOREIGN KEY ([TurnID]) REFERENCES [dbo].[TblTurn] ([TurnID])
GO

ALTER TABLE [dbo].[TblCustomerRelation] ADD CONSTRAINT [FK_TblCustomerRelation_TblCustomer_CustomerID] FOREIGN KEY ([CustomerID]) REFERENCES [dbo].[TblCustomer] ([CustomerID])
GO

ALTER TABLE [dbo].[TblCustomerRelation] ADD CONSTRAINT [FK_TblCustomerRelation_TblCustomer_LinkToCustomerID] FOREIGN KEY ([LinkToCustomerID]) REFERENCES [dbo].[TblCustomer] ([CustomerID])
GO

ALTER TABLE [dbo].[TblEmploee] ADD CONSTRAINT [FK_TblEmploee_TblCustomer_CustomerID] FOREIGN KEY ([CustomerID]) REFERENCES [dbo].[TblCustomer] ([CustomerID])
GO

ALTER TABLE [dbo].[TblEmploee] ADD CONSTRAINT [FK_TblEmploee_TblMethodOfSalary_MethodOfSalaryID] FOREIGN KEY ([MethodOfSalaryID]) REFERENCES [dbo].[TblMethodOfSalary] ([MethodOfSalaryID])
GO

ALTER TABLE [dbo].[TblEmploee] ADD CONSTRAINT [FK_TblEmploee_TblEmploeeTypeOfWork_TypeOfWorkID] FOREIGN KEY ([TypeOfWorkID]) REFERENCES [dbo].[TblEmploeeTypeOfWork] ([TypeOfWorkID])
GO

ALTER TABLE [dbo].[TblExpression] ADD CONSTRAINT [FK_TblExpression_TblFactory_FactoryID] FOREIGN KEY ([FactoryID]) REFERENCES [dbo].[TblFactory] ([FactoryID])
GO

ALTER TABLE [dbo].[TblFactory] ADD CONSTRAINT [FK_TblFactory_TblEmailSetting_SendEmailFromEmailID] FOREIGN KEY ([SendEmailFromEmailID]) REFERENCES [dbo].[TblEmailSetting] ([EmailID])
GO

ALTER TABLE [dbo].[TblFestival] ADD CONSTRAINT [FK_TblFestival_TblStore_StoreID] FOREIGN KEY ([StoreID]) REFERENCES [dbo].[TblStore] ([StoreID])
GO

ALTER TABLE [dbo].[TblFestivalDetails] ADD CONSTRAINT [FK_TblFestivalDetails_TblFestival_FestivalID] FOREIGN KEY ([FestivalID]) REFERENCES [dbo].[TblFestival] ([FestivalID])
GO

ALTER TABLE [dbo].[TblFestivalDetails] ADD CONSTRAINT [FK_TblFestivalDetails_TblProduct_ProductID] FOREIGN KEY ([ProductID]) REFERENCES [dbo].[TblProduct] ([ProductID])
GO

ALTER TABLE [dbo].[TblInstaller] ADD CONSTRAINT [FK_TblInstaller_TblStore_StoreID] FOREIGN KEY ([StoreID]) REFERENCES [dbo].[TblStore] ([StoreID])
GO

ALTER TABLE [dbo].[TblInvoice] ADD CONSTRAINT [FK_TblInvoice_TblCustomer_CustomerID] FOREIGN KEY ([CustomerID]) REFERENCES [dbo].[TblCustomer] ([CustomerID])
GO

ALTER TABLE [dbo].[TblInvoice] ADD CONSTRAINT [FK_TblInvoice_TblInstaller_InstallerID] FOREIGN KEY ([InstallerID]) REFERENCES [dbo].[TblInstaller] ([InstallerID])
GO

ALTER TABLE [dbo].[TblInvoice] ADD CONSTRAINT [FK_TblInvoice_TblStore_StoreID] FOREIGN KEY ([StoreID]) REFERENCES [dbo].[TblStore] ([StoreID])
GO

ALTER TABLE [dbo].[TblInvoice] ADD CONSTRAINT [FK_TblInvoice_TblUser_UserID] FOREIGN KEY ([UserID]) REFERENCES [dbo].[TblUser] ([UserID])
GO

ALTER TABLE [dbo].[TblInvoiceDetails] ADD CONSTRAINT [FK_TblInvoiceDetails_TblFactory_FactoryID] FOREIGN KEY ([FactoryID]) REFERENCES [dbo].[TblFactory] ([FactoryID])
GO

ALTER TABLE [dbo].[TblInvoiceDetails] ADD CONSTRAINT [FK_TblInvoiceDetails_TblInvoice_InvoiceID] FOREIGN KEY ([InvoiceID]) REFERENCES [dbo].[TblInvoice] ([InvoiceID])
GO

ALTER TABLE [dbo].[TblInvoiceDetails] ADD CONSTRAINT [FK_TblInvoiceDetails_TblProduct_ProductID] FOREIGN KEY ([ProductID]) REFERENCES [dbo].[TblProduct] ([ProductID])
GO

ALTER TABLE [dbo].[TblInvoiceDetails] ADD CONSTRAINT [FK_TblInvoiceDetails_TblRepository_RepositoryID] FOREIGN KEY ([RepositoryID]) REFERENCES [dbo].[TblRepository] ([RepositoryID])
GO

ALTER TABLE [dbo].[TblInvoiceDetails] ADD CONSTRAINT [FK_TblInvoiceDetails_TblSalesMan_SalesManID] FOREIGN KEY ([SalesManID]) REFERENCES [dbo].[TblSalesMan] ([SalesManID])
GO

ALTER TABLE [dbo].[TblLocationDetails] ADD CONSTRAINT [FK_TblLocationDetails_TblLocation_LocationID] FOREIGN KEY ([LocationID]) REFERENCES [dbo].[TblLocation] ([LocationID])
GO

ALTER TABLE [dbo].[TblMainDocument] ADD CONSTRAINT [FK_TblMainDocument_TblStore_StoreID] FOREIGN KEY ([StoreID]) REFERENCES [dbo].[TblStore] ([StoreID])
GO

ALTER TABLE [dbo].[TblMoreSerial] ADD CONSTRAINT [FK_TblMoreSerial_TblProduct_ProductID] FOREIGN KEY ([ProductID]) REFERENCES [dbo].[TblProduct] ([ProductID])
GO

ALTER TABLE [dbo].[TblNote] ADD CONSTRAINT [FK_TblNote_TblStore_StoreID] FOREIGN KEY ([StoreID]) REFERENCES [dbo].[TblStore] ([StoreID])
GO

ALTER TABLE [dbo].[TblNote] ADD CONSTRAINT [FK_TblNote_TblUser_UserID] FOREIGN KEY ([UserID]) REFERENCES [dbo].[TblUser] ([UserID])
GO

ALTER TABLE [dbo].[TblProduct] ADD CONSTRAINT [FK_TblProduct_TblProductType_ProductTypeID] FOREIGN KEY ([ProductTypeID]) REFERENCES [dbo].[TblProductType] ([ProductTypeID])
GO

ALTER TABLE [dbo].[TblProduct] ADD CONSTRAINT [FK_TblProduct_TblUnit_UnitID1] FOREIGN KEY ([UnitID1]) REFERENCES [dbo].[TblUnit] ([UnitID])
GO

ALTER TABLE [dbo].[TblProduct] ADD CONSTRAINT [FK_TblProduct_TblUnit_UnitID2] FOREIGN KEY ([UnitID2]) REFERENCES [dbo].[TblUnit] ([UnitID])
GO

ALTER TABLE [dbo].[TblProduct] ADD CONSTRAINT [FK_TblProduct_TblUnit_UnitID3] FOREIGN KEY ([UnitID3]) REFERENCES [dbo].[TblUnit] ([UnitID])
GO

ALTER TABLE [dbo].[TblSalesManShare] ADD CONSTRAINT [FK_TblSalesManShare_TblProduct_ProductID] FOREIGN KEY ([ProductID]) REFERENCES [dbo].[TblProduct] ([ProductID])
GO

ALTER TABLE [dbo].[TblSalesManShare] ADD CONSTRAINT [FK_TblSalesManShare_TblSalesMan_SalesManID] FOREIGN KEY ([SalesManID]) REFERENCES [dbo].[TblSalesMan] ([SalesManID])
GO

ALTER TABLE [dbo].[TblSendInformationDetails] ADD CONSTRAINT [FK_TblSendInformationDetails_TblProduct_ProductID] FOREIGN KEY ([ProductID]) REFERENCES [dbo].[TblProduct] ([ProductID])
GO

ALTER TABLE [dbo].[TblSendInformationDetails] ADD CONSTRAINT [FK_TblSendInformationDetails_TblSendInformationMain_SendInformationID] FOREIGN KEY ([SendInformationID]) REFERENCES [dbo].[TblSendInformationMain] ([SendInformationID])
GO

ALTER TABLE [dbo].[TblSendInformationMain] ADD CONSTRAINT [FK_TblSendInformationMain_TblFactory_FactoryID] FOREIGN KEY ([FactoryID]) REFERENCES [dbo].[TblFactory] ([FactoryID])
GO

ALTER TABLE [dbo].[TblSerialDetails] ADD CONSTRAINT [FK_TblSerialDetails_TblProduct_ProductID] FOREIGN KEY ([ProductID]) REFERENCES [dbo].[TblProduct] ([ProductID])
GO

ALTER TABLE [dbo].[TblSerialDetails] ADD CONSTRAINT [FK_TblSerialDetails_TblRepository_RepositoryID] FOREIGN KEY ([RepositoryID]) REFERENCES [dbo].[TblRepository] ([RepositoryID])
GO

ALTER TABLE [dbo].[TblSerialDetails] ADD CONSTRAINT [FK_TblSerialDetails_TblSerialMain_SerialMainID] FOREIGN KEY ([SerialMainID]) REFERENCES [dbo].[TblSerialMain] ([SerialMainID])
GO

ALTER TABLE [dbo].[TblSerialMain] ADD CONSTRAINT [FK_TblSerialMain_TblCustomer_CustomerID] FOREIGN KEY ([CustomerID]) REFERENCES [dbo].[TblCustomer] ([CustomerID])
GO

ALTER TABLE [dbo].[TblSerialMain] ADD CONSTRAINT [FK_TblSerialMain_TblOperationType_OperationTypeID] FOREIGN KEY ([OperationTypeID]) REFERENCES [dbo].[TblOperationType] ([OperationTypeID])
GO

ALTER TABLE [dbo].[TblSerialMain] ADD CONSTRAINT [FK_TblSerialMain_TblStore_StoreID] FOREIGN KEY ([StoreID]) REFERENCES [dbo].[TblStore] ([StoreID])
GO

ALTER TABLE [dbo].[TblServices] ADD CONSTRAINT [FK_TblServices_TblCar_CarID] FOREIGN KEY ([CarID]) REFERENCES [dbo].[TblCar] ([CarID])
GO

ALTER TABLE [dbo].[TblServices] ADD CONSTRAINT [FK_TblServices_TblColor_ColorID] FOREIGN KEY ([ColorID]) REFERENCES [dbo].[TblColor] ([ColorID])
GO

ALTER TABLE [dbo].[TblServices] ADD CONSTRAINT [FK_TblServices_TblCustomer_CustomerID] FOREIGN KEY ([CustomerID]) REFERENCES [dbo].[TblCustomer] ([CustomerID])
GO

ALTER TABLE [dbo].[TblStore] ADD CONSTRAINT [FK_TblStore_TblCity_CityID] FOREIGN KEY ([CityID]) REFERENCES [dbo].[TblCity] ([CityID])
GO

ALTER TABLE [dbo].[TblUser] ADD CONSTRAINT [FK_TblUser_TblStore_StoreID] FOREIGN KEY ([StoreID]) REFERENCES [dbo].[TblStore] ([StoreID])
GO
