/*
 * Base for network requests, holding the requesting and polling flags. UntilDone starts a task
 * that yields every frame while m_requesting is true, so callers can wait for a subclass to
 * finish.
 */
using System.Collections;

using UnityEngine;

public class NetworkTask {
	protected bool m_requesting = false;
	protected bool m_polling = false;

	public Coroutine UntilDone {
		get {
			return Task.Create(Requesting()).UntilDone;
		}
	}

	public bool Polling {
		get {
			return m_polling;
		}
	}

	public virtual void StartRequest() {
	}
	
	private IEnumerator Requesting() {
		while (m_requesting) {
			yield return null;
		}
	}
}
