  /*
   * Builds the data for a premium calendar report over one financial year, which runs from 1 April
   * to 31 March. ProcessData gets the data access object through CreateDALInstance and fetches the
   * policy data set. When ShowLicData is set, it expands each license row's PremMont month mask
   * into dated installment rows, using GetEOM. IntializeCalendarTable then creates an empty
   * month-column table, and GenerateCalendar fills one row of it per detail row. Both tables go
   * into one data set shared by the main report and three subreports, and no report member is
   * returned when there are no detail rows.
   */
  using System;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.Report;
using System.Data;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MI;
using Bralerio.AppServices.Exception;
using Bralerio.Shared.VMGold.MI;
namespace Bralerio.AppServices.BusinessLogic.VMGold.MI
{
    public class PremiumCalendarBL
    {
        /// <summary>
        /// Created lazily by CreateDALInstance on the first ProcessData call, then reused by later
        /// calls on the same instance.
        /// </summary>
        IProcessReportData iProcessReportData = null;
        /// <summary>
        /// Passed to the DAL factory; the parameterless constructor leaves it null, and that null
        /// is what the factory then receives.
        /// </summary>
        DataLib datalib = null;

        public PremiumCalendarBL()
        {
        }
        /// <summary>
        /// Supplies the data library that CreateDALInstance hands to the factory.
        /// </summary>
        public PremiumCalendarBL(DataLib datalibrary)
        {
            this.datalib = datalibrary;
        }

        /// <summary>
        /// Processing policy details related to premium calendar
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public DataMembers ProcessData(ProcessParameters parameters)
        {
            DataSet calendarDataSet = null, policySet = null;
            DataTable tmpPremCalDataTable = new DataTable("PremCalenData");
            DataMembers dataMembers = null;
            DataMember dataMember = null;

            //Instantiate the DAL Object.
            CreateDALInstance();

            //Variables
            int dueYear = 0, tmpYear = 0;

            //Call to DAL 
            policySet = this.iProcessReportData.ProcessReportData(parameters);

            //Retrieve the financial year for the given month
            //the financial year starts on 1st April of the given year
            //till the end of March of the succeeding year
            tmpYear = System.Convert.ToInt32(parameters.Item("FinancialYear").Value.ToString());

            #region License Details  Processing
            //Get only policy/contract details
            //Options to toggle the generation of premium calendar for Vmpro
            //we add the V to the policy table only if the ShoLicDetail is selected from the UI
            tmpPremCalDataTable = policySet.Tables["PremCalenData"].Copy();

            // License rows are added only when the ShowLicData parameter converts to true;
            // otherwise the detail table holds just the copied PremCalenData rows, whose DueDate
            // values GenerateCalendar uses as delivered.
            if (System.Convert.ToBoolean(parameters.Item("ShowLicData").Value) == true)
            {

                // A data set without a PremCalenDataVmpro table adds no license rows instead of
                // failing.
                if (policySet.Tables["PremCalenDataVmpro"] != null)
                {
                    // Each license row can yield up to twelve detail rows, one per marked month;
                    // the same source row gets a new DueDate and is imported each time.
                    foreach (DataRow dr in policySet.Tables["PremCalenDataVmpro"].Rows)
                    {
                        //Generate the calendar as per the premium due dates
                        for (int monthIndex = 0; monthIndex <= 11; monthIndex++)
                        {
                            // PremMont is read as a month mask where position 0 is January and
                            // position 11 is December, and a '*' marks a month with an installment
                            // due. For example "*..*..*..*.." marks January, April, July and
                            // October. A mask shorter than twelve characters leaves the later
                            // months unmarked, and characters past the twelfth are never read.
                            int premDates = dr["PremMont"].ToString().Length;
                            int dueMonth = monthIndex + 1;
                            if (monthIndex < premDates)
                            {
                                if (dr["PremMont"].ToString().Substring(monthIndex, 1) == "*")
                                {
                                    //Identify if the due date belongs to the succeding year in the financial year
                                    //if the cal for jan,feb,mar is requested.

                                    if (dueMonth < 4)
                                    {
                                        // Months 1 to 3 lie in the calendar year after the one the
                                        // financial year starts in: with FinancialYear 2023, a
                                        // January mark becomes January 2024, while an April mark
                                        // stays in April 2023.
                                        dueYear = tmpYear + 1;
                                    }
                                    else
                                    {
                                        dueYear = tmpYear;
                                    }

                                    //If the commencement day is greater than the EOM then use EOM to calculate
                                    //decides on mounthly dates only, in case of license premiums, since there are no
                                    //quarterly dates
                                    DateTime eom = new DateTime(dueYear, dueMonth, 1);

                                    // GetEOM turns the first of the due month into its last day;
                                    // that day number is what the commencement day is clamped to
                                    // below.
                                    eom = this.GetEOM(eom);

                                    // The due day is the commencement day, capped at the month's
                                    // last day. A policy commenced on the 31st falls due on 30
                                    // April, on 29 February 2024 and on 28 February 2023.
                                    if (Convert.ToDateTime(dr["CommDate"]).Day > eom.Day)
                                    {
                                        // Both branches build the due date as day/month/year text
                                        // and parse it; only the day differs, the month end here
                                        // and the commencement day in the other branch.
                                        eom = System.Convert.ToDateTime(eom.Day.ToString() + "/" + dueMonth.ToString() + "/" + dueYear.ToString());
                                    }
                                    else
                                    {
                                        //get the correct year to calculate the due date
                                        eom = System.Convert.ToDateTime(System.Convert.ToDateTime(dr["CommDate"]).Day.ToString() + "/" + dueMonth.ToString() + "/" + dueYear.ToString());
                                    }
                                    //Apply also a condition to include only those dates, that fall
                                    //within the chosen financial year even if the comm. date falls short

                                    if (eom >= System.Convert.ToDateTime("01/04/" + tmpYear.ToString()) && eom < System.Convert.ToDateTime("01/04/" + System.Convert.ToString(tmpYear + 1)))
                                    {
                                        // The enclosing check keeps dates in [1 April
                                        // FinancialYear, 1 April FinancialYear+1). This one drops
                                        // installments dated before the commencement date itself,
                                        // so a policy commenced on 15 June 2023 gets no April or
                                        // May 2023 rows.
                                        if (eom >= System.Convert.ToDateTime(dr["CommDate"]))
                                        {
                                            dr["DueDate"] = eom;
                                            // ImportRow copies the row's current values, so each
                                            // imported row keeps its own DueDate even though dr is
                                            // overwritten on the next marked month; dr itself ends
                                            // up holding the last due date it was given.
                                            tmpPremCalDataTable.ImportRow(dr);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            #region Structuring of Calendar Data
            //Structure the policy data according to the month wise calendar initialized
            DataTable calendarMonthWiseTable = null;
            // Creates the empty month-column table through the ref parameter; it must exist before
            // GenerateCalendar adds rows to it.
            IntializeCalendarTable(ref calendarMonthWiseTable);

            // Every detail row, including the imported license rows, becomes one calendar row with
            // its installment placed under the column of its due month.
            GenerateCalendar(tmpPremCalDataTable, ref calendarMonthWiseTable);
            #endregion

            #region Package data into the final data set for returning
            //Packaging of calendar data into the result set to process the report
            calendarDataSet = new DataSet("REpremCalenDataSet");
            // The detail table was produced by Copy, so it belongs to no data set and can be added
            // to the new one. The renames set the table names that every report member sees inside
            // REpremCalenDataSet.
            tmpPremCalDataTable.TableName = "REPremCalenData";

            calendarDataSet.Tables.Add(tmpPremCalDataTable);

            // Renamed from PremiumCalendarData, the name given at creation, to
            // PremiumCalenderData.
            calendarMonthWiseTable.TableName = "PremiumCalenderData";

            calendarDataSet.Tables.Add(calendarMonthWiseTable);
            #endregion

            #region Process Records
            //Initializing the objects
            dataMembers = new DataMembers();
            dataMember = new DataMember();

            // Only the detail table's row count decides whether anything is reported; with no
            // rows, the returned DataMembers is empty even though the data set was built.
            if (calendarDataSet.Tables["REPremCalenData"].Rows.Count != 0)
            {
                // All four members point at the same calendarDataSet instance: MainReport as the
                // main report object, and FamilyPremChart, MailingLabels and
                // PremiumCalenderMonthwise.rpt as subreports.
                dataMember.DataSource = calendarDataSet;
                dataMember.ReportName = "MainReport";
                dataMember.ReportObjectType = ReportObjectType.MainReportObject;

                dataMembers.Add(dataMember);

                //Pie Chart
                dataMember = new DataMember();

                dataMember.DataSource = calendarDataSet;
                dataMember.ReportName = "FamilyPremChart";
                dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                dataMembers.Add(dataMember);

                dataMember = new DataMember();

                dataMember.DataSource = calendarDataSet;
                dataMember.ReportName = "MailingLabels";
                dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                dataMembers.Add(dataMember);

                dataMember = new DataMember();

                dataMember.DataSource = calendarDataSet;
                dataMember.ReportName = "PremiumCalenderMonthwise.rpt";
                dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                dataMembers.Add(dataMember);

            }
            #endregion

            // Never null: either the four members above or an empty collection.
            return dataMembers;
        }

        #region Private Methods

        /// <summary>
        /// Creates the DAL object for the AMP client only when none exists yet, so repeated
        /// ProcessData calls on one instance share it. Application exceptions pass through
        /// unchanged; any other exception is wrapped in one whose message names ProcessData, the
        /// only caller here, and which keeps the original as its inner exception.
        /// </summary>
        private void CreateDALInstance()
        {
            try
            {
                if (this.iProcessReportData == null)
                    this.iProcessReportData = MIREClientDALFactory.GetMIREClientDAL(REClient.AMP, this.datalib);     // Change REClient Name here
            }
            catch (Bralerio.AppServices.Exception.Exception excep)
            {
                throw excep;
            }
            catch (System.Exception excep)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.PremiumCalendarBL.ProcessData() " + excep.Message, excep);
            }
        }

        /// <summary>
        /// Returns the last day of CalcDate's month at midnight, using the Gregorian leap-year rule
        /// for February. 2024 gives 29 February, 2000 gives 29, and 2100 gives 28 because it is
        /// divisible by 100 but not by 400.
        /// </summary>
        private DateTime GetEOM(DateTime CalcDate)
        {
            int days = 0;
            int month = CalcDate.Month;
            int year = CalcDate.Year;
            int eomday = 0;
            // A DateTime's Month is always between 1 and 12, so the branch below always runs and
            // this initial value is always replaced.
            DateTime EOM = DateTime.Now;

            //find the month and year 
            if (month >= 1 && month <= 12)
            {
                //calculate the number of days for the month=feb, its 29 days in leap year, 28 normal year
                if (((year % 4 == 0) && (year % 100 != 0)) || (year % 400 == 0))
                    days = 29;
                else
                    days = 28;

                // Index 0 is padding, so month numbers 1 to 12 index the array directly.
                int[] DaysInMonth = { 0, 31, days, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

                //get the last day of the month
                eomday = DaysInMonth[month];

                //set the eom for the passed date
                EOM = new DateTime(year, month, eomday);
            }

            return EOM;
        }
        /// <summary>
        /// Turns each detail row into exactly one row of calendarTable, with no merging. A policy
        /// with four installments yields four calendar rows, each with an amount in one month
        /// column only.
        /// </summary>
        private void GenerateCalendar(DataTable policyDetails, ref DataTable calendarTable)
        {
            //Initializing record level variable
            DataRow topLevelRow = null;

            //Exception Handling
            try
            {
                foreach (DataRow row in policyDetails.Rows)
                {
                    // NewRow fills the month columns with their default of 0, which is what the
                    // additions below start from.
                    topLevelRow = calendarTable.NewRow();

                    // A row without a DueDate is still added below, as a row with empty
                    // identifying columns and every month at 0.
                    if (row["DueDate"] != DBNull.Value)
                    {
                        //set the default values for the policy / license of the family
                        topLevelRow["InsuShorName"] = row["InsuShorName"];
                        topLevelRow["PoliNumb"] = row["PoliNumb"];
                        topLevelRow["GrouId"] = row["GrouId"];
                        topLevelRow["GrouCode"] = row["GrouCode"];

                        // The due month picks the column: an installment due 30 April 2023 adds
                        // its InstPrem to PremApril.
                        switch (Convert.ToDateTime(row["DueDate"]).Month)
                        {
                            case 4:
                                // Adding to the current value depends on the zero default set in
                                // IntializeCalendarTable; on this fresh row, the result equals
                                // InstPrem.
                                topLevelRow["PremApril"] = System.Convert.ToDouble(topLevelRow["PremApril"]) + System.Convert.ToDouble(row["InstPrem"]);
                                break;
                            case 5:

                                topLevelRow["PremMay"] = System.Convert.ToDouble(topLevelRow["PremMay"]) + System.Convert.ToDouble(row["InstPrem"]);
                                break;
                            case 6:

                                topLevelRow["PremJune"] = System.Convert.ToDouble(topLevelRow["PremJune"]) + System.Convert.ToDouble(row["InstPrem"]);
                                break;
                            case 7:

                                topLevelRow["PremJuly"] = System.Convert.ToDouble(topLevelRow["PremJuly"]) + System.Convert.ToDouble(row["InstPrem"]);
                                break;
                            case 8:

                                topLevelRow["PremAugust"] = System.Convert.ToDouble(topLevelRow["PremAugust"]) + System.Convert.ToDouble(row["InstPrem"]);
                                break;
                            case 9:

                                topLevelRow["PremSeptember"] = System.Convert.ToDouble(topLevelRow["PremSeptember"]) + System.Convert.ToDouble(row["InstPrem"]);
                                break;
                            case 10:

                                topLevelRow["PremOctober"] = System.Convert.ToDouble(topLevelRow["PremOctober"]) + System.Convert.ToDouble(row["InstPrem"]);
                                break;
                            case 11:
                                topLevelRow["PremNovember"] = System.Convert.ToDouble(topLevelRow["PremNovember"]) + System.Convert.ToDouble(row["InstPrem"]);
                                break;
                            case 12:
                                topLevelRow["PremDecember"] = System.Convert.ToDouble(topLevelRow["PremDecember"]) + System.Convert.ToDouble(row["InstPrem"]);
                                break;
                            case 1:
                                topLevelRow["PremJanuary"] = System.Convert.ToDouble(topLevelRow["PremJanuary"]) + System.Convert.ToDouble(row["InstPrem"]);
                                break;
                            case 2:

                                topLevelRow["PremFebruary"] = System.Convert.ToDouble(topLevelRow["PremFebruary"]) + System.Convert.ToDouble(row["InstPrem"]);
                                break;
                            case 3:

                                topLevelRow["PremMarch"] = System.Convert.ToDouble(topLevelRow["PremMarch"]) + System.Convert.ToDouble(row["InstPrem"]);
                                break;
                        }
                    }
                    calendarTable.Rows.Add(topLevelRow);
                }

                // Marks every added row as Unchanged before the table is packaged.
                calendarTable.AcceptChanges();
            }
            catch
            {
                throw;
            }
            finally
            {
                topLevelRow = null;
            }

        }
        /// <summary>
        /// Creates the month-wise table, with identifying columns followed by twelve double columns
        /// ordered April to March to follow the financial year. Of the identifying columns, only
        /// InsuShorName, PoliNumb, GrouId and GrouCode are filled by GenerateCalendar; the rest
        /// stay null.
        /// </summary>
        private void IntializeCalendarTable(ref DataTable calendarTable)
        {
            calendarTable = new DataTable("PremiumCalendarData");
            calendarTable.Columns.Add("GrouId", typeof(int));
            calendarTable.Columns.Add("GrouCode", typeof(string));

            calendarTable.Columns.Add("MembId", typeof(int));
            calendarTable.Columns.Add("ShorName", typeof(string));

            calendarTable.Columns.Add("InsuId", typeof(int));
            calendarTable.Columns.Add("InsuShorName", typeof(string));

            calendarTable.Columns.Add("PoliKey", typeof(int));
            calendarTable.Columns.Add("PoliNumb", typeof(string));
            calendarTable.Columns.Add("PremEndDate", typeof(DateTime));

            //Installments in order of financial sequence
            calendarTable.Columns.Add("PremApril", typeof(double));
            calendarTable.Columns.Add("PremMay", typeof(double));
            calendarTable.Columns.Add("PremJune", typeof(double));
            calendarTable.Columns.Add("PremJuly", typeof(double));
            calendarTable.Columns.Add("PremAugust", typeof(double));
            calendarTable.Columns.Add("PremSeptember", typeof(double));
            calendarTable.Columns.Add("PremOctober", typeof(double));
            calendarTable.Columns.Add("PremNovember", typeof(double));
            calendarTable.Columns.Add("PremDecember", typeof(double));
            calendarTable.Columns.Add("PremJanuary", typeof(double));
            calendarTable.Columns.Add("PremFebruary", typeof(double));
            calendarTable.Columns.Add("PremMarch", typeof(double));

            //Initialize the default value for all the columns to zero
            //for ease of processing
            calendarTable.Columns["PremApril"].DefaultValue = 0;
            calendarTable.Columns["PremMay"].DefaultValue = 0;
            calendarTable.Columns["PremJune"].DefaultValue = 0;
            calendarTable.Columns["PremJuly"].DefaultValue = 0;
            calendarTable.Columns["PremAugust"].DefaultValue = 0;
            calendarTable.Columns["PremSeptember"].DefaultValue = 0;
            calendarTable.Columns["PremOctober"].DefaultValue = 0;
            calendarTable.Columns["PremNovember"].DefaultValue = 0;
            calendarTable.Columns["PremDecember"].DefaultValue = 0;
            calendarTable.Columns["PremJanuary"].DefaultValue = 0;
            calendarTable.Columns["PremFebruary"].DefaultValue = 0;
            calendarTable.Columns["PremMarch"].DefaultValue = 0;
        }
        #endregion
    }
}
