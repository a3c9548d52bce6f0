namespace CustomBA.MockData
{
    /// <summary>
    /// Design-time twin of a row on the products page: the name, whether its tick box can be
    /// changed, and whether it is ticked.
    /// </summary>
    public class MockProduct
    {
        public string Name { get; private set; }
        public bool Enabled { get; private set; }
        public bool Checked { get; set; }

        public MockProduct(string name, bool enabled, bool _checked)
        {
            Name = name;
            Enabled = enabled;
            Checked = _checked;
        }
    }
}
