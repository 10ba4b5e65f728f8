namespace Bralerio.Shared.VMGold.MI
{
    //The report whose DAL the factory returns
    public enum REClient
    {
        InsurenceRe,
        Insurence,
        CashFlowChart,
        OBTERO,
        ZalreLia,
        AMP
    }

    //Product groups of ProdCate.ProdGrouId; NEFP is the annuity/pension group
    public enum ProductCategory : byte
    {
        NEFP = 1
    }

    //Insurers whose policies VMPro keeps, by their LookUpID
    public enum VMProInsurer
    {
        LIC = 1
    }
}

namespace Bralerio.Shared.VMGold.MI.Common
{
}
