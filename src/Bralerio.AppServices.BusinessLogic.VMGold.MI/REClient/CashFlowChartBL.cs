/*
 * Builds the data set behind a cash flow chart report. ProcessData loads the base report data
 * through a report data accessor that is created once. It then uses the agency, insurer and member
 * selections to decide whether extra VMPro policy rows should be fetched into their own table and
 * imported into the CashFlowChartData table. Next it expands annuity products into one future
 * payment row per period, sorts the cash flows by date, and, when any rows remain, hands the same
 * data set to a main report and two subreports. The private helpers depend on ProcessData running
 * first, because it sets the shared helper object and the date range they read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Bralerio.Shared.Report;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold.MI;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MI;
using Bralerio.AppServices.Exception;
using Bralerio.Shared;

namespace Bralerio.AppServices.BusinessLogic.VMGold.MI
{
    public class CashFlowChartBL 
    {
        /// <summary>
        /// Helper for lookups. It is created in ProcessData and is null until then, so
        /// GetAnnuityDetails and GetVMPROData can only run after ProcessData has assigned it.
        /// </summary>
        CommonLibBL commonLibBL;

        /// <summary>
        /// Report data accessor. CreateDALInstance creates it the first time it is needed and
        /// reuses it for every later ProcessData call on this instance.
        /// </summary>
        private IProcessReportData iProcessReportData = null;
        /// <summary>
        /// Passed unchanged to the accessor factory and to CommonLibBL. With the parameterless
        /// constructor it stays null.
        /// </summary>
        private DataLib datalib = null;
        /// <summary>
        /// Start and end of the cash flow window. ProcessData sets them only on the VMPro path, and
        /// GetVMPROData reads them from here, not from its date arguments.
        /// </summary>
        DateTime startDate;
        DateTime endDate;

        #region [Class Constructor]
        /// <summary>
        /// Leaves datalib null, so anything built from it receives null.
        /// </summary>
        public CashFlowChartBL()
        {
        }

        public CashFlowChartBL(DataLib datalibrary)
        {
            datalib = datalibrary;
        }
        #endregion

        /// <summary>
        /// Appends one "Annuity" row to cashFlowData for each payment period of each product in the
        /// category checked below, from the annuity start date up to the minimum annuity end date.
        /// It only counts periods falling today or later. Missing end dates and amounts are written
        /// back into the source row of outputData.
        /// </summary>
        private void GetAnnuityDetails(DataTable outputData, DataTable cashFlowData)
        {
            DataRow aRow = null;
            DateTime annStartDate;
            // Payment dates before this are stepped over but not reported. Because the comparison
            // is against today's midnight, a payment due today is still included.
            DateTime PresentDate = DateTime.Today;
            int Age = 0;
            try
            {
                foreach (DataRow dr in outputData.Rows)
                {
                    // Looks up the categories for the row's product. The row is only expanded when
                    // one of them matches the NEFP group value.
                    DataTable dtProdCategories = commonLibBL.GetProductCategory(Convert.ToInt32(dr["ProdID"]));
                    DataRow[] drNEF = dtProdCategories.Select("ProdGrouId = " + Convert.ToByte(ProductCategory.NEFP).ToString());
                    if (drNEF.Length > 0)
                    {
                        // The start date falls back from AnnuStarDate to MatuDate. A row with
                        // neither is skipped entirely.
                        if (dr["AnnuStarDate"] != null && dr["AnnuStarDate"] != System.DBNull.Value)
                            annStartDate = Convert.ToDateTime(dr["AnnuStarDate"]);
                        else if (dr["MatuDate"] != null && dr["MatuDate"] != System.DBNull.Value)
                            annStartDate = Convert.ToDateTime(dr["MatuDate"]);
                        else
                            continue;
                        // Without an end date the loop runs once, so the annuity becomes a single
                        // payment on the start date.
                        if (dr["MiniAnnuEndDate"] == null || dr["MiniAnnuEndDate"] == DBNull.Value)
                            dr["MiniAnnuEndDate"] = annStartDate;
                        // A missing amount becomes 0. The rows are still produced, with zero
                        // amounts.
                        if (dr["AnnuAmou"] == null || dr["AnnuAmou"] == DBNull.Value)
                            dr["AnnuAmou"] = 0;

                        // Each step adds the mode's months to the previous date. For example, a
                        // start twelve months before today, mode "Q" and an end twenty-four months
                        // after today steps by 3 months: the four steps before today are skipped
                        // and the nine from today to the end each add a row. AddMonths clamps to
                        // the month's last day, so a start on the 31st drifts to an earlier day
                        // and stays there.
                        while (annStartDate <= Convert.ToDateTime(dr["MiniAnnuEndDate"]))
                        {
                            if (annStartDate >= PresentDate)
                            {
                                aRow = cashFlowData.NewRow();
                                // The age is taken at this payment date, not at today, so it rises
                                // across a long schedule.
                                Age = Bralerio.Shared.DateLibrary.CalculateAge(false, Convert.ToDateTime(dr["BirtDate"]), annStartDate);

                                aRow["PoliKey"] = dr["PoliKey"];
                                aRow["ProdID"] = dr["ProdID"];
                                aRow["Age"] = Age;
                                aRow["MembID"] = dr["MembID"];
                                aRow["PoliNumb"] = dr["PoliNumb"];
                                aRow["ProdShorName"] = dr["ProdShorName"];
                                aRow["GrouCode"] = dr["GrouCode"];
                                aRow["GrouID"] = dr["GrouID"];
                                aRow["ShorName"] = dr["ShorName"];
                                aRow["BirtDate"] = dr["BirtDate"];
                                aRow["Addr1"] = dr["Addr1"];
                                aRow["Addr2"] = dr["Addr2"];
                                aRow["Addr3"] = dr["Addr3"];
                                aRow["Addr4"] = dr["Addr4"];
                                aRow["City"] = dr["City"];
                                aRow["PinCode"] = dr["PinCode"];
                                aRow["BusiEmai"] = dr["BusiEmai"];
                                aRow["DefaMobi"] = dr["DefaMobi"];
                                aRow["CommDate"] = dr["CommDate"];
                                aRow["Term"] = dr["Term"];
                                aRow["PremTerm"] = dr["PremTerm"];
                                aRow["CashflowDate"] = annStartDate;
                                aRow["NonGauAmount"] = 0;
                                // The annuity amount counts as fully guaranteed, so CashFlowAmou
                                // and GauAmount carry the same value and the non-guaranteed part
                                // is 0.
                                aRow["GauAmount"] = aRow["CashFlowAmou"] = Convert.ToDouble(dr["AnnuAmou"]);
                                aRow["HeadDefaLandLine"] = dr["HeadDefaLandLine"];
                                aRow["CashFlowDesc"] = dr["AnnDesc"];
                                aRow["Type"] = "Annuity";
                                cashFlowData.Rows.Add(aRow);
                            }

                            // A missing mode is treated as yearly. GetModeDiviFact never returns
                            // 0, which is what guarantees this loop advances and ends.
                            if (dr["AnnuMode"] == null || dr["AnnuMode"] == DBNull.Value)
                                annStartDate = annStartDate.AddMonths(GetModeDiviFact("Y"));
                            else
                                annStartDate = annStartDate.AddMonths(GetModeDiviFact(Convert.ToString(dr["AnnuMode"])));
                        }
                    }
                }
            }
            catch
            {
                // Rethrows the original exception with its stack intact. ProcessData's handler is
                // what wraps non-application exceptions.
                throw;
            }
        }

        /// <summary>
        /// Maps a payment mode code to the number of months between payments.
        /// </summary>
        private int GetModeDiviFact(string premMode)
        {
            int Divival = 0;
            switch (premMode)
            {
                // Any unknown code, including null or empty, gets the yearly 12 months, so the
                // result is always 12, 6, 3 or 1.
                default:
                case "Y":
                    Divival = 12;
                    break;
                case "H":
                    Divival = 6;
                    break;
                case "Q":
                    Divival = 3;
                    break;
                case "M":
                    Divival = 1;
                    break;
                case "S":
                    Divival = 1;
                    break;
            }
            return Divival;
        }

        /// <summary>
        /// Entry point. It runs the base report query, optionally merges VMPro rows, adds annuity
        /// schedules, sorts by cash flow date and returns the report definitions. When the
        /// CashFlowChartData table ends up empty, the returned collection is empty.
        /// </summary>
        public DataMembers ProcessData(ProcessParameters parameters)
        {
            DataMembers dataMembers = null;
            DataMember dataMember = null;
            DataView TempAgentView = null;
            DataView TempSelectedCustomerView = null;
            DataView TempSelectedHolderView = null;//Assigning temp data table to view.
            DataView TempSelectedInsurerView = null;//select insurers
            DataTable SelectedMembers = null;//Members
            DataSet reportDataSet = null;
            string strVMPROAgency = "";
            Boolean showVMProData = false;
            DataView dvALLCashFlow = null;
            try
            {
                // The accessor and the helper must exist before anything below. GetAnnuityDetails
                // and GetVMPROData both use commonLibBL.
                CreateDALInstance();
                commonLibBL = new CommonLibBL(datalib);
                reportDataSet = iProcessReportData.ProcessReportData(parameters);
     
                // The starting value of the VMPro flag comes from the ShowLicData parameter. The
                // agency, insurer and member checks below can override it.
                showVMProData = Convert.ToBoolean(parameters.Item("ShowLicData").Value);
                TempSelectedCustomerView = (DataView)parameters.Item("TempCustomerGroupTable").Value;
                TempSelectedHolderView = (DataView)parameters.Item("TempPolicyHolderTable").Value;
                // Members chosen through the customer group and policy holder selections. The
                // result is used both to gate the VMPro path and as a filter for the VMPro
                // queries.
                SelectedMembers = commonLibBL.GetGroupMembersTable(TempSelectedCustomerView, TempSelectedHolderView);
                TempAgentView = (DataView)parameters.Item("TempAgencyTable").Value;
                // Builds a quoted, comma-separated list of the VMPro agencies from the selection.
                // Whenever the selection has an Application column, the flag ends up true exactly
                // when at least one VMPro agency was found.
                if (TempAgentView != null && TempAgentView.Count !=0)
                {
                    for (int i = 0; i < TempAgentView.Count; i++)
                    {
                        // If the view lacks an Application column, the loop stops at the first row
                        // and the ShowLicData value is kept.
                        if (!TempAgentView.Table.Columns.Contains("Application"))
                            break;                        
                        if (TempAgentView[i].Row["Application"].ToString() == "VMPro")
                        {
                            if (i == 0)
                            {
                                // The agency value is read by position from column 1. Embedded
                                // single quotes are doubled. For example, agencies A and B's give
                                // 'A','B''s'.
                                strVMPROAgency = "'" + TempAgentView[i].Row[1].ToString().Replace("'", "''") + "'";

                            }
                            else
                            {
                                if (strVMPROAgency == "")
                                {
                                    strVMPROAgency = "'" + TempAgentView[i].Row[1].ToString().Replace("'", "''") + "'";
                                }
                                else
                                {
                                    strVMPROAgency = strVMPROAgency + ",'" + TempAgentView[i].Row[1].ToString().Replace("'", "''") + "'";
                                }
                            }
                            showVMProData = true;
                        }
                        else
                        {
                            // Once a VMPro agency has been collected the list is non-empty, so a
                            // later non-VMPro row keeps the flag true. If no VMPro agency has been
                            // seen yet, the flag is false.
                            showVMProData = strVMPROAgency != "";
                        }
                    }
                }

                if (showVMProData)
                {
                    // With an insurer selection present, the flag stays true only if one of its
                    // rows is the LIC insurer. A null or empty selection leaves the flag
                    // unchanged.
                    TempSelectedInsurerView = (DataView)parameters.Item("TempInsurerTable").Value;
                    if (TempSelectedInsurerView != null && TempSelectedInsurerView.Count > 0)
                    {
                        for (int j = 0; j < TempSelectedInsurerView.Count; j++)
                        {
                            if (Convert.ToInt16(TempSelectedInsurerView[j].Row["LookUpID"]) == (int)VMProInsurer.LIC)
                            {
                                showVMProData = true;
                                break;
                            }
                            else
                            {
                                // A non-matching row sets false, but a later LIC row still sets
                                // true and ends the loop. So the outcome is "any row matches".
                                showVMProData = false;
                            }


                        }

                    }
                }

                // A policy holder selection that resolves to no members turns the VMPro path off
                // even if every earlier check passed.
                if (TempSelectedHolderView != null && SelectedMembers.Rows.Count == 0)
                    showVMProData = false;

                if (showVMProData)
                {
                    //for VMPRO data
                   
                    Boolean recordOnly = false;
                    Boolean InclLoyaAdd = false;
                    Boolean InclTermiBonus = false;
                    Boolean ReverInterBonus = false;
                    Boolean InclForcastBonus = false;
                    Boolean GrowthSenario = false;

                    string strphaseOut = "";
                    DataSet dsLIC = null;

                    recordOnly = Convert.ToBoolean(parameters.Item("RecordOnly").Value);
                    InclLoyaAdd = Convert.ToBoolean(parameters.Item("IncluLoyaAdd").Value.ToString());
                    InclTermiBonus = Convert.ToBoolean(parameters.Item("IncluTermBonus").Value.ToString());
                    ReverInterBonus = Convert.ToBoolean(parameters.Item("IncluInt").Value.ToString());
                    InclForcastBonus = Convert.ToBoolean(parameters.Item("IncluForcast").Value.ToString());
                    GrowthSenario = Convert.ToBoolean(parameters.Item("GrowthSenario").Value.ToString());


                    // Convert.ToString turns null into an empty string. If either date is missing,
                    // the window runs from today to 100 years ahead.
                    if (Convert.ToString(parameters.Item("StartDate").Value) != "" && Convert.ToString(parameters.Item("EndDate").Value) != "")
                    {
                        // These assignments go into the shared fields because GetVMPROData reads
                        // the window from them.
                        startDate = Convert.ToDateTime(parameters.Item("StartDate").Value);
                        endDate = Convert.ToDateTime(parameters.Item("EndDate").Value);
                    }
                    else
                    {
                        startDate = DateTime.Today;
                        endDate = DateTime.Today.AddYears(100);
                    }

                    // Quoted, comma-separated policy status codes in the same shape as the agency
                    // list. RecordOnly adds one more code.
                    strphaseOut = "'I','F','P','M','L'";

                    if (recordOnly)
                        strphaseOut = strphaseOut + ",'R'";

                    dsLIC = GetVMPROData(System.DateTime.Today, startDate, strphaseOut, InclLoyaAdd, InclTermiBonus, ReverInterBonus, InclForcastBonus, GrowthSenario, strVMPROAgency, SelectedMembers);
                    //Fill LIC VMPRO data.
                    reportDataSet = FillVmproData(dsLIC, reportDataSet);
                }

                dataMembers = new DataMembers();
                dataMember = new DataMember();

                if (reportDataSet != null)
                {
                    // Annuity rows are added before the sort, so they are ordered together with
                    // the base and VMPro rows.
                    GetAnnuityDetails(reportDataSet.Tables["OutputData"], reportDataSet.Tables["CashFlowChartData"]);

                    if (reportDataSet.Tables.Count > 0)
                    {
                        // Sorts by CashflowDate through the first table's view. It then replaces
                        // the CashFlowChartData table with a sorted copy. The copy keeps its
                        // source table's name, so the lookup by name below finds it only when
                        // Tables[0] is CashFlowChartData. After this step that table sits last in
                        // the collection.
                        dvALLCashFlow = reportDataSet.Tables[0].DefaultView;
                        dvALLCashFlow.Sort = "CashflowDate";
                        reportDataSet.Tables.Remove(reportDataSet.Tables["CashFlowChartData"]);
                        reportDataSet.Tables.Add(dvALLCashFlow.ToTable());
                    }
                }

                // Report definitions are only added when there are cash flow rows. Otherwise the
                // caller receives an empty collection.
                if (reportDataSet.Tables["CashFlowChartData"].Rows.Count != 0)
                {
                    // All three report parts share the same data set instance.
                    dataMember.DataSource = reportDataSet;
                    dataMember.ReportName = "MainReport";
                    dataMember.ReportObjectType = ReportObjectType.MainReport;
                    dataMembers.Add(dataMember);

                    dataMember = new DataMember();
                    dataMember.DataSource = reportDataSet;
                    dataMember.ReportName = "CashInChart";
                    dataMember.ReportObjectType = ReportObjectType.SubReport;
                    dataMembers.Add(dataMember);

                    dataMember = new DataMember();
                    dataMember.DataSource = reportDataSet;
                    dataMember.ReportName = "MailingLabels";
                    dataMember.ReportObjectType = ReportObjectType.SubReport;
                    dataMembers.Add(dataMember);
                }


            }
            catch (Bralerio.AppServices.Exception.Exception ex)
            {
                // Application exceptions pass through. Every other exception is wrapped below with
                // the method name and the original as the inner exception.
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CashFlowChartBL.ProcessData() " + ex.Message, ex);
            }
            return dataMembers;
        }
        #region "Get VMPRO data"

        /// <summary>
        /// Collects VMPro cash flow rows into a new poliCashFlowDeta table inside a fresh data set.
        /// It uses the shared startDate and endDate, the agency list, the status list and the
        /// member table as filters. It relies on commonLibBL already being set by ProcessData.
        /// </summary>
        private DataSet GetVMPROData(DateTime CalcDate, DateTime CashFlowDate, string poliStatCode, bool InclLoyaAdd, bool InclTermiBonus, bool ReverInterBonus, bool IncluForcastBonus, bool Senario, string strVMProAgency, DataTable dtMembers)
        {
            DateTime cashInflowDate;
            DataTable dtbLIC, dtbLICSur;
            DataRow dr;
            StringBuilder sb = new StringBuilder();
            object oVmProAccess = null;
            ADODB.RecordsetClass rclsTempPayOutGen = new ADODB.RecordsetClass();
            ADODB.RecordsetClass rclsVMPRORecords = new ADODB.RecordsetClass();
            DataSet dsReportDataSource = new DataSet();
            // The column names match those of CashFlowChartData so that FillVmproData can copy
            // rows across by name.
            DataTable dtbPoliCashFlow = new DataTable("poliCashFlowDeta");
            dtbPoliCashFlow.Columns.Add("PoliKey", typeof(Int32));
            dtbPoliCashFlow.Columns.Add("PoliNumb", typeof(String));
            dtbPoliCashFlow.Columns.Add("MembID", typeof(Int32));
            dtbPoliCashFlow.Columns.Add("MembInde", typeof(Int32));
            dtbPoliCashFlow.Columns.Add("ProdShorName", typeof(String));
            dtbPoliCashFlow.Columns.Add("GrouID", typeof(Int32));
            dtbPoliCashFlow.Columns.Add("GrouCode", typeof(String));
            dtbPoliCashFlow.Columns.Add("GrouName", typeof(String));
            dtbPoliCashFlow.Columns.Add("HeadFullName", typeof(String));
            dtbPoliCashFlow.Columns.Add("ShorName", typeof(String));
            dtbPoliCashFlow.Columns.Add("BirtDate", typeof(DateTime));
            dtbPoliCashFlow.Columns.Add("Addr1", typeof(String));
            dtbPoliCashFlow.Columns.Add("Addr2", typeof(String));
            dtbPoliCashFlow.Columns.Add("Addr3", typeof(String));
            dtbPoliCashFlow.Columns.Add("Addr4", typeof(String));
            dtbPoliCashFlow.Columns.Add("City", typeof(String));
            dtbPoliCashFlow.Columns.Add("PinCode", typeof(String));
            dtbPoliCashFlow.Columns.Add("PersEmai", typeof(String));
            dtbPoliCashFlow.Columns.Add("BusiEmai", typeof(String));
            dtbPoliCashFlow.Columns.Add("DefaMobi", typeof(String));
            dtbPoliCashFlow.Columns.Add("HeadDefaLandLine", typeof(String));
            dtbPoliCashFlow.Columns.Add("CommDate", typeof(DateTime));
            dtbPoliCashFlow.Columns.Add("Term", typeof(Byte));
            dtbPoliCashFlow.Columns.Add("PremTerm", typeof(Byte));
            dtbPoliCashFlow.Columns.Add("CashflowDate", typeof(DateTime));
            dtbPoliCashFlow.Columns.Add("CashFlowAmou", typeof(Double));
            dtbPoliCashFlow.Columns.Add("NonGauAmount", typeof(Double)); // NON-GUARANTEED AMOUNT
            dtbPoliCashFlow.Columns.Add("GauAmount", typeof(Double)); //GUARANTEED AMOUNT
            dtbPoliCashFlow.Columns.Add("CashFlowType", typeof(String));
            dtbPoliCashFlow.Columns.Add("CashFlowDesc", typeof(String));

            try
            {
                // The first query's result is passed into the second query. Every emitted row
                // comes from the second query.
                dtbLICSur = commonLibBL.GetLICMaturityBeneficiaryMembers(startDate, endDate, strVMProAgency, poliStatCode, dtMembers);
                dtbLIC = commonLibBL.GetLICSurvivalBenefits(startDate, endDate, strVMProAgency, poliStatCode, dtMembers, dtbLICSur);

                foreach (DataRow drow in dtbLIC.Rows)
                {
                    dr = dtbPoliCashFlow.NewRow();
                    // These rows have no policy key of their own, so 0 is stored. The product name
                    // is prefixed with "LIC - " and the plan.
                    dr["PoliKey"] = 0;
                    dr["PoliNumb"] = drow["PolicyNo"];
                    dr["MembID"] = drow["MembId"];
                    dr["MembInde"] = drow["MembInde"];
                    dr["ProdShorName"] = "LIC - " + drow["Plan"].ToString();
                    dr["GrouID"] = drow["GrouId"];
                    dr["GrouCode"] = drow["GrouCode"].ToString();
                    dr["GrouName"] = drow["GrouName"].ToString();
                    dr["HeadFullName"] = drow["GrouName"].ToString();
                    dr["ShorName"] = drow["ShorName"].ToString();
                    dr["Addr1"] = drow["Addr1"].ToString();
                    dr["Addr2"] = drow["Addr2"].ToString();
                    dr["Addr3"] = drow["Addr3"].ToString();
                    dr["Addr4"] = drow["Addr4"].ToString();
                    dr["City"] = drow["City"].ToString();
                    dr["PinCode"] = drow["PinCode"];
                    dr["BusiEmai"] = drow["BusiEmai"];
                    dr["DefaMobi"] = drow["BusiMobi"];
                    dr["HeadDefaLandLine"] = drow["DefaTele"];
                    dr["CommDate"] = drow["ComDate"];
                    dr["Term"] = drow["Term"];
                    dr["PremTerm"] = drow["PremTerm"];
                    // DataTable column lookup falls back to a case-insensitive match, so this
                    // fills the CashflowDate column.
                    dr["CashFlowDate"] = drow["InflowDate"];
                    // A zero bonus is stored as DBNull rather than 0, leaving the non-guaranteed
                    // cell empty. The guaranteed amount is always copied.
                    if (Convert.ToDouble(drow["Bonus"]) == 0)
                    {
                        dr["NonGauAmount"] = System.DBNull.Value;
                    }
                    else
                    {
                        dr["NonGauAmount"] = Convert.ToDouble(drow["Bonus"]);
                    }
                    dr["GauAmount"] = Convert.ToDouble(drow["Amount"]);
                    dr["CashFlowDesc"] = drow["Remarks"].ToString();
                    dtbPoliCashFlow.Rows.Add(dr);

                }

                if (dtbLICSur != null && dtbLICSur.Rows.Count > 0)
                {
                    for (int i = 0; i < dtbLICSur.Rows.Count; i++)
                    {
                        if (i == 0)
                        {
                            sb.Append(dtbLICSur.Rows[i]["MembId"]);
                        }
                        else
                        {
                            sb.Append(",");
                            sb.Append(dtbLICSur.Rows[i]["MembId"]);
                        }
                    }

                    if (oVmProAccess != null)
                    {
                        if (rclsVMPRORecords != null)
                        {
                            if (!rclsVMPRORecords.EOF)
                                rclsVMPRORecords.MoveFirst();

                            while (rclsVMPRORecords.EOF != true)
                            {
                                string polinumber = "";

                                cashInflowDate = Convert.ToDateTime(rclsVMPRORecords.Fields["inflowdt"].Value);

                                if (cashInflowDate <= endDate)
                                {

                                    rclsTempPayOutGen.Filter = "";
                                    polinumber = Convert.ToString(rclsVMPRORecords.Fields["PolicyNo"].Value);
                                    rclsTempPayOutGen.Filter = "PolicyNo='" + polinumber + "'";


                                    dr = dtbPoliCashFlow.NewRow();
                                    dr["PoliKey"] = 0;
                                    dr["PoliNumb"] = rclsTempPayOutGen.Fields["PolicyNo"].Value;
                                    dr["MembID"] = rclsTempPayOutGen.Fields["Membid"].Value;
                                    dr["MembInde"] = rclsTempPayOutGen.Fields["Membinde"].Value;
                                    dr["ProdShorName"] = "LIC - " + rclsTempPayOutGen.Fields["PlanName"].Value?.ToString();
                                    dr["GrouCode"] = Convert.ToString(rclsTempPayOutGen.Fields["GroupCode"].Value);
                                    dr["GrouName"] = Convert.ToString(rclsTempPayOutGen.Fields["HeadName"].Value);
                                    dr["HeadFullName"] = Convert.ToString(rclsTempPayOutGen.Fields["HeadName"].Value);
                                    dr["ShorName"] = Convert.ToString(rclsTempPayOutGen.Fields["Name"].Value);
                                    dr["BirtDate"] = Convert.ToDateTime(rclsTempPayOutGen.Fields["DOBR"].Value);
                                    dr["Addr1"] = Convert.ToString(rclsTempPayOutGen.Fields["Radd1"].Value);
                                    dr["Addr2"] = Convert.ToString(rclsTempPayOutGen.Fields["Radd2"].Value);
                                    dr["Addr3"] = Convert.ToString(rclsTempPayOutGen.Fields["Radd3"].Value);
                                    dr["Addr4"] = rclsTempPayOutGen.Fields["Radd4"].Value;
                                    dr["City"] = "";
                                    dr["PinCode"] = rclsTempPayOutGen.Fields["Rpin"].Value;
                                    dr["PersEmai"] = rclsTempPayOutGen.Fields["Email"].Value;
                                    dr["BusiEmai"] = rclsTempPayOutGen.Fields["Email"].Value;
                                    dr["DefaMobi"] = rclsTempPayOutGen.Fields["MobiNumb"].Value;
                                    dr["HeadDefaLandLine"] = rclsTempPayOutGen.Fields["Ctel"].Value;
                                    dr["CommDate"] = rclsTempPayOutGen.Fields["ComDate"].Value;
                                    dr["Term"] = rclsTempPayOutGen.Fields["Term"].Value;
                                    dr["PremTerm"] = rclsTempPayOutGen.Fields["PremTerm"].Value;
                                    dr["CashflowDate"] = rclsVMPRORecords.Fields["inflowdt"].Value;

                                    if (Convert.ToSingle(rclsVMPRORecords.Fields["bonus"].Value) == 0)
                                    {
                                        dr["NonGauAmount"] = System.DBNull.Value;
                                    }
                                    else
                                    {
                                        dr["NonGauAmount"] = Convert.ToSingle(rclsVMPRORecords.Fields["bonus"].Value);
                                    }
                                    if (Convert.ToSingle(rclsVMPRORecords.Fields["amount"].Value) == 0)
                                    {
                                        dr["GauAmount"] = System.DBNull.Value;
                                    }
                                    else
                                    {
                                        dr["GauAmount"] = Convert.ToDouble(rclsVMPRORecords.Fields["amount"].Value);
                                    }
                                    dr["CashFlowDesc"] = rclsVMPRORecords.Fields["Type"].Value;

                                    dtbPoliCashFlow.Rows.Add(dr);


                                }
                                rclsVMPRORecords.MoveNext();

                            }
                        }
                    }
                }
                // The table is added under the name poliCashFlowDeta, which is the name
                // FillVmproData looks up.
                dsReportDataSource.Tables.Add(dtbPoliCashFlow);
            }
            catch (Bralerio.AppServices.Exception.Exception ex)
            {
                // As in ProcessData, application exceptions are rethrown and others are wrapped
                // with this method's name.
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CashFlowChartBL.GetVMPROData() " + ex.Message, ex);
            }
            oVmProAccess = null;
            return dsReportDataSource;
        }

        /// <summary>
        /// Copies every poliCashFlowDeta row into CashFlowChartData and returns the same target
        /// data set. ImportRow matches columns by name and drops values for columns the target
        /// lacks.
        /// </summary>
        private DataSet FillVmproData(DataSet vmproDataSet, DataSet CashFlowChartDataSet)
        {
            // An empty VMPro data set leaves the target unchanged.
            if (vmproDataSet.Tables.Count != 0)
            {
                foreach (DataRow drow in vmproDataSet.Tables["poliCashFlowDeta"].Rows)
                {
                    CashFlowChartDataSet.Tables["CashFlowChartData"].ImportRow(drow);
                }
            }
            return CashFlowChartDataSet;
        }

        #endregion

        /// <summary>
        /// Creates the report data accessor for the cash flow chart only when none exists yet, so
        /// repeated calls reuse the first one.
        /// </summary>
        private void CreateDALInstance()
        {
            try
            {
                if (iProcessReportData == null)
                {
                    // The factory picks the accessor from the report identifier and the data
                    // library given to the constructor.
                    iProcessReportData = MIREClientDALFactory.GetMIREClientDAL(Bralerio.Shared.VMGold.MI.REClient.CashFlowChart, datalib);

                }

            }
            catch (Bralerio.AppServices.Exception.Exception ex)
            {
                // Application exceptions pass through. Other failures are wrapped in the
                // application exception type with the original as the inner exception.
                throw ex;
            }
            catch (System.Exception ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CashFlowChartBL.ProcessData() " + ex.Message, ex);
            }
        }
    }
}
