using UnityEngine;

/// <summary>
/// The walls of the play field; the end animation lets them fall (its Rigidbody and ConstantForce)
/// </summary>
public class Walls : MonoBehaviour {

	/// <summary>
	/// Self-instance
	/// </summary>
	public static Walls instance;

	private void Awake () {
		instance = this;
	}
}
