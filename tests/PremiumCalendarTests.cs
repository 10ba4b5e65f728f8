/*
 * Runs PremiumCalendarBL for groups 1 and 2 in financial year 2026, with and without LIC data.
 * Calendar checks the four data members on every call and returns the first member's data set. The
 * tests check the due dates listed in REPremCalenData and the amounts in the month columns of
 * PremiumCalenderData.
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
    public class PremiumCalendarTests
    {
        static DataSet Calendar(bool showLicData)
        {
            // FinancialYear is passed as an int; the due dates asserted run from 2026-05-10 to
            // 2027-03-15.
            DataMembers dataMembers = new PremiumCalendarBL(TestDataLib).ProcessData(Parameters("TempCustomerGroupTable", View("GrouID", "1", "2"),
                "TempPolicyHolderTable", null, "FinancialYear", 2026, "ShowLicData", showLicData));
            Assert.Equal(new[] { "MainReport:MainReportObject", "FamilyPremChart:SubReportObject", "MailingLabels:SubReportObject",
                "PremiumCalenderMonthwise.rpt:SubReportObject" }, Names(dataMembers));
            return dataMembers[0].DataSource;
        }

        [Fact]
        public void ProcessData_ListsTheFinancialYearsDueDatesByMonth()
        {
            DataSet calendar = Calendar(false);

            Assert.Equal(new[] { "ST-1002 2026-06-30", "HC-1003 2026-09-10", "HC-1003 2027-03-10" },
                calendar.Tables["REPremCalenData"].Select().Select(row => row["PoliNumb"] + " " + ((DateTime)row["DueDate"]).ToString("yyyy-MM-dd")));
            // Each due row carries its amount only in the column of its month and 0 elsewhere:
            // ST-1002's 12000 sits in June, HC-1003's 15000 in September and March.
            Assert.Equal(new[] { "12000", "0", "0" }, Column(calendar.Tables["PremiumCalenderData"], "PremJune"));
            Assert.Equal(new[] { "0", "15000", "0" }, Column(calendar.Tables["PremiumCalenderData"], "PremSeptember"));
            Assert.Equal(new[] { "0", "0", "15000" }, Column(calendar.Tables["PremiumCalenderData"], "PremMarch"));
        }

        [Fact]
        public void LicDueDates_FromPremiumMonthsWithinTheYear_ClampedToMonthEnd_NoneBeforeCommencement()
        {
            DataSet calendar = Calendar(true);
            // Rows are not in date order: L100's February 2027 due comes before its August 2026
            // one.
            DataTable dues = calendar.Tables["REPremCalenData"];

            //L100 is due in February and August from the 31st, the next year's February clamped to its end
            Assert.Equal(new[] { "2027-02-28", "2026-08-31" }, Column(dues, "DueDate", "PoliNumb = 'L100'"));
            //L101, monthly, starts on 15 August 2026: nothing before it, January to March in 2027
            Assert.Equal(new[] { "2027-01-15", "2027-02-15", "2027-03-15", "2026-08-15", "2026-09-15", "2026-10-15", "2026-11-15", "2026-12-15" },
                Column(dues, "DueDate", "PoliNumb = 'L101'"));
            // The 3 non-LIC dues, plus 2 of L100, 8 of L101 and this one of L102, make the 14 rows
            // asserted below, none of them L103's.
            Assert.Equal(new[] { "2026-05-10" }, Column(dues, "DueDate", "PoliNumb = 'L102'"));
            //L103's premium term ended in 2020
            Assert.Equal(14, dues.Rows.Count);
            //the month columns hold the LIC dues too
            Assert.Equal(new[] { "0", "8000" }, Column(calendar.Tables["PremiumCalenderData"], "PremAugust", "PoliNumb = 'L100'"));
        }
    }
}
