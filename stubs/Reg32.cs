// Stand-in for Reg32 of the maker's utility library (namespace Simple.FileFunctions), which cannot be had here.
// This machine has no OEM branding, so every product keeps its own name.
namespace Simple.FileFunctions
{
    public static class Reg32
    {
        /// <summary>The OEM brand name for the given product; without OEM branding, the product's own name.</summary>
        public static string GetOEMName(string product)
        {
            return product;
        }
    }
}
