using Simple.FileFunctions;

namespace Simple.Workflow
{
    /// <summary>
    /// OEM branding of the texts shown to users.
    /// </summary>
    public static class AppBranding
    {
        private const string ProductName = "SimpleIndex";

        /// <summary>The text with the product's name replaced by its OEM name.</summary>
        public static string Rebrand(string text)
        {
            return text.Replace(ProductName, Reg32.GetOEMName(ProductName));
        }
    }
}
