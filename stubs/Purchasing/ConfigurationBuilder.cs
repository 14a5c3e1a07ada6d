// Stand-in for Unity IAP (UnityEngine.Purchasing): the product catalogue a game builds before UnityPurchasing.Initialize.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class MacAppStore
    {
        public const string Name = "MacAppStore";
    }

    /// <summary>Store-specific product ids: the stand-in store needs none, so Add keeps nothing (IEnumerable only
    /// so that a collection initializer can call Add).</summary>
    public class IDs : IEnumerable
    {
        public void Add(string id, params string[] stores)
        {
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            yield break;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> Products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule first)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            Products.RemoveAll(p => p.definition.id == id);
            Products.Add(new Product(id));
            return this;
        }
    }
}
