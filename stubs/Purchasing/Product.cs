// Stands in for Unity IAP: UnityEngine.Purchasing.Product, ProductDefinition, PayoutDefinition and PayoutType (what a product pays out).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum PayoutType
    {
        Currency,
        Item
    }

    public class PayoutDefinition
    {
        public PayoutDefinition(PayoutType type, string subtype, double quantity, string data = "")
        {
            this.type = type;
            this.subtype = subtype;
            this.quantity = quantity;
            this.data = data;
        }

        public PayoutType type { get; }
        public string subtype { get; }
        public double quantity { get; }
        public string data { get; }
    }

    public class ProductDefinition
    {
        private readonly PayoutDefinition[] payoutList;

        public ProductDefinition(string id, params PayoutDefinition[] payouts)
        {
            // This stub ignores the id and keeps none, unlike Unity IAP, whose ProductDefinition
            // stores it as its id property.
            payoutList = payouts;
        }

        public IEnumerable<PayoutDefinition> payouts => payoutList;

        // The first payout, or null when the product pays none.
        public PayoutDefinition payout => payoutList.FirstOrDefault();
    }

    public class Product
    {
        public Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; }
    }
}
