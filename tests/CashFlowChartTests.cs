/*
 * Runs CashFlowChartBL on the test database for one family selection. Process appends each test's
 * name/value overrides after its base values, and ProcessParameters.Add replaces a name it already
 * holds, so an override wins. The tests check the data members returned and the CashFlowChartData
 * rows by Type and date order. They also check the LIC rows, marked PoliKey = 0, under agency,
 * insurer, status and date overrides, and an empty result when the selection holds no member.
 */
using System;
using System.Data;
using System.Linq;
using Bralerio.AppServices.BusinessLogic.VMGold.MI;
using Bralerio.Shared.Report;
using Xunit;
using static VMGold.MI.Tests.TestDatabase;

namespace VMGold.MI.Tests
{
    public class CashFlowChartTests
    {
        //Family SHAH, all its members, LIC data through VMPro agency A1, cash flows of 2026 to 2040
        static DataMembers Process(params object[] overrides)
        {
            // Overrides must come as whole name/value pairs, since Parameters reads them two at a
            // time; "RecordOnly", true replaces the base false.
            return new CashFlowChartBL(TestDataLib).ProcessData(Parameters(new object[] { "TempCustomerGroupTable", View("GrouID", "1"), "TempPolicyHolderTable", null,
                "TempAgencyTable", View("Application,AgenCode", "VMPro,A1"), "TempInsurerTable", View("LookUpID", "1"), "ShowLicData", true,
                "RecordOnly", false, "IncluLoyaAdd", false, "IncluTermBonus", false, "IncluInt", false, "IncluForcast", false, "GrowthSenario", false,
                "StartDate", new DateTime(2026, 1, 1), "EndDate", new DateTime(2040, 12, 31) }.Concat(overrides).ToArray()));
        }

        static DataTable CashFlows(params object[] overrides)
        {
            return Process(overrides)[0].DataSource.Tables["CashFlowChartData"];
        }

        [Fact]
        public void ProcessData_ReturnsTheSelectionsCashFlowsAndLicInflowsSortedByDate()
        {
            DataMembers dataMembers = Process();
            DataTable cashFlows = dataMembers[0].DataSource.Tables["CashFlowChartData"];

            Assert.Equal(new[] { "MainReport:MainReport", "CashInChart:SubReport", "MailingLabels:SubReport" }, Names(dataMembers));
            // Within 2026 to 2040 this family has a single CashFlow row.
            Assert.Equal(new[] { "ST-1002 2028-06-30 120000" }, cashFlows.Select("Type = 'CashFlow'")
                .Select(row => row["PoliNumb"] + " " + ((DateTime)row["CashflowDate"]).ToString("yyyy-MM-dd") + " " + row["CashFlowAmou"]));
            Assert.Equal(new[] { "2027-01-31", "2035-01-31" }, Column(cashFlows, "CashflowDate", "PoliKey = 0 AND PoliNumb = 'L100'"));
            Assert.Equal(2, cashFlows.Select("PoliKey = 0").Length);
            // The rows must come in date order: the array is compared with a sorted copy, and
            // OrderBy is stable, so equal dates still pass.
            DateTime[] dates = cashFlows.Rows.Cast<DataRow>().Select(row => (DateTime)row["CashflowDate"]).ToArray();
            Assert.Equal(dates.OrderBy(date => date), dates);
        }

        [Fact]
        public void Annuities_OfNefpPoliciesFromAnnuityStartOrMaturityByModeFromToday()
        {
            DataTable cashFlows = CashFlows();
            DateTime[] quarterly = cashFlows.Select("Type = 'Annuity' AND PoliNumb = 'HP-1001'").Select(row => (DateTime)row["CashflowDate"]).ToArray();

            Assert.Equal(new[] { "HP-1001", "HP-1004" }, Column(cashFlows, "PoliNumb", "Type = 'Annuity'").Distinct().OrderBy(number => number));
            // HP-1001's quarterly annuity starts at the first date on or after today, less than
            // one quarter away, so the row count depends on the day the test runs. Its last date,
            // 2045-04-15, lies past the 2040-12-31 EndDate.
            Assert.True(quarterly[0] >= DateTime.Today && quarterly[0].AddMonths(-3) < DateTime.Today);
            // The indexed Assert.All compares each date with the one before it: every step is
            // exactly three months.
            Assert.All(quarterly.Skip(1), (date, i) => Assert.Equal(quarterly[i].AddMonths(3), date));
            Assert.Equal(new DateTime(2045, 4, 15), quarterly.Last());
            Assert.Equal(new[] { "2030-01-01", "2031-01-01", "2032-01-01", "2033-01-01" }, Column(cashFlows, "CashflowDate", "Type = 'Annuity' AND PoliNumb = 'HP-1004'"));
            //HP-1006's mode 'A' is none of the handled letters: yearly, as for HP-1004's missing mode
            Assert.Equal(new[] { "2030-01-10", "2031-01-10", "2032-01-10" }, Column(CashFlows("TempCustomerGroupTable", View("GrouID", "2")), "CashflowDate", "Type = 'Annuity'"));
        }

        /// <summary>
        /// Each case pairs overrides with the expected LIC rows as "number date". With no agency
        /// view, L103 appears. With RecordOnly true, L101 appears instead. An empty StartDate with
        /// a 2000 EndDate leaves the same three rows as having no agency view. An agency view
        /// without the VMPro row, insurer 2, or ShowLicData false give no LIC rows.
        /// </summary>
        public static TheoryData<object[], string[]> LicCases = new TheoryData<object[], string[]>
        {
            { new object[] { "RecordOnly", true }, new[] { "L100 2027-01-31", "L101 2031-08-15", "L100 2035-01-31" } },
            { new object[] { "TempAgencyTable", null }, new[] { "L100 2027-01-31", "L103 2030-03-01", "L100 2035-01-31" } },
            { new object[] { "TempAgencyTable", null, "StartDate", "", "EndDate", new DateTime(2000, 1, 1) }, new[] { "L100 2027-01-31", "L103 2030-03-01", "L100 2035-01-31" } },
            { new object[] { "TempAgencyTable", View("Application,AgenCode", "VMPro,A1", "VMGold,G7") }, new[] { "L100 2027-01-31", "L100 2035-01-31" } },
            { new object[] { "TempAgencyTable", View("Application,AgenCode", "VMGold,G7") }, new string[0] },
            { new object[] { "TempInsurerTable", View("LookUpID", "2") }, new string[0] },
            { new object[] { "TempAgencyTable", null, "ShowLicData", false }, new string[0] },
        };

        [Theory]
        [MemberData(nameof(LicCases))]
        public void LicInflows_OnlyWithVmproAgencyAndLicInsurer_ByStatusAgencyAndDates(object[] overrides, string[] expected)
        {
            DataTable cashFlows = CashFlows(overrides);

            Assert.Equal(expected, cashFlows.Select("PoliKey = 0").Select(row => row["PoliNumb"] + " " + ((DateTime)row["CashflowDate"]).ToString("yyyy-MM-dd")));
        }

        [Fact]
        public void NoRows_NoDataMembers()
        {
            // Holder 21 is not in group 1 (group 1 holds 11 and 12), so nothing is selected. The
            // result then has no members at all, not members with empty tables.
            Assert.Empty(Process("TempPolicyHolderTable", View("MembID", "21")));
        }
    }
}
