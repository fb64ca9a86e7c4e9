// Stand-in for Unity IAP's Product, ProductDefinition, ProductType and ProductCollection.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Only Consumable exists here; Unity IAP also defines NonConsumable and Subscription.
    /// </summary>
    public enum ProductType
    {
        Consumable,
    }

    public class ProductDefinition
    {
        /// <summary>
        /// The type argument is dropped here, unlike Unity IAP, which keeps it in a type property.
        /// </summary>
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }

        public string id { get; private set; }

        public string storeSpecificId { get; private set; }

        // Definitions are the same product when their ids are.
        public override bool Equals(object obj)
        {
            var other = obj as ProductDefinition;
            return other != null && other.id == id;
        }

        public override int GetHashCode()
        {
            return id == null ? 0 : id.GetHashCode();
        }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; private set; }

        public bool hasReceipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> _all = new List<Product>();

        public Product[] all
        {
            get { return _all.ToArray(); }
        }

        public Product WithID(string id)
        {
            foreach (Product product in _all)
            {
                if (product.definition.id == id)
                {
                    return product;
                }
            }
            return null;
        }

        internal void Add(Product product)
        {
            _all.Add(product);
        }
    }
}
