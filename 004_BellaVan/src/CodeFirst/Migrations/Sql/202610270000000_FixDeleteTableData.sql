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
        -- اسنادی که به اشخاص برمی‌خورند (مانده اول دوره، دریافت و پرداخت و ...) پیش از خود اشخاص پاک می‌شوند
        DECLARE @Documents TABLE (AccountID BIGINT);
        INSERT INTO @Documents SELECT d.AccountID FROM dbo.TblAccountDetails d JOIN dbo.TblCustomer c ON c.CustomerID IN (d.DebitID, d.CreditorID)
            WHERE c.CustomerID > 0 AND c.IdentityID <> 7;
        DELETE FROM dbo.TblAccountDetails WHERE AccountID IN (SELECT AccountID FROM @Documents);
        DELETE FROM dbo.TblAccount WHERE AccountID IN (SELECT AccountID FROM @Documents)
            OR CustomerID IN (SELECT CustomerID FROM dbo.TblCustomer WHERE CustomerID > 0 AND IdentityID <> 7);
        DELETE FROM dbo.TblCustomer WHERE CustomerID > 0 AND IdentityID <> 7;
    END
    COMMIT;
    SELECT N'اطلاعات انتخاب شده پاک شد.' AS Message;
END
GO
