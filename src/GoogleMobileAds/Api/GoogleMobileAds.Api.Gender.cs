namespace GoogleMobileAds.Api
{
    
    
    /// <summary>
    /// Gender enum.
    /// 
    /// <para> <b>Note:</b> The setting matches the values of the Google ad SDKS. </para>
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Gender is unknown.
        /// </summary>
        Unknown,
        
        /// <summary>
        /// Male gender.
        /// </summary>
        Male,
        
        /// <summary>
        /// Female gender.
        /// </summary>
        Female,
    }
}
