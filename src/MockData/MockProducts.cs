/*
 * Builds three fixed sample products keyed by string and exposes them through a WPF
 * CollectionViewSource, so bindings can show sample items without real product data.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace CustomBA.MockData
{
    public class MockProducts
    {
        public CollectionViewSource VisibleProducts { get; set; }
        public MockProducts()
        {
            Dictionary<String, MockProduct> fakeProducts = new Dictionary<string, MockProduct>();

            fakeProducts.Add("test1", new MockProduct("product enabled checked", true, true));
            fakeProducts.Add("test2", new MockProduct("product disabled checked", false, true));
            fakeProducts.Add("test3", new MockProduct("product disabled not checked", false, false));

            this.VisibleProducts = new CollectionViewSource();
            // Because the source is a dictionary, the view lists KeyValuePair entries, so item
            // bindings must reach the product through Value.
            this.VisibleProducts.Source = fakeProducts;
        }
    }
}
