/*
 * Opens a book, loads its account chart and checks that each account the program reaches by a
 * fixed number sits under the right top-level group, with that group's nature and default balance.
 * Two tables hold the expectations: one keyed by each EnumarationAccount.Main_cod member's name,
 * and one keyed by "class.field" naming a constant AccID in BellaVan.Classes. Every mismatch goes
 * into one list, which is asserted empty at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BellaVan.Classes;
using Xunit;

namespace BellaVan.Tests.Engine
{
    public class SystemAccountTests
    {
        // The main group (AccID 1 to 9) each fixed account's meaning puts it in.
        private static readonly Dictionary<string, long> MainCodGroup = new Dictionary<string, long>
        {
            { "AnbarGardani", 1 }, { "JabeJaeeSerialYaKalaDarAnbar", 1 }, { "AsnadeDaryafti", 1 },
            { "Be_HesabGozashtane_ChekeMoshtari_DarJaryaneVosol", 1 }, { "Pardakhte_ChekeKhodeman", 3 },
            { "Daryafte_ChekeAmani", 9 }, { "Pardakhte_ChekeAmani", 9 }, { "Forosh", 6 }, { "Kharid", 8 },
            { "BargashtAz_Forosh", 6 }, { "BargashtAz_Kharid", 8 }, { "Foroshe_Amani", 9 }, { "Kharide_Amani", 9 },
            { "Sandogh", 1 }, { "Bank", 1 }, { "Taraze_Eftetahie", 5 }, { "Taraze_Ekhtetamie", 9 }, { "Hazine", 7 },
            { "Daramad_HaselAzEraeKhadamat", 6 }, { "Daraee_Sabet", 2 }, { "Daraee_Jari", 1 },
            { "Takhfifat_BargashtAz_Forosh", 6 }, { "Takhfifat_BargashtAz_Kharid", 8 }, { "Takhfifate_Daryafti", 6 },
            { "Takhfifate_Pardakhti", 7 }, { "Avarez_ArZesh_Afzodeh_Daryafti", 1 }, { "Avarez_ArZesh_Afzodeh_Pardakhti", 3 },
            { "Hazine_Amaliyati", 7 },
        };

        // The parent accounts (AccID) the payroll, fixed-asset and instalment postings create their accounts under.
        private static readonly Dictionary<string, long> ParentGroup = new Dictionary<string, long>
        {
            { "clsPayroll.SalaryExpenseAccID", 7 }, { "clsPayroll.OtherPayablesAccID", 3 }, { "clsPayroll.ReservesAccID", 3 },
            { "clsPayroll.EndOfServiceAccID", 4 }, { "clsFixedAsset.AssetGroup", 2 }, { "clsFixedAsset.AccumGroup", 2 },
            { "clsFixedAsset.ExpenseGroup", 7 }, { "clsFixedAsset.GainGroup", 6 }, { "clsFixedAsset.LossGroup", 7 },
            { "clsInstallment.OtherOperatingIncomeAccID", 6 }, { "clsInstallment.DeferredIncomeAccID", 4 },
        };

        /// <summary>
        /// Climbs the Parent links to the top of the tree and returns that node's AccID, which is
        /// the main group the account falls under. A top-level node returns its own AccID.
        /// </summary>
        private static long Root(AccountNode node)
        {
            while (node.Parent != null) node = node.Parent;
            return node.AccID;
        }

        /// <summary>
        /// A new book's chart holds every account the program posts to by a fixed CustomerID
        /// (EnumarationAccount.Main_cod) and every parent it builds accounts under by a fixed AccID,
        /// each under the main group its meaning needs and with that group's balance and nature.
        /// </summary>
        [Fact]
        public void NewBookHoldsEveryFixedAccountUnderItsGroup()
        {
            EngineBook.Open();
            AccountChart chart = clsAccountChart.Load();
            var wrong = new List<string>();
            Action<string, AccountNode, long> check = (name, node, group) =>
            {
                // A parentless node that is not one of the chart's groups is cut off from the
                // tree, so it counts as missing just like a null. A node that is found must have
                // its root, nature and balance type all match the expected group.
                if (node == null || node.Parent == null && !chart.Groups.Contains(node))
                    wrong.Add(name + ": missing");
                else if (Root(node) != group || node.Nature != clsAccountChart.NatureOfGroup(group)
                         || node.TypeOfBalance != clsAccountChart.DefaultBalanceOfGroup(group))
                    wrong.Add(name + ": under group " + Root(node));
            };
            // Each Main_cod account is found by a CustomerID equal to the member's number.
            // FirstOrDefault yields null when none matches, and check reports that as missing.
            foreach (EnumarationAccount.Main_cod code in Enum.GetValues(typeof(EnumarationAccount.Main_cod)))
                check(code.ToString(), chart.ByAccID.Values.FirstOrDefault(n => n.CustomerID == (long)code), MainCodGroup[code.ToString()]);
            foreach (var parent in ParentGroup)
            {
                string[] part = parent.Key.Split('.');
                // Finds the class by name in the assembly holding clsAccountChart and reads a
                // non-public static field. GetRawConstantValue needs a const field, and the
                // unboxing cast needs that field to be a long.
                var field = typeof(clsAccountChart).Assembly.GetType("BellaVan.Classes." + part[0])
                    .GetField(part[1], BindingFlags.NonPublic | BindingFlags.Static);
                AccountNode node;
                // TryGetValue leaves node null when no account has that AccID.
                chart.ByAccID.TryGetValue((long)field.GetRawConstantValue(), out node);
                check(parent.Key, node, parent.Value);
            }
            // A single assertion over the collected list, so every wrong account shows in one
            // failure message.
            Assert.Empty(wrong);
        }
    }
}
