/*
 * Checks that the reports panel can show a customer's ledger again after the previous ledger form
 * was closed. The test opens the engine book, inserts one customer through the shared data context
 * and posts one voucher for that customer. It then twice invokes the panel's private show method
 * through reflection, each time reading the form the panel keeps in its private field and closing
 * it.
 */
namespace BellaVan.Tests.Program
{
    using System;
    using System.Reflection;
    using BellaVan.Frm_Panel;
    using BellaVan.Tests.Engine;
    using Xunit;

    /// <summary>The person ledger (kardex) that the reports panel shows.</summary>
    public class CustomerStatementTests
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        [Fact]
        public void PanelShowsASecondLedgerAfterTheFirstWasClosed()
        {
            EngineBook.Open(true);
            var person = new TblCustomer
            {
                CustomerName = "علی", CustomerCod = 101, AccID = 601, AccParentID = 0, AccMainCod = 1, Active = true, Recycle = false,
                CustomerTypeCode = 1, IdentityID = 1, StoreID = 1, LevelID = 1, TurnID = 1
            };
            var db = Core.Db.ResetShared();
            db.TblCustomers.InsertOnSubmit(person);
            // SubmitChanges fills in the generated CustomerID that the voucher below is posted
            // against.
            db.SubmitChanges();
            var day = new DateTime(2026, 8, 15);
            EngineBook.Voucher(day, person.CustomerID, 77, 250000);

            using (var panel = new frm_Panel_Account_Report())
            {
                MethodInfo show = typeof(frm_Panel_Account_Report).GetMethod("ShowCustomerStatement", Any);
                FieldInfo ledger = typeof(frm_Panel_Account_Report).GetField("fcr", Any);
                // Two passes: the second call must give a visible form with the customer's name
                // even though the first pass's form was closed.
                for (int i = 0; i < 2; i++)
                {
                    show.Invoke(panel, new object[] { person, day.AddDays(-1), day, null });
                    var form = (Definition.frmCustomerReport)ledger.GetValue(panel);
                    Assert.True(form.Visible);
                    Assert.Contains("علی", form.lblTitle.Text);
                    form.Close();
                }
            }
        }
    }
}
