/*
 * Supplies look-up tables to the MI report classes. Each public method builds its SQL through a
 * new MIQuery, which holds that call's numbered parameters, and runs it through the private Fill
 * helper. Member and group conditions come from MIQuery.Selection and InList, so every ID becomes
 * a parameter and an empty ID list matches no row. A query that throws is rethrown as the
 * application's Exception, with the method name added to the message and the original kept as the
 * inner exception.
 */
using System;
using System.Data;
using System.Linq;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.VMGold.MI;

namespace Bralerio.AppServices.BusinessLogic.VMGold.MI
{
    //Look-ups shared by the MI report classes
    public class CommonLibBL
    {
        /// <summary>
        /// Set once by the constructor; every query of the class runs through it.
        /// </summary>
        private DataLib datalib = null;

        #region [Class Constructor]
        public CommonLibBL(DataLib datalibrary)
        {
            datalib = datalibrary;
        }
        #endregion

        //Members (MembID, GrouID) of the selected groups, narrowed to the selected holders when that view is not null
        public DataTable GetGroupMembersTable(DataView groupView, DataView holderView)
        {
            // Each call gets its own MIQuery because the parameter names @p0, @p1 and so on are
            // numbered within one instance. A null groupView adds no IDs, so the condition becomes
            // 1=0 and the table comes back empty.
            MIQuery query = new MIQuery(datalib);
            return Fill("GetGroupMembersTable", query, "GroupMembers", "SELECT m.MembID, m.GrouID FROM Memb m WHERE " + query.Selection(groupView, holderView));
        }

        //Product groups (ProdCate rows) of the product
        public DataTable GetProductCategory(int prodId)
        {
            MIQuery query = new MIQuery(datalib);
            return Fill("GetProductCategory", query, "ProdCate", "SELECT ProdID, ProdGrouId FROM ProdCate WHERE ProdID = " + query.Parameter(prodId));
        }

        #region "LIC (VMPro) policies"
        //Members whose LIC policies mature between the dates
        public DataTable GetLICMaturityBeneficiaryMembers(DateTime startDate, DateTime endDate, string vmproAgencies, string statuses, DataTable members)
        {
            MIQuery query = new MIQuery(datalib);
            // LICPolicies adds the member IDs as parameters first, so the two dates take the next
            // numbers. BETWEEN keeps policies maturing on either end date.
            return Fill("GetLICMaturityBeneficiaryMembers", query, "LICMaturityMembers", "SELECT DISTINCT l.MembId FROM LicPoli l WHERE " +
                LICPolicies(query, vmproAgencies, statuses, members) + " AND l.MatuDate BETWEEN " + query.Parameter(startDate) + " AND " + query.Parameter(endDate));
        }

        //Survival and maturity benefits of the members' LIC policies dated between the dates
        public DataTable GetLICSurvivalBenefits(DateTime startDate, DateTime endDate, string vmproAgencies, string statuses, DataTable members, DataTable lifeAssured)
        {
            MIQuery query = new MIQuery(datalib);
            // Inner joins return a row for each LicInflow entry in the range, so a policy with two
            // inflows appears twice. A policy whose member or group row is missing is left out.
            return Fill("GetLICSurvivalBenefits", query, "LICSurvivalBenefits", "SELECT l.PolicyNo, l.MembId, m.MembInde, l.Plan, g.GrouID AS GrouId, g.GrouCode, g.GrouName, " +
                "m.ShorName, m.Addr1, m.Addr2, m.Addr3, m.Addr4, m.City, m.PinCode, m.BusiEmai, m.DefaMobi AS BusiMobi, m.HeadDefaLandLine AS DefaTele, " +
                "l.ComDate, l.Term, l.PremTerm, f.InflowDate, f.Bonus, f.Amount, f.Remarks FROM LicPoli l JOIN LicInflow f ON f.PolicyNo = l.PolicyNo " +
                "JOIN Memb m ON m.MembID = l.MembId JOIN Grou g ON g.GrouID = m.GrouID WHERE " + LICPolicies(query, vmproAgencies, statuses, members) +
                " AND f.InflowDate BETWEEN " + query.Parameter(startDate) + " AND " + query.Parameter(endDate));
        }

        //The members' LIC policies (LicPoli l) of the statuses and, unless the list is empty, the agencies
        private string LICPolicies(MIQuery query, string vmproAgencies, string statuses, DataTable members)
        {
            // The members table must have a MembID column, and with no rows the condition is 1=0.
            // The statuses and agency lists are written into the SQL text as given, not as
            // parameters, so the caller supplies them already in SQL list form.
            string where = query.InList("l.MembId", members.Rows.Cast<DataRow>().Select(row => row["MembID"])) + " AND l.Status IN (" + statuses + ")";
            // An empty agency list drops the agency condition, while an empty member table matches
            // no policy.
            if (vmproAgencies != "")
                where = where + " AND l.AgenCode IN (" + vmproAgencies + ")";
            return where;
        }
        #endregion

        private DataTable Fill(string methodName, MIQuery query, string tableName, string sql)
        {
            try
            {
                return query.Fill(tableName, sql);
            }
            catch (System.Exception ex)
            {
                // The message names the failing public method, for example GetProductCategory, and
                // ex is kept as the inner exception.
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CommonLibBL." + methodName + "() " + ex.Message, ex);
            }
        }
    }
}
