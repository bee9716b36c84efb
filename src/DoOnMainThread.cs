using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions queued from any thread on the main thread, in its Update
/// </summary>
public class DoOnMainThread : MonoBehaviour {

	/// <summary>
	/// Actions waiting for the next Update
	/// </summary>
	private readonly Queue<Action> queue = new Queue<Action> ();

	/// <summary>
	/// Queues an action for the main thread
	/// </summary>
	/// <param name="action">Action</param>
	public void Enqueue (Action action) {
		lock (queue) {
			queue.Enqueue (action);
		}
	}

	private void Update () {
		while (true) {
			Action action;
			lock (queue) {
				if (queue.Count == 0) {
					return;
				}
				action = queue.Dequeue ();
			}
			action ();
		}
	}
}
