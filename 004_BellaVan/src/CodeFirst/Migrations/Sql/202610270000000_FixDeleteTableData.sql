-- روال حذف اطلاعات؛ frmSettings پیش از هر حذف آن را با این اسکریپت از نو می‌سازد.
IF OBJECT_ID(N'dbo.sp_DeleteTableData', N'P') IS NOT NULL
    DROP PROCEDURE [dbo].[sp_DeleteTableData];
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
