namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Gender is an enumerated datatype that represents the possible genders an end user
	/// targeted by publishers can have.
	/// </summary>
	public enum Gender
	{
		/// <summary>
		/// Unknown is the default value when not specifying gender for an ad request.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// Male.
		/// </summary>
		Male = 1,

		/// <summary>
		/// Female.
		/// </summary>
		Female = 2
	}
}
