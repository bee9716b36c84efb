using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Helpers shared by the scripts
/// </summary>
public static class AppHelper {

	/// <summary>
	/// Color from hex digits "RRGGBB" or "RRGGBBAA"; without the alpha digits the color is opaque
	/// </summary>
	/// <param name="hex">Hex digits without '#'</param>
	public static Color HexToColor (string hex) {
		float r = byte.Parse (hex.Substring (0, 2), NumberStyles.HexNumber) / 255f;
		float g = byte.Parse (hex.Substring (2, 2), NumberStyles.HexNumber) / 255f;
		float b = byte.Parse (hex.Substring (4, 2), NumberStyles.HexNumber) / 255f;
		float a = hex.Length >= 8 ? byte.Parse (hex.Substring (6, 2), NumberStyles.HexNumber) / 255f : 1f;
		return new Color (r, g, b, a);
	}

	/// <summary>
	/// Returns <code>true</code> while the pointer is over a UI element, so a tap on a button is not
	/// taken as a tap on the play field
	/// </summary>
	public static bool IsPointerOverUIObject () {
		return EventSystem.current.IsPointerOverGameObject ();
	}
}
