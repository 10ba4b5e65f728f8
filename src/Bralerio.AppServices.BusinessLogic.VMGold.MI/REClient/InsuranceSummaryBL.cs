/*
 * Turns a request's ProcessParameters into the insurance-summary report data and wraps it as one
 * "MainReport" data member for the report layer. ProcessData first gets the data-access object
 * through CreateDALInstance, then builds a CommonLibBL over the same DataLib, and then asks the
 * data-access object for the data set. The member is added only when the InsuranceSummary table
 * has rows. GetVMPROData builds a "poliCashFlowDeta" table of LIC cash-flow rows from CommonLibBL
 * survival benefits and, when a VMPro connection object is set, from ADODB recordsets.
 * FillVmproData appends those rows to a data set's CashFlowChartData table. Application exceptions
 * pass through unchanged; any other exception is wrapped in the application exception type.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold.MI.Common;
using Bralerio.Shared.Report;
using Bralerio.AppServices.BusinessLogic.VMGold.MI;

namespace Bralerio.AppServices.BusinessLogic.VMGold.MI
{
    /// <summary>
    /// Each instance keeps one DataLib and one data-access object, so repeated ProcessData calls on
    /// it share them.
    /// </summary>
    public class InsuranceSummaryBL
    {
        /// <summary>
        /// ProcessData rebuilds this on every call, and GetVMPROData reads it, so GetVMPROData
        /// needs ProcessData to have run on this instance first or it hits a null reference.
        /// </summary>
        CommonLibBL commonLibBL;
        /// <summary>
        /// GetVMPROData passes this date window to both CommonLibBL lookups and uses endDate to
        /// drop VMPro records with a later inflow date.
        /// </summary>
        DateTime startDate,
                 endDate;

        /// <summary>
        /// CreateDALInstance creates this on its first call, and the instance keeps it from then
        /// on.
        /// </summary>
        IProcessReportData iProcessReportData = null;
        /// <summary>
        /// The same data library goes to the DAL factory and to each CommonLibBL; with the
        /// parameterless constructor it stays null and null is passed on to both.
        /// </summary>
        DataLib datalib = null;

        public InsuranceSummaryBL()
        {

        }

        /// <summary>
        /// Stores the data library that CreateDALInstance and every CommonLibBL built in
        /// ProcessData will use.
        /// </summary>
        public InsuranceSummaryBL(DataLib datalibrary)
        {
            datalib = datalibrary;
        }

        //This method must and should be there for every BL class inside the VMGold.REClient
        public DataMembers ProcessData(ProcessParameters parameters)
        {
            DataMembers dataMembers = null;
            DataMember dataMember = null;
            DataSet reportData = null;

            try
            {
                // The data-access object must exist before ProcessReportData is called below;
                // CreateDALInstance builds it only on the first call.
                CreateDALInstance();

                commonLibBL = new CommonLibBL(datalib);

                // A null data set or a missing InsuranceSummary table raises a
                // NullReferenceException at the row check, and the second catch wraps it.
                reportData = iProcessReportData.ProcessReportData(parameters);

                // The collection is created before the row check, so a summary with no rows
                // returns an empty DataMembers, not null.
                dataMembers = new DataMembers();
                dataMember = new DataMember();

                // When there are rows, the whole data set, not just this one table, becomes the
                // source of the single "MainReport" member.
                if (reportData.Tables["InsuranceSummary"].Rows.Count != 0)
                {
                    dataMember.DataSource = reportData;
                    dataMember.ReportName = "MainReport";
                    dataMember.ReportObjectType = ReportObjectType.DataMember;
                    dataMembers.Add(dataMember);
                }
            }
            catch (Bralerio.AppServices.Exception.Exception Ex)
            {
                // Application exceptions already have the expected type and are passed up without
                // wrapping.
                throw Ex;
            }
            catch (System.Exception Ex)
            {
                // Any other exception is wrapped with a "SYSTEM EXCEPTION" prefix plus its
                // message, and the original is kept as the inner exception.
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CashFlowChartBL.ProcessData() " + Ex.Message, Ex);
            }

            return dataMembers;
        }

        //This method is used to get the data from Vmpro database
        private DataSet GetVMPROData(DateTime CalcDate, DateTime CashFlowDate, string poliStatCode, bool InclLoyaAdd,
                                       bool InclTermiBonus, bool ReverInterBonus, bool IncluForcastBonus, bool Senario, string strVMProAgency,
                                       DataTable dtMembers)
        {
            DateTime inflowDate;
            DataTable dtLifeAssured, dtSurvival; 

            DataRow dtRow;

            StringBuilder membids = new StringBuilder();

            // The VMPro recordset block further down runs only when this object is non-null.
            object vmproAccess = null;
            // tempPayOutGen supplies each policy's member and address details and vmproRecords
            // supplies the cash-flow lines; both are read field by field through ADODB.
            var tempPayOutGen = new ADODB.RecordsetClass();
            var vmproRecords = new ADODB.RecordsetClass();
            DataSet reportDataSource = new DataSet();
            // FillVmproData looks the table up by the name "poliCashFlowDeta", so the name must
            // match; any column not assigned in a row stays DBNull.
            DataTable cashFlowTable = new DataTable("poliCashFlowDeta");

            cashFlowTable.Columns.Add("PoliKey", typeof(int));
            cashFlowTable.Columns.Add("PoliNumb", typeof(string));
            cashFlowTable.Columns.Add("MembID", typeof(int));
            cashFlowTable.Columns.Add("MembInde", typeof(int));
            cashFlowTable.Columns.Add("ProdShorName", typeof(string));
            cashFlowTable.Columns.Add("GrouID", typeof(int));
            cashFlowTable.Columns.Add("GrouCode", typeof(string));
            cashFlowTable.Columns.Add("GrouName", typeof(string));
            cashFlowTable.Columns.Add("HeadFullName", typeof(string));
            cashFlowTable.Columns.Add("ShorName", typeof(string));
            cashFlowTable.Columns.Add("BirtDate", typeof(DateTime));
            cashFlowTable.Columns.Add("Addr1", typeof(string));
            cashFlowTable.Columns.Add("Addr2", typeof(string));
            cashFlowTable.Columns.Add("Addr3", typeof(string));
            cashFlowTable.Columns.Add("Addr4", typeof(string));
            cashFlowTable.Columns.Add("City", typeof(string));
            cashFlowTable.Columns.Add("PinCode", typeof(string));
            cashFlowTable.Columns.Add("PersEmai", typeof(string));
            cashFlowTable.Columns.Add("BusiEmai", typeof(string));
            cashFlowTable.Columns.Add("DefaMobi", typeof(string));
            cashFlowTable.Columns.Add("HeadDefaLandLine", typeof(string));
            cashFlowTable.Columns.Add("CommDate", typeof(DateTime));
            // Term and PremTerm are byte columns, so a source value outside 0 to 255 fails when it
            // is assigned to a row.
            cashFlowTable.Columns.Add("Term", typeof(Byte));
            cashFlowTable.Columns.Add("PremTerm", typeof(Byte));

            cashFlowTable.Columns.Add("CashflowDate", typeof(DateTime));
            cashFlowTable.Columns.Add("CashFlowAmou", typeof(double));
            cashFlowTable.Columns.Add("NonGauAmount", typeof(double));
            cashFlowTable.Columns.Add("GauAmount", typeof(double));
            cashFlowTable.Columns.Add("CashFlowType", typeof(string));
            cashFlowTable.Columns.Add("CashFlowDesc", typeof(string));

            try
            {
                // Maturity-beneficiary members are fetched first because the survival-benefit call
                // takes them as an input.
                dtLifeAssured = commonLibBL.GetLICMaturityBeneficiaryMembers(startDate, endDate, strVMProAgency, poliStatCode, dtMembers);
                dtSurvival = commonLibBL.GetLICSurvivalBenefits(startDate, endDate, strVMProAgency, poliStatCode, dtMembers, dtLifeAssured);


                // Each survival-benefit row becomes one cash-flow row, with PoliKey fixed at 0 and
                // the group name reused as HeadFullName.
                foreach (DataRow dr in dtSurvival.Rows)
                {
                    dtRow = cashFlowTable.NewRow();
                    dtRow["PoliKey"] = 0;
                    dtRow["PoliNumb"] = dr["PolicyNo"];
                    dtRow["MembID"] = dr["MembId"];
                    dtRow["MembInde"] = dr["MembInde"];
                    // The plan is prefixed, so a Plan value P becomes "LIC - P".
                    dtRow["ProdShorName"] = "LIC - " + dr["Plan"].ToString();
                    dtRow["GrouID"] = dr["GrouId"];
                    dtRow["GrouCode"] = dr["GrouCode"].ToString();
                    dtRow["GrouName"] = dr["GrouName"].ToString();
                    dtRow["HeadFullName"] = dr["GrouName"].ToString();
                    dtRow["ShorName"] = dr["ShorName"].ToString();

                    dtRow["Addr1"] = dr["Addr1"].ToString();
                    dtRow["Addr2"] = dr["Addr2"].ToString();
                    dtRow["Addr3"] = dr["Addr3"].ToString();
                    dtRow["Addr4"] = dr["Addr4"].ToString();
                    dtRow["City"] = dr["City"].ToString();
                    dtRow["PinCode"] = dr["PinCode"];
                    dtRow["BusiEmai"] = dr["BusiEmai"];
                    // Mobile and landline come from the source's business-mobile and
                    // default-telephone columns.
                    dtRow["DefaMobi"] = dr["BusiMobi"];
                    dtRow["HeadDefaLandLine"] = dr["DefaTele"];
                    dtRow["CommDate"] = dr["ComDate"];
                    dtRow["Term"] = dr["Term"];
                    dtRow["PremTerm"] = dr["PremTerm"];
                    dtRow["CashFlowDate"] = dr["InflowDate"];

                    if (Convert.ToDouble(dr["Bonus"]) == 0)
                    {
                        dtRow["NonGauAmount"] = DBNull.Value;
                    }
                    else
                    {
                        dtRow["NonGauAmount"] = Convert.ToDouble(dr["Bonus"]);
                    }

                    // Unlike the VMPro rows below, a zero guaranteed amount is kept here as 0.
                    dtRow["GauAmount"] = Convert.ToDouble(dr["Amount"]);

                    dtRow["CashFlowDesc"] = dr["Remarks"].ToString();

                    cashFlowTable.Rows.Add(dtRow);
                }

                // VMPro rows are considered only when there is at least one maturity-beneficiary
                // member.
                if (dtLifeAssured != null && dtLifeAssured.Rows.Count > 0)
                {
                    // Builds a comma-separated id list by putting the separator before every id
                    // except the first, so ids 12, 45 and 78 give "12,45,78".
                    for (int count = 0; count < dtLifeAssured.Rows.Count; count++)
                    {
                        if (count == 0)
                        {
                            membids.Append(dtLifeAssured.Rows[count]["MembId"]);
                        }
                        else
                        {
                            membids.Append(",");
                            membids.Append(dtLifeAssured.Rows[count]["MembId"]);
                        }
                    }

                    if (vmproAccess != null)
                    {
                        if (vmproRecords != null)
                        {
                            // When the recordset is not empty, it is rewound so the scan starts at
                            // the first record wherever the cursor was.
                            if (!vmproRecords.EOF) vmproRecords.MoveFirst();

                            while (!vmproRecords.EOF)
                            {
                                string policyNo = "";
                                inflowDate = Convert.ToDateTime(vmproRecords.Fields["inflowdt"].Value);

                                // Records dated after endDate are skipped, but the cursor still
                                // advances at the end of the loop body.
                                if (inflowDate <= endDate)
                                {
                                    // The filter is cleared before the new one is set, so the
                                    // lookup runs against the whole recordset; policy 123 gives
                                    // PolicyNo='123', and the fields read next come from the
                                    // current matching record.
                                    tempPayOutGen.Filter = "";
                                    policyNo = Convert.ToString(vmproRecords.Fields["PolicyNo"].Value);
                                    tempPayOutGen.Filter = "PolicyNo='" + policyNo + "'";

                                    dtRow = cashFlowTable.NewRow();
                                    dtRow["PoliKey"] = 0;
                                    dtRow["PoliNumb"] = tempPayOutGen.Fields["PolicyNo"].Value;
                                    dtRow["MembID"] = tempPayOutGen.Fields["Membid"].Value;
                                    dtRow["MembInde"] = tempPayOutGen.Fields["Membinde"].Value;
                                    // The null-conditional keeps a null plan name from throwing;
                                    // the result is just "LIC - ".
                                    dtRow["ProdShorName"] = "LIC - " + tempPayOutGen.Fields["PlanName"].Value?.ToString();
                                    dtRow["GrouCode"] = Convert.ToString(tempPayOutGen.Fields["GroupCode"].Value);
                                    dtRow["GrouName"] = Convert.ToString(tempPayOutGen.Fields["HeadName"].Value);
                                    dtRow["HeadFullName"] = Convert.ToString(tempPayOutGen.Fields["HeadName"].Value);
                                    dtRow["ShorName"] = Convert.ToString(tempPayOutGen.Fields["Name"].Value);
                                    dtRow["BirtDate"] = Convert.ToDateTime(tempPayOutGen.Fields["DOBR"].Value);

                                    dtRow["Addr1"] = Convert.ToString(tempPayOutGen.Fields["Radd1"].Value);
                                    dtRow["Addr2"] = Convert.ToString(tempPayOutGen.Fields["Radd2"].Value);
                                    dtRow["Addr3"] = Convert.ToString(tempPayOutGen.Fields["Radd3"].Value);
                                    dtRow["Addr4"] = tempPayOutGen.Fields["Radd4"].Value;
                                    // VMPro provides no city field, so City is set to an empty
                                    // string.
                                    dtRow["City"] = "";
                                    dtRow["PinCode"] = tempPayOutGen.Fields["Rpin"].Value;
                                    dtRow["PersEmai"] = tempPayOutGen.Fields["Email"].Value;
                                    dtRow["BusiEmai"] = tempPayOutGen.Fields["Email"].Value;
                                    dtRow["DefaMobi"] = tempPayOutGen.Fields["MobiNumb"].Value;
                                    dtRow["HeadDefaLandLine"] = tempPayOutGen.Fields["Ctel"].Value;
                                    dtRow["CommDate"] = tempPayOutGen.Fields["ComDate"].Value;
                                    dtRow["Term"] = tempPayOutGen.Fields["Term"].Value;
                                    dtRow["PremTerm"] = tempPayOutGen.Fields["PremTerm"].Value;
                                    dtRow["CashflowDate"] = vmproRecords.Fields["inflowdt"].Value;

                                    // Bonus and amount are compared as single-precision values and
                                    // a zero becomes DBNull, so amount 0 gives DBNull and amount
                                    // 2500 gives 2500.0.
                                    if (Convert.ToSingle(vmproRecords.Fields["bonus"].Value) == 0)
                                    {
                                        dtRow["NonGauAmount"] = DBNull.Value;
                                    }
                                    else
                                    {
                                        dtRow["NonGauAmount"] = Convert.ToSingle(vmproRecords.Fields["bonus"].Value);
                                    }

                                    if (Convert.ToSingle(vmproRecords.Fields["amount"].Value) == 0)
                                    {
                                        dtRow["GauAmount"] = DBNull.Value;
                                    }
                                    else
                                    {
                                        dtRow["GauAmount"] = Convert.ToDouble(vmproRecords.Fields["amount"].Value);
                                    }

                                    dtRow["CashFlowDesc"] = vmproRecords.Fields["Type"].Value;

                                    cashFlowTable.Rows.Add(dtRow);
                                }

                                // Moving to the next record outside the date check is what lets
                                // the loop reach EOF.
                                vmproRecords.MoveNext();
                            }
                        }
                    }
                }

                // The table joins the returned data set only on success; any exception leaves
                // through the catches instead.
                reportDataSource.Tables.Add(cashFlowTable);
            }
            catch (Bralerio.AppServices.Exception.Exception Ex)
            {
                throw Ex;
            }
            catch (System.Exception Ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CashFlowChartBL.GetVMPROData() " + Ex.Message, Ex);
            }

            vmproAccess = null;

            return reportDataSource;
        }

        //This method is used to fill the vmpro data with the real data
        private DataSet FillVmproData(DataSet vmproDataSet, DataSet CashFlowChartDataSet)
        {
            // When the source has no tables, the target is returned untouched; otherwise the
            // source needs a poliCashFlowDeta table and the target a CashFlowChartData table.
            if (vmproDataSet.Tables.Count != 0)
            {
                foreach (DataRow dr in vmproDataSet.Tables["poliCashFlowDeta"].Rows)
                {
                    // ImportRow copies each row and leaves the source table unchanged; the target
                    // data set is changed in place and also returned.
                    CashFlowChartDataSet.Tables["CashFlowChartData"].ImportRow(dr);
                }
            }

            return CashFlowChartDataSet;
        }

        //This method is used to create ProcessReportData DAL Instance
        private void CreateDALInstance()
        {
            try
            {
                // Only the first call builds the DAL, using the InsurenceRe report kind and the
                // current datalib; later calls reuse it.
                if (iProcessReportData == null)
                {
                    iProcessReportData = Bralerio.AppServices.DataAccess.DALFactory.VMGold.MI.MIREClientDALFactory.GetMIREClientDAL(Bralerio.Shared.VMGold.MI.REClient.InsurenceRe, datalib);
                }
            }
            catch (Bralerio.AppServices.Exception.Exception Ex)
            {
                throw Ex;
            }
            catch (System.Exception Ex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CashFlowChartBL.ProcessData() " + Ex.Message, Ex);
            }
        }
    }
}
