using UnityEngine;

namespace MoreMountains.NiceVibrations
{	
	/// <summary>
	/// This enum lists the different types of haptics supported by the asset
	/// </summary>
	public enum HapticTypes
	{
		/// <summary>
		/// Values are implicit from zero, so reordering or inserting entries changes their integer
		/// values.
		/// </summary>
		Selection,
		Success,
		Warning,
		Failure,
		LightImpact,
		MediumImpact,
		HeavyImpact,
		None
	}	
}
