/*
 * Runs four more MI report classes on the test database and checks the data members and the rows
 * each returns. It also checks that an unknown product id gives no members at all. A failing
 * connection must surface from three report classes as the application's Exception, wrapping the
 * MySqlException.
 */
using System;
using System.Data;
using System.Linq;
using Bralerio.AppServices.BusinessLogic.VMGold.MI;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.Report;
using MySqlConnector;
using Xunit;
using static VMGold.MI.Tests.TestDatabase;

namespace VMGold.MI.Tests
{
    public class ReportTests
    {
        [Fact]
        public void PolicyCurrentStatus_ListsEachPolicyOfTheSelectedHolders()
        {
            // Groups 1 and 2, narrowed to holder 12, leave only that holder's two policies.
            // Select("", "PoliNumb") sorts them by number.
            DataMembers dataMembers = new PolicyCurrentStatusBL(TestDataLib).ProcessData(Parameters("TempCustomerGroupTable", View("GrouID", "1", "2"), "TempPolicyHolderTable", View("MembID", "12")));

            Assert.Equal(new[] { "MainReport:DataMember", "CashInChart:Chart", "MailingLabels:Chart" }, Names(dataMembers));
            Assert.Equal(new[] { "HP-1004 In Force", "ST-1002 In Force" }, dataMembers[0].DataSource.Tables["CashFlowChartData"].Select("", "PoliNumb")
                .Select(row => row["PoliNumb"] + " " + row["PoliStat"]));
        }

        [Fact]
        public void InsuranceSummary_TotalsEachMembersPoliciesByInsurer()
        {
            DataMembers dataMembers = new InsuranceSummaryBL(TestDataLib).ProcessData(Parameters("TempCustomerGroupTable", View("GrouID", "1"), "TempPolicyHolderTable", null));

            Assert.Equal(new[] { "MainReport:DataMember" }, Names(dataMembers));
            // One row for each member and insurer: Ramesh's two HDFC Life policies give a count of
            // 2, a sum assured of 750000 and a premium of 45000.
            Assert.Equal(new[] { "Ramesh HDFC Life 2 750000 45000", "Meena HDFC Life 1 200000 10000", "Meena SBI Life 1 1000000 12000" },
                dataMembers[0].DataSource.Tables["InsuranceSummary"].Rows.Cast<DataRow>()
                .Select(row => row["ShorName"] + " " + row["InsuShorName"] + " " + row["PoliCount"] + " " + row["SumAssu"] + " " + row["InstPrem"]));
        }

        [Theory]
        [InlineData((byte)1, "MortalityCharges:SubReportObject,ProdAdditionalDetails:SubReportObject")]
        [InlineData((byte)2, "")]
        public void ProductFactSheet_SnapshotAddsMortalityAndAdditionalDetails(byte reportType, string snapshotOnly)
        {
            // ReportType is passed as a byte, which is also what the host's ParseValue makes of
            // "1". Type 1 adds two sub-reports after the nine common ones. Type 2 adds none, so
            // TrimEnd drops the trailing comma of the expected list.
            DataMembers dataMembers = new ProductFactSheetBL(TestDataLib).ProcessData(Parameters("ProdID", 101, "ReportType", reportType));
            DataSet dataSet = dataMembers[0].DataSource;

            Assert.Equal(("MainReport:MainReportObject,Rider:SubReportObject,Fund:SubReportObject,PremiumModes:SubReportObject,CashFlowRules:SubReportObject," +
                "ProductDescription:SubReportObject,ProductGroup:SubReportObject,PremiumAllocationCharges:SubReportObject,PolicyAdminCharges:SubReportObject," +
                snapshotOnly).TrimEnd(','), string.Join(",", Names(dataMembers)));
            Assert.Equal("HDFC Pension Plus", dataSet.Tables["Product"].Rows[0]["ProdShorName"]);
            Assert.Equal(new[] { "Accidental death" }, Column(dataSet.Tables["Rider"], "Descr"));
            // The MortalityCharges table is asserted for both types, so the data set holds it even
            // when type 2 does not list it as a member.
            Assert.Equal(new[] { "Age 40" }, Column(dataSet.Tables["MortalityCharges"], "Descr"));
        }

        [Fact]
        public void ProductFactSheetNew_ReturnsTheProductAndItsSections()
        {
            DataMembers dataMembers = new ProductFactSheetNewBL(TestDataLib).ProcessData(Parameters("ProdID", 101, "ReportType", (byte)2));

            // Only the names are compared here; the object types of this report's members are not
            // checked.
            Assert.Equal(new[] { "MainReport", "ProductHealthFeatures", "Riders", "ProductFeatures", "FundManagementCharges", "PremiumAllocationCharges",
                "PolicyAdminCharges", "OtherChargesData", "ProductBenefits", "ProductTerms", "ProductBoundaryConditions" }, dataMembers.Select(member => member.ReportName));
            Assert.Equal(new[] { "Vesting benefit" }, Column(dataMembers[0].DataSource.Tables["ProductBenefits"], "Descr"));
            Assert.Equal(new[] { "10 to 35 years" }, Column(dataMembers[0].DataSource.Tables["ProductTerms"], "Value"));
        }

        [Fact]
        public void FactSheets_UnknownProduct_NoDataMembers()
        {
            // Product 999 does not exist in the test data.
            Assert.Empty(new ProductFactSheetBL(TestDataLib).ProcessData(Parameters("ProdID", 999, "ReportType", (byte)1)));
            Assert.Empty(new ProductFactSheetNewBL(TestDataLib).ProcessData(Parameters("ProdID", 999, "ReportType", (byte)1)));
        }

        [Theory]
        [InlineData(typeof(CashFlowChartBL))]
        [InlineData(typeof(PolicyCurrentStatusBL))]
        [InlineData(typeof(InsuranceSummaryBL))]
        public void FailingDatabaseCall_SurfacesAsTheApplicationsException(Type reportClass)
        {
            // The connection is never opened and points at a socket path other than the test
            // server's, so the report's first database call fails.
            dynamic report = Activator.CreateInstance(reportClass, new DataLib(new MySqlConnection("Server=/run/mysqld/none.sock;Protocol=Unix;User ID=root")));

            // Assert.Throws needs the exact type, not a subclass. The cast to object makes the
            // dynamic call a Func<object>, and the empty dates are passed to satisfy
            // CashFlowChartBL.
            Exception exception = Assert.Throws<Bralerio.AppServices.Exception.Exception>(() => (object)report.ProcessData(Parameters(
                "TempCustomerGroupTable", View("GrouID", "1"), "TempPolicyHolderTable", null, "StartDate", "", "EndDate", "")));
            Assert.IsType<MySqlException>(exception.InnerException);
        }
    }
}
