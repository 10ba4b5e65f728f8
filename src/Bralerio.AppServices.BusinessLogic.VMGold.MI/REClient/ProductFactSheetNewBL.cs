/*
 * Assembles the report members for a product fact sheet with a different set of sections.
 * ProcessData creates the DAL object for the ZalreLia client on first use and fetches one data
 * set. If that data set contains any table, it returns a main report followed by ten subreports,
 * from ProductHealthFeatures to ProductBoundaryConditions, all sharing that data set; the list is
 * the same whatever ReportType is passed.
 */
using System;
using Bralerio.Shared.Report;
using Bralerio.Shared.DataAccess;
using System.Data;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MI;
using Bralerio.Shared.VMGold.MI;


namespace Bralerio.AppServices.BusinessLogic.VMGold.MI
{
    public class ProductFactSheetNewBL
    {
        #region Enumerators
        enum ReportType : byte
        {
            Snapshot = 1,
            CompetitionTrack = 2
        }
        #endregion

        /// <summary>
        /// Null until the first ProcessData call creates it through CreateDALInstance.
        /// </summary>
        IProcessReportData iProcessReportData = null;
        DataLib dataLib = null;

        #region Constructors

        /// <summary>
        /// The only constructor, so every instance carries the DataLib that is handed to the DAL
        /// factory.
        /// </summary>
        public ProductFactSheetNewBL(DataLib dataLibrary)
        {
            this.dataLib = dataLibrary;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns an empty DataMembers if the DAL data set has no tables, otherwise eleven members
        /// in a fixed order.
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


            // The unboxing cast requires the parameter to hold a boxed byte or ReportType;
            // anything else throws InvalidCastException before any member is added.
            ReportType tmpType = (ReportType)parameters.Item("ReportType").Value;

            // Tables are counted, not rows, so empty tables still produce the full member list.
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

                //Product health features data
                dataMember.DataSource = tmpDataSet;
                // Each subreport is given the same data set instance as the main report.
                dataMember.ReportName = "ProductHealthFeatures";
                dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                dataMembers.Add(dataMember);

                //Riders data
                dataMember = new DataMember();

                dataMember.DataSource = tmpDataSet;
                dataMember.ReportName = "Riders";
                dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                dataMembers.Add(dataMember);

                //ProductFeatures data
                dataMember = new DataMember();

                dataMember.DataSource = tmpDataSet;
                dataMember.ReportName = "ProductFeatures";
                dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                dataMembers.Add(dataMember);

                //FundManagementCharges data
                dataMember = new DataMember();

                dataMember.DataSource = tmpDataSet;
                dataMember.ReportName="FundManagementCharges";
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


                //Other Charges
                dataMember = new DataMember();

                dataMember.DataSource = tmpDataSet;
                dataMember.ReportName = "OtherChargesData";
                dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                dataMembers.Add(dataMember);

                //Benefit
                dataMember = new DataMember();

                dataMember.DataSource = tmpDataSet;
                dataMember.ReportName = "ProductBenefits";
                dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                dataMembers.Add(dataMember);

                //Terms
                dataMember = new DataMember();

                dataMember.DataSource = tmpDataSet;
                dataMember.ReportName = "ProductTerms";
                dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                dataMembers.Add(dataMember);

                //Boundary Conditions
                dataMember = new DataMember();

                dataMember.DataSource = tmpDataSet;
                dataMember.ReportName = "ProductBoundaryConditions";
                dataMember.ReportObjectType = ReportObjectType.SubReportObject;

                dataMembers.Add(dataMember);

                #endregion
            }

            // Never null, even when the data set has no tables.
            return dataMembers;
        }

        /// <summary>
        /// Creates the DAL object once per instance; factory exceptions propagate unwrapped.
        /// </summary>
        private void CreateDALInstance()
        {
            if (iProcessReportData == null)
                this.iProcessReportData = MIREClientDALFactory.GetMIREClientDAL(REClient.ZalreLia, this.dataLib);
        }

        #endregion
    }
}
