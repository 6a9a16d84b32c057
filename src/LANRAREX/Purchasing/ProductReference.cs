namespace LANRAREX.Purchasing
{
    /// <summary>
    /// A credit package registered with the store: its server id and the credits it tops up.
    /// </summary>
    public class ProductReference
    {
        public string package_id;
        public ProductIdentifier product_id = ProductIdentifier.Credit;
        public int topup_amount;

        public ProductReference(string name, string description, string id, string store_id, string telco_keyword, string price, int topup, string store_id_google, string store_id_apple)
        {
            package_id = id;
            topup_amount = topup;
        }
    }
}
