/*
 * Each report's data-access class derives from MIReportDAL. It creates one MIQuery for each
 * ProcessReportData call and returns a DataSet whose tables come in a fixed name and order. The
 * shared SQL fragments join each policy to its product, insurer, member and group. Member
 * selection comes from MIQuery.Selection, reading the TempCustomerGroupTable and
 * TempPolicyHolderTable parameters, which must be present or Item throws. One MIQuery serves every
 * Fill of a call, so each command carries every parameter added so far, and a where string built
 * once can be reused with the same parameter names.
 */
using System;
using System.Data;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.Report;

namespace Bralerio.AppServices.DataAccess.VMGold.MI
{
    //Base of the MI report DALs
    public abstract class MIReportDAL : IProcessReportData
    {
        #region [SQL]
        //A member with the group that holds it
        protected const string MemberColumns = "g.GrouID, g.GrouCode, g.GrouName, g.GrouName AS HeadFullName, m.MembID, m.MembInde, m.ShorName, m.BirtDate, " +
            "m.Addr1, m.Addr2, m.Addr3, m.Addr4, m.City, m.PinCode, m.PersEmai, m.BusiEmai, m.DefaMobi, m.HeadDefaLandLine";
        /// <summary>
        /// Uses the aliases p, pr and m, g, so it only works in a FROM clause built from Policies.
        /// </summary>
        protected const string PolicyColumns = "p.PoliKey, p.ProdID, p.PoliNumb, pr.ProdShorName, p.CommDate, p.Term, p.PremTerm, " + MemberColumns;
        /// <summary>
        /// Inner joins leave out any policy whose product, insurer, member or group row is missing.
        /// </summary>
        protected const string Policies = "Poli p JOIN Prod pr ON pr.ProdID = p.ProdID JOIN Insu i ON i.InsuID = pr.InsuID " +
            "JOIN Memb m ON m.MembID = p.MembID JOIN Grou g ON g.GrouID = m.GrouID";
        #endregion

        protected DataLib datalib = null;

        protected MIReportDAL(DataLib datalibrary)
        {
            datalib = datalibrary;
        }

        public abstract DataSet ProcessReportData(ProcessParameters parameters);

        /// <summary>
        /// Tables keep the order of the arguments, so the first argument is table 0.
        /// </summary>
        protected static DataSet ToDataSet(params DataTable[] tables)
        {
            DataSet dataSet = new DataSet();
            dataSet.Tables.AddRange(tables);
            return dataSet;
        }
    }

    //Cash flows of the selection's policies (CashFlowChartData, table 0) and the policies themselves (OutputData)
    public class CashFlowChartDAL : MIReportDAL
    {
        public CashFlowChartDAL(DataLib datalibrary) : base(datalibrary) { }

        public override DataSet ProcessReportData(ProcessParameters parameters)
        {
            MIQuery query = new MIQuery(datalib);
            string where = query.Selection(parameters);
            string dateRange = "";
            // Both StartDate and EndDate must be present as parameters, since Item throws
            // otherwise. The date range applies only when both are non-empty, and a null value
            // converts to "", so leaving either empty returns cash flows of every date.
            if (Convert.ToString(parameters.Item("StartDate").Value) != "" && Convert.ToString(parameters.Item("EndDate").Value) != "")
                dateRange = " AND c.CashflowDate BETWEEN " + query.Parameter(Convert.ToDateTime(parameters.Item("StartDate").Value)) +
                    " AND " + query.Parameter(Convert.ToDateTime(parameters.Item("EndDate").Value));

            // CashFlowAmou counts a missing amount as 0; for example, a GauAmount of 1000 with a
            // null NonGauAmount gives 1000. Age is the completed years between birth and the
            // cash-flow date. OutputData reuses where, so its command also carries the unused date
            // parameters.
            return ToDataSet(
                query.Fill("CashFlowChartData", "SELECT " + PolicyColumns + ", TIMESTAMPDIFF(YEAR, m.BirtDate, c.CashflowDate) AS Age, c.CashflowDate, " +
                    "IFNULL(c.GauAmount, 0) + IFNULL(c.NonGauAmount, 0) AS CashFlowAmou, c.NonGauAmount, c.GauAmount, c.CashFlowType, c.CashFlowDesc, 'CashFlow' AS Type " +
                    "FROM " + Policies + " JOIN PoliCashFlow c ON c.PoliKey = p.PoliKey WHERE " + where + dateRange),
                query.Fill("OutputData", "SELECT " + PolicyColumns + ", p.MatuDate, p.AnnuStarDate, p.MiniAnnuEndDate, p.AnnuAmou, p.AnnuMode, p.AnnDesc " +
                    "FROM " + Policies + " WHERE " + where));
        }
    }

    //Current status of each policy of the selection (CashFlowChartData)
    public class PolicyCurrentStatusDAL : MIReportDAL
    {
        public PolicyCurrentStatusDAL(DataLib datalibrary) : base(datalibrary) { }

        public override DataSet ProcessReportData(ProcessParameters parameters)
        {
            MIQuery query = new MIQuery(datalib);
            return ToDataSet(query.Fill("CashFlowChartData", "SELECT " + PolicyColumns + ", p.PoliStat, p.SumAssu, p.InstPrem, p.MatuDate, i.InsuID, i.InsuShorName " +
                "FROM " + Policies + " WHERE " + query.Selection(parameters)));
        }
    }

    //Policy count, sum assured and premium of each member of the selection by insurer (InsuranceSummary)
    public class InsuranceSummaryDAL : MIReportDAL
    {
        public InsuranceSummaryDAL(DataLib datalibrary) : base(datalibrary) { }

        public override DataSet ProcessReportData(ProcessParameters parameters)
        {
            MIQuery query = new MIQuery(datalib);
            // Grouping by member and insurer gives one row per pair. COUNT(*) counts the joined
            // policy rows, and ORDER BY sorts by group code, member index, then insurer name.
            return ToDataSet(query.Fill("InsuranceSummary", "SELECT " + MemberColumns + ", i.InsuID, i.InsuShorName, COUNT(*) AS PoliCount, " +
                "SUM(p.SumAssu) AS SumAssu, SUM(p.InstPrem) AS InstPrem FROM " + Policies + " WHERE " + query.Selection(parameters) +
                " GROUP BY m.MembID, i.InsuID ORDER BY g.GrouCode, m.MembInde, i.InsuShorName"));
        }
    }

    //The product (Product) and each of its fact sheet sections (ProdFactShee rows, a table a section)
    public class ProductFactSheetDAL : MIReportDAL
    {
        private string[] sections = null;

        public ProductFactSheetDAL(DataLib datalibrary, params string[] sectionNames) : base(datalibrary)
        {
            sections = sectionNames;
        }

        public override DataSet ProcessReportData(ProcessParameters parameters)
        {
            MIQuery query = new MIQuery(datalib);
            // The single ProdID parameter is reused by the product query and by every section
            // query.
            string prodId = query.Parameter(parameters.Item("ProdID").Value);
            DataTable product = query.Fill("Product", "SELECT pr.ProdID, pr.ProdShorName, i.InsuID, i.InsuShorName " +
                "FROM Prod pr JOIN Insu i ON i.InsuID = pr.InsuID WHERE pr.ProdID = " + prodId);
            // An unknown product returns a DataSet with no tables at all, not one with empty
            // tables.
            if (product.Rows.Count == 0)
                return new DataSet();

            DataSet dataSet = ToDataSet(product);
            foreach (string section in sections)
                dataSet.Tables.Add(query.Fill(section, "SELECT Descr, Value FROM ProdFactShee WHERE ProdID = " + prodId + " AND Section = " + query.Parameter(section)));
            return dataSet;
        }
    }

    //Premium due dates of the financial year (PremCalenData) and the LIC policies paying premiums in it (PremCalenDataVmpro)
    public class PremiumCalendarDAL : MIReportDAL
    {
        public PremiumCalendarDAL(DataLib datalibrary) : base(datalibrary) { }

        public override DataSet ProcessReportData(ProcessParameters parameters)
        {
            MIQuery query = new MIQuery(datalib);
            string where = query.Selection(parameters);
            // FinancialYear n runs from 1 April of n up to, but not including, 1 April of n+1,
            // because the due-date test uses < end.
            DateTime yearStart = new DateTime(Convert.ToInt32(parameters.Item("FinancialYear").Value), 4, 1);
            string start = query.Parameter(yearStart), end = query.Parameter(yearStart.AddYears(1));

            // The LIC query gives constant or NULL columns under the same names as PremCalenData,
            // adding PremMont. A policy is listed when it commenced before the year ends and its
            // premium term runs past the year's start. For example, a policy started three years
            // before the start with a PremTerm of 5 ends two years into the future, so it is
            // included.
            return ToDataSet(
                query.Fill("PremCalenData", "SELECT g.GrouID AS GrouId, g.GrouCode, m.MembID AS MembId, m.ShorName, i.InsuID AS InsuId, i.InsuShorName, " +
                    "p.PoliKey, p.PoliNumb, p.CommDate, p.InstPrem, d.DueDate FROM " + Policies + " JOIN PoliPremDue d ON d.PoliKey = p.PoliKey " +
                    "WHERE " + where + " AND d.DueDate >= " + start + " AND d.DueDate < " + end + " ORDER BY d.DueDate"),
                query.Fill("PremCalenDataVmpro", "SELECT g.GrouID AS GrouId, g.GrouCode, m.MembID AS MembId, m.ShorName, NULL AS InsuId, 'LIC' AS InsuShorName, " +
                    "0 AS PoliKey, l.PolicyNo AS PoliNumb, l.ComDate AS CommDate, l.InstPrem, CAST(NULL AS DATE) AS DueDate, l.PremMont " +
                    "FROM LicPoli l JOIN Memb m ON m.MembID = l.MembId JOIN Grou g ON g.GrouID = m.GrouID " +
                    "WHERE " + where + " AND l.ComDate < " + end + " AND l.ComDate + INTERVAL l.PremTerm YEAR > " + start));
        }
    }
}
