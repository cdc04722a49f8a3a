namespace Taldeto {
    /// <summary>
    /// Stores the owner information for a device, as well as a bit that
    /// marks if it should be displayed at power up.
    /// </summary>
    public struct OwnerInformation {
        public string Name;
        public string Company;
        public string Address;
        public string WorkCC;
        public string WorkAC;
        public string WorkPhone;
        public string HomeCC;
        public string HomeAC;
        public string HomePhone;
        /// <summary>
        /// Turns display of the owner fields at power up on or off.
        /// </summary>
        public bool ShowOwnerOnPowerUp;
        public string Notes;
        /// <summary>
        /// Turns display of Notes at power up on or off, apart from ShowOwnerOnPowerUp.
        /// </summary>
        public bool ShowNotesOnPowerUp;
    }
} // namespace Taldeto
