namespace GoogleMobileAds.Api {
    /// <summary>
    /// Specifies a user's gender.
    /// </summary>
    public enum Gender {
        /// <summary>
        /// Unknown Gender.
        /// </summary>
        Unknown,

        /// <summary>
        /// Male Gender.
        /// </summary>
        Male,

        /// <summary>
        /// Female Gender.
        /// </summary>
        Female
    }
}
