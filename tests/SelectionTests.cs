/*
 * Checks CommonLibBL's member selection and LIC maturity beneficiary lookup on the test database,
 * and DateLibrary.CalculateAge for completed years and nearest birthday.
 */
using System;
using System.Data;
using System.Linq;
using Bralerio.AppServices.BusinessLogic.VMGold.MI;
using Bralerio.Shared;
using Xunit;
using static VMGold.MI.Tests.TestDatabase;

namespace VMGold.MI.Tests
{
    public class SelectionTests
    {
        [Theory]
        [InlineData("1", null, "11,12")]
        [InlineData("1,2", "12,21", "12,21")]
        [InlineData("", null, "")]
        [InlineData("1", "", "")]
        public void GroupMembers_OfTheGroupsNarrowedToTheHolders(string groups, string holders, string expected)
        {
            // A null holder view does not narrow the groups, but "" gives an empty view that
            // matches nothing. "1" with no holder view gives 11 and 12, and groups 1 and 2
            // narrowed to 12 and 21 give both.
            DataTable members = new CommonLibBL(TestDataLib).GetGroupMembersTable(View("GrouID", Split(groups)), holders == null ? null : View("MembID", Split(holders)));

            Assert.Equal(expected, string.Join(",", Column(members, "MembID").OrderBy(id => id)));
        }

        [Theory]
        [InlineData("", "'I'", "2045-12-31", "11,21")]
        [InlineData("'A1'", "'I'", "2045-12-31", "11")]
        [InlineData("'A1'", "'I','R'", "2045-12-31", "11,12")]
        [InlineData("", "'I'", "2031-12-31", "11")]
        public void LicMaturityMembers_ByAgencyStatusAndDates(string agencies, string statuses, string endDate, string expected)
        {
            DataTable members = new CommonLibBL(TestDataLib).GetGroupMembersTable(View("GrouID", "1", "2"), null);

            // Agencies and statuses are quoted lists. An empty agency list matches any agency,
            // which adds member 21; 'R' adds member 12. An end date of 2031-12-31 leaves out
            // member 21's maturity.
            DataTable maturing = new CommonLibBL(TestDataLib).GetLICMaturityBeneficiaryMembers(new DateTime(2026, 1, 1), DateTime.Parse(endDate), agencies, statuses, members);

            Assert.Equal(expected, string.Join(",", Column(maturing, "MembId").OrderBy(id => id)));
        }

        [Theory]
        [InlineData(false, "2026-05-19", 65)]
        [InlineData(false, "2026-05-20", 66)]
        [InlineData(true, "2026-11-19", 66)]
        [InlineData(true, "2026-11-20", 67)]
        public void CalculateAge_CompletedYearsOrNearestBirthday(bool nearestBirthday, string onDate, int age)
        {
            // Born 1960-05-20, on 2026-05-19 the age is 66 - 1 = 65. With nearest birthday, 66
            // holds until birthDate + 66 years + 6 months, which is 2026-11-20, and from then it
            // is 67.
            Assert.Equal(age, DateLibrary.CalculateAge(nearestBirthday, new DateTime(1960, 5, 20), DateTime.Parse(onDate)));
        }

        static string[] Split(string values)
        {
            // "" splits to no values, so View builds a view with no rows.
            return values.Split(',', StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
