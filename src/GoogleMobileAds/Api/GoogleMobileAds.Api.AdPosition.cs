namespace GoogleMobileAds.Api
{
    
    
    /// <summary>
    /// Ad Position.
    /// </summary>
    public enum AdPosition
    {
        
        /// <summary>
        /// Ad is at the Top Center.
        /// </summary>
        Top,
        
        /// <summary>
        /// Ad is at the bottom center.
        /// </summary>
        Bottom,
        
        /// <summary>
        /// Ad is at the Top Left
        /// </summary>
        TopLeft,
        
        /// <summary>
        /// Ad is at the Top Right
        /// </summary>
        TopRight,
        
        /// <summary>
        /// Ad is at the Bottom Left
        /// </summary>
        BottomLeft,
        
        /// <summary>
        /// Ad is at the Bottom Right
        /// </summary>
        BottomRight,
        
        /// <summary>
        /// Ad is in the Center of the screen.
        ///
        /// <para> This is only supported with banners.</para>
        /// </summary>
        Center,
    }
}
