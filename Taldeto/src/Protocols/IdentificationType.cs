namespace Taldeto.Protocols
{
    /// <summary>
    /// The general types of identifiaction you can gather from a target device
    /// </summary>
    public enum IdentificationType
    {
        #region Members

        /// <summary>The Vendor identifier</summary>
        Vendor = 0,
        /// <summary>The Product identifier</summary>
        Product = 1,
        /// <summary>The Version identifier</summary>
        Version = 2

        #endregion // Members
    } // IdentificationType enum
} // Taldeto.Protocols namespace
