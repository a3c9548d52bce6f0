/*
 * Holds one version per shipped product under fixed JSON keys. The feed's instance carries the
 * offered versions. The local instance passes it to AreUpdatesToInstalledProducts, where
 * IsUpdateAvailable looks each product up in the main model and compares the installed version
 * with the offered one.
 */
using System;
using System.Runtime.Serialization;

namespace CustomBA.FeedContent
{
    [DataContract]
    public class Products
    {
        [DataMember(Name = "core")]
        public Product Core;
        [DataMember(Name = "central")]
        public Product Central;
        [DataMember(Name = "client")]
        public Product Client;
        [DataMember(Name = "editor")]
        public Product Editor;
        [DataMember(Name = "brother32")]
        public Product Brother32;
        [DataMember(Name = "redmon64")]
        public Product Redmon64;
        [DataMember(Name = "emis_proxy")]
        public Product EmisProxy;

        private Content parent;
        private Models.MainModel mainModel;
        public Products(Content _parent, Models.MainModel _mainModel)
        {
            parent = _parent;
            mainModel = _mainModel;
        }

        private void LogMessage(string msg)
        {
            if (mainModel != null)
                mainModel.LogMessage(msg);
        }

        private bool IsUpdateAvailable(Enums.Products id, Product new_product)
        {
            string id_str = id.ToString();
            if (new_product == null)
            {
                LogMessage(String.Format("IsUpdateAvailable {0}, new_product is null so returning false.", id_str));
                return false;
            }

            bool result = false;
            Models.Product current_product;
            if (mainModel.TryGetProduct(id_str, out current_product))
            {
                if (current_product.InstalledVersion != null)
                {
                    LogMessage(String.Format("IsUpdateAvailable {0}, CurrentVersion={1}, NewVersion = {2}", current_product.Name, current_product.InstalledVersion, new_product.Version));
                    result = current_product.InstalledVersion < new_product.Version;
                }
                else
                {
                    LogMessage(String.Format("Unable to obtain version number for product \"{0}\".", id));
                }
            }
            else
            {
                LogMessage(String.Format("Unable to find product \"{0}\".", id));
            }
            return result;
        }

        public bool AreUpdatesToInstalledProducts(Products new_products)
        {
            // The || chain stops at the first product with an update, so later products are
            // neither checked nor logged.
            return IsUpdateAvailable(Enums.Products.core, new_products.Core)
                || IsUpdateAvailable(Enums.Products.central, new_products.Central)
                || IsUpdateAvailable(Enums.Products.client, new_products.Client)
                || IsUpdateAvailable(Enums.Products.editor, new_products.Editor)
                || IsUpdateAvailable(Enums.Products.brother32, new_products.Brother32)
                || IsUpdateAvailable(Enums.Products.redmon64, new_products.Redmon64)
                || IsUpdateAvailable(Enums.Products.emis_proxy, new_products.EmisProxy);
        }
    }
}
