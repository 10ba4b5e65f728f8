/*
 * Assembles the report members for a product fact sheet. ProcessData creates the DAL object for
 * the OBTERO client on first use, fetches one data set, and, if that data set has any table, lists
 * a main report and eight subreports that all share it. The ReportType parameter decides whether
 * two more subreports are added: only Snapshot adds MortalityCharges and ProdAdditionalDetails.
 */
using System;
using Bralerio.Shared.Report;
using Bralerio.Shared.DataAccess;
using System.Data;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MI;
using Bralerio.Shared.VMGold.MI;


namespace Bralerio.AppServices.BusinessLogic.VMGold.MI
{
    public class ProductFactSheetBL
    {
        #region Enumerators
        /// <summary>
        /// These values must match the ReportType parameter, which is unboxed straight into this
        /// byte-based enum.
        /// </summary>
        enum ReportType : byte
        {
            Snapshot = 1,
            CompetitionTrack = 2
        }
        #endregion

        /// <summary>
        /// Stays null until CreateDALInstance runs, then is reused for every later call on this
        /// instance.
        /// </summary>
        IProcessReportData iProcessReportData = null;
        /// <summary>
        /// Passed to the DAL factory; the parameterless constructor leaves it null.
        /// </summary>
        DataLib dataLib = null;

        #region Constructors
        public ProductFactSheetBL()
        { }
        public ProductFactSheetBL(DataLib dataLibrary)
        {
            // Supplies the data library the factory uses when the DAL object is created.
            this.dataLib = dataLibrary;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Creates the DAL object only once per instance; unlike PremiumCalendarBL, it lets any
        /// factory exception propagate unwrapped.
        /// </summary>
        private void CreateDALInstance()
        {
            // Change REClient Name here
            if (iProcessReportData == null)
                this.iProcessReportData = MIREClientDALFactory.GetMIREClientDAL(REClient.OBTERO, this.dataLib);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns an empty DataMembers when the DAL data set has no tables; otherwise it returns
        /// nine or eleven members, all pointing at the same data set.
        /// </summary>
        public DataMembers ProcessData(ProcessParameters parameters)
        {
            DataSet tmpDataSet = null;
            DataMembers dataMembers = null;
            DataMember dataMember = null;

            ////Instantiate DAL Object
            CreateDALInstance();

            ////Call to DAL 
            tmpDataSet = this.iProcessReportData.ProcessReportData(parameters);


            ////Initializing Objects
            dataMembers = new DataMembers();
            dataMember = new DataMember();

            //Identifying the report type
            ReportType tmpType = (ReportType)parameters.Item("ReportType").Value;

            // The ReportType value above is unboxed, so it must hold a boxed byte or ReportType,
            // or an InvalidCastException is thrown. Only the table count is checked here, so a
            // data set whose tables are all empty still gets every member.
            if (tmpDataSet.Tables.Count != 0)
            {
                #region Main Report
                //Main report
                dataMember.DataSource = tmpDataSet;
                dataMember.ReportName = "MainReport";
                dataMember.ReportObjectType = ReportObjectType.MainReportObject;

                dataMembers.Add(dataMember);

                //Sub Reports- Start
                dataMember = new DataMember();

                //Ridersdata
                dataMember.DataSource = tmpDataSet;
                // Each subreport gets the same data set instance as the main report, not a
                // separate copy.
                dataMember.ReportName = "Rider";
                dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                dataMembers.Add(dataMember);

                //Fund data
                dataMember = new DataMember();

                dataMember.DataSource = tmpDataSet;
                dataMember.ReportName = "Fund";
                dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                dataMembers.Add(dataMember);

                //Modal Factors data
                dataMember = new DataMember();

                dataMember.DataSource = tmpDataSet;
                dataMember.ReportName = "PremiumModes";
                dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                dataMembers.Add(dataMember);

                //Cashflow rules
                dataMember = new DataMember();

                dataMember.DataSource = tmpDataSet;
                dataMember.ReportName = "CashFlowRules";
                dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                dataMembers.Add(dataMember);

                //Product Description
                dataMember = new DataMember();

                dataMember.DataSource = tmpDataSet;
                dataMember.ReportName = "ProductDescription";
                dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                dataMembers.Add(dataMember);

                //Product Group
                dataMember = new DataMember();

                dataMember.DataSource = tmpDataSet;
                dataMember.ReportName = "ProductGroup";
                dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                dataMembers.Add(dataMember);

                //Premium Allocation Charges
                dataMember = new DataMember();

                dataMember.DataSource = tmpDataSet;
                dataMember.ReportName = "PremiumAllocationCharges";
                dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                dataMembers.Add(dataMember);

                //Policy Admin Charges
                dataMember = new DataMember();

                dataMember.DataSource = tmpDataSet;
                dataMember.ReportName = "PolicyAdminCharges";
                dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                dataMembers.Add(dataMember);

                #endregion

                #region For the case of snapshort, add mortality count
                // Any value other than Snapshot, including CompetitionTrack, ends the list after
                // PolicyAdminCharges.
                if (tmpType == ReportType.Snapshot)
                {
                    //Mortality Charges
                    dataMember = new DataMember();

                    dataMember.DataSource = tmpDataSet;
                    dataMember.ReportName = "MortalityCharges";
                    dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                    dataMembers.Add(dataMember);

                    //Additional product details
                    dataMember = new DataMember();

                    dataMember.DataSource = tmpDataSet;
                    dataMember.ReportName = "ProdAdditionalDetails";
                    dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                    dataMembers.Add(dataMember);

                }
                #endregion
            }

            // Never null, even when the data set has no tables.
            return dataMembers;
        }
        #endregion
    }
}
