namespace Model
{
    /// <summary>
    /// App Store product codes: the shared product table of Purchaser.IAPProductDesc.
    /// </summary>
    public class IAPIOSDesc : Purchaser.IAPProductDesc
    {
        public override string GetCode(Purchaser.IAPProduct product)
        {
            return pairSet.GetValue(product);
        }

        public override Purchaser.IAPProduct GetCode(string product)
        {
            return pairSet.GetKey(product);
        }
    }

    /// <summary>
    /// Google Play product codes: the shared product table of Purchaser.IAPProductDesc.
    /// </summary>
    public class IAPAndroidDesc : Purchaser.IAPProductDesc
    {
        public override string GetCode(Purchaser.IAPProduct product)
        {
            return pairSet.GetValue(product);
        }

        public override Purchaser.IAPProduct GetCode(string product)
        {
            return pairSet.GetKey(product);
        }
    }
}
