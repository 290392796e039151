/*
 * Wraps a BallIds value that is set once in the constructor and exposed read-only.
 */
using UnityEngine;

public class Ball {
	protected BallIds m_id;
	
	public Ball (BallIds id) {
		m_id = id;
	}
	
	public BallIds Id {
		get { return m_id; }
	}
}
