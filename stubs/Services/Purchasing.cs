// Stand-in for Unity IAP's product types (UnityEngine.Purchasing); there is no store here and nothing grants a purchase.
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; }
        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public enum PurchaseFailureReason { PurchasingUnavailable }
}
