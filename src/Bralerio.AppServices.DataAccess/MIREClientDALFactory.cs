/*
 * Picks the data-access class that fills a report's DataSet and passes it the caller's DataLib.
 * The two fact-sheet reports share ProductFactSheetDAL and differ only in their ordered section
 * names.
 */
using Bralerio.AppServices.DataAccess.VMGold.MI;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold.MI;

namespace Bralerio.AppServices.DataAccess.DALFactory.VMGold.MI
{
    public static class MIREClientDALFactory
    {
        //Returns the DAL of the report
        public static IProcessReportData GetMIREClientDAL(REClient reClient, DataLib datalib)
        {
            switch (reClient)
            {
                case REClient.CashFlowChart:
                    return new CashFlowChartDAL(datalib);
                case REClient.Insurence:
                    return new PolicyCurrentStatusDAL(datalib);
                case REClient.InsurenceRe:
                    return new InsuranceSummaryDAL(datalib);
                case REClient.OBTERO:
                    // Each name is both the ProdFactShee.Section value queried and the name of its
                    // table, which follows the Product table in this order.
                    return new ProductFactSheetDAL(datalib, "Rider", "Fund", "PremiumModes", "CashFlowRules", "ProductDescription", "ProductGroup",
                        "PremiumAllocationCharges", "PolicyAdminCharges", "MortalityCharges", "ProdAdditionalDetails");
                case REClient.ZalreLia:
                    return new ProductFactSheetDAL(datalib, "ProductHealthFeatures", "Riders", "ProductFeatures", "FundManagementCharges", "PremiumAllocationCharges",
                        "PolicyAdminCharges", "OtherChargesData", "ProductBenefits", "ProductTerms", "ProductBoundaryConditions");
                // Any value not matched above, whether AMP or an integer cast to REClient that is
                // not a named member, gets the premium calendar.
                default: //REClient.AMP
                    return new PremiumCalendarDAL(datalib);
            }
        }
    }
}
