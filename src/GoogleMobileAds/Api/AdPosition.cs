namespace GoogleMobileAds.Api
{
	/// <summary>
	/// AdPosition is an enumerated datatype that represents the positioning of a banner ad.
	/// </summary>
	public enum AdPosition
	{
		/// <summary>
		/// Positions the banner ad at the top of the screen.
		/// </summary>
		Top = 0,

		/// <summary>
		/// Positions the banner ad at the bottom of the screen.
		/// </summary>
		Bottom = 1,

		/// <summary>
		/// Positions the banner ad at the upper left corner of the screen.
		/// </summary>
		TopLeft = 2,

		/// <summary>
		/// Positions the banner ad at the upper right corner of the screen.
		/// </summary>
		TopRight = 3,

		/// <summary>
		/// Positions the banner ad at the lower left corner of the screen.
		/// </summary>
		BottomLeft = 4,

		/// <summary>
		/// Positions the banner ad at the lower right corner of the screen.
		/// </summary>
		BottomRight = 5,

		/// <summary>
		/// Positions the banner ad in the center of the screen.
		/// </summary>
		Center = 6
	}
}
