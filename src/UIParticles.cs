using System.Collections.Generic;
using UnityEngine;
using App;

/// <summary>
/// A pool of star particles that twinkle over the screen while play goes on
/// </summary>
public class UIParticles : MonoBehaviour {

	/// <summary>
	/// Self-instance
	/// </summary>
	public static UIParticles instance;

	/// <summary>
	/// All the stars of the pool
	/// </summary>
	public List<StarParticle> particles = new List<StarParticle> ();

	/// <summary>
	/// Time between two stars
	/// </summary>
	[SerializeField]
	private float interval = 0.3f;

	/// <summary>
	/// Stars not fading now
	/// </summary>
	private readonly List<StarParticle> freeParticles = new List<StarParticle> ();

	private void Awake () {
		instance = this;
		freeParticles.AddRange (particles);
	}

	public void StartUIParticles () {
		CancelInvoke ("NextParticle");
		InvokeRepeating ("NextParticle", 0f, interval);
	}

	/// <summary>
	/// Stops new stars and clears the ones on screen
	/// </summary>
	public void StopUIParticles () {
		CancelInvoke ("NextParticle");
		foreach (StarParticle particle in particles) {
			particle.StopFade ();
		}
		freeParticles.Clear ();
		freeParticles.AddRange (particles);
	}

	/// <summary>
	/// Gives a star back to the pool
	/// </summary>
	public void Free (StarParticle particle) {
		freeParticles.Add (particle);
	}

	private void NextParticle () {
		if (freeParticles.Count > 0) {
			StarParticle particle = freeParticles [0];
			freeParticles.RemoveAt (0);
			particle.FadeOnce ();
		}
	}
}
