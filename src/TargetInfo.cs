/*
 * Pairs a ball with a hole. Distance measures between them at the ball's height, so any vertical
 * offset is ignored.
 */
using UnityEngine;

public class TargetInfo {
	
	public GameObject ball;
	public GameObject hole;
	
	public TargetInfo () {
		ball = null;
		hole = null;
	}
	
	public TargetInfo (GameObject ball, GameObject hole) {
		this.ball = ball;
		this.hole = hole;
	}
	
	public float Distance () {
		Vector3 holePos = hole.transform.position;
		holePos.y = ball.transform.position.y;
		
		return (ball.transform.position - holePos).magnitude;
	}
	
}
