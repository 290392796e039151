using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Computer opponent that picks a ball and the nearest hole, then turns the cue and fires through
/// the HUD.
/// </summary>
public class AI : Player {

	public AIDifficulty m_difficulty;
	
	private List<GameObject> m_strippedBalls;
	private List<GameObject> m_solidBalls;
	private List<GameObject> m_holes;
	private GameObject m_rotational;
	private GameObject m_whiteBall;
	private GameObject m_8Ball;
	
	private RotationalHUD m_cueRotation;
	
	private List<Ray> m_debugRays;
	
	void Start () {
		m_strippedBalls = new List<GameObject>(GameObject.FindGameObjectsWithTag("Stripped Ball"));
		m_solidBalls = new List<GameObject>(GameObject.FindGameObjectsWithTag("Solid Ball"));
		
		m_holes = new List<GameObject>(GameObject.FindGameObjectsWithTag("Hole Ray"));
		m_whiteBall = GameObject.FindGameObjectWithTag("White Ball");
		m_8Ball = GameObject.FindGameObjectWithTag("8 Ball");
		
		m_rotational = GameObject.Find("WB Rotational");
		m_cueRotation = m_rotational.GetComponent<RotationalHUD>();
		
		//-----------
		m_debugRays = new List<Ray>();
	}
	
	void Update () {
		foreach (Ray r in m_debugRays) {
			Debug.DrawRay(r.origin, r.direction);
		}
	}
	
	//-------------------------------------------------------------------------
	
	public void StartTurn() {
		enabled = true;
		ShootInfo shootInfo = CalculatePerfectShoot();
		
		if (shootInfo == null) {
			return;
		}
		
		// Rotation is measured from Vector3.right, so a direction along +x gives zero angles.
		m_cueRotation.Rotate(Quaternion.FromToRotation(Vector3.right, shootInfo.direction).eulerAngles);
		
		// Power is scaled by 150 before going to the HUD; with power 10 the HUD receives 1500.
		GameObject.Find("HUD").GetComponent<HUD>().ProgressiveShoot(shootInfo.power * 150.0f);
	}
	
	public void EndTurn() {
		enabled = false;
	}
	
	//-------------------------------------------------------------------------
	
	TargetInfo FindTarget() {
		GameObject ball = null;
		GameObject hole = null;
		
		// Lists are re-read on every search because potted balls are destroyed after their death
		// time.
		m_strippedBalls = new List<GameObject>(GameObject.FindGameObjectsWithTag("Stripped Ball"));
		m_solidBalls = new List<GameObject>(GameObject.FindGameObjectsWithTag("Solid Ball"));
		m_whiteBall = GameObject.FindGameObjectWithTag("White Ball");
		
		// Iterating backwards keeps RemoveAt from skipping the element that shifts into the freed
		// index.
		for (int i = m_strippedBalls.Count - 1; i >= 0; --i) {
			GameObject gameObject = m_strippedBalls[i];
			
			if (gameObject.GetComponent<BallPhysics>().IsPotted) {
				m_strippedBalls.RemoveAt(i);
			}
		}
		
		for (int i = m_solidBalls.Count - 1; i >= 0; --i) {
			GameObject gameObject = m_solidBalls[i];
			
			if (gameObject.GetComponent<BallPhysics>().IsPotted) {
				m_solidBalls.RemoveAt(i);
			}
		}
		
		//Find target balls depending of our ball type
		int layerMask = 1 << 9;	// Raycasts to 'Balls Layer'
		List<GameObject> balls = null;
		string ballTag = string.Empty;
		
		if (m_ballType == BallTypes.Solid) {
			balls = m_solidBalls;
			ballTag = "Solid Ball";
		} else if (m_ballType == BallTypes.Stripped) {
			balls = m_strippedBalls;
			ballTag = "Stripped Ball";
		} else {
			// Before a ball type is assigned, both groups are candidates and ballTag stays empty, so
			// the checks below also accept any candidate ball.
			balls = new List<GameObject>();
			balls.AddRange(m_solidBalls);
			balls.AddRange(m_strippedBalls);
		}
		
		for (int i = 0; i < balls.Count; ++i) {
			//Find first raycast hit that is not the ball
			Vector3 direction = (balls[i].transform.position - m_whiteBall.transform.position).normalized;
			Ray ray = new Ray(m_whiteBall.transform.position, direction);
			RaycastHit hit;
			
			// Skips the ball if the first thing the cue ball would touch on the way is not of our
			// group.
			if (Physics.SphereCast(ray, m_whiteBall.GetComponent<SphereCollider>().radius, out hit, 64.0f, layerMask)) {
				if (hit.collider.gameObject.tag != ballTag && !balls.Contains(hit.collider.gameObject)) {
					continue;			
				}
			}
			
			//Calculate the neareast hole, and check if it is reachable
			hole = FindHole(balls[i]);
			
			Vector3 direction2 = (hole.transform.position - balls[i].transform.position).normalized;
			Ray ray2 = new Ray(balls[i].transform.position, direction2);
			RaycastHit[] hits = Physics.SphereCastAll(ray2, balls[i].GetComponent<SphereCollider>().radius, 32.0f, layerMask);
			
			bool blocked = false;
			
			foreach (RaycastHit otherHit in hits) {
				// Any hit that is neither our group nor the ball itself counts as a blocker and
				// rejects this target.
				if (otherHit.collider.gameObject.tag != ballTag && !balls.Contains(otherHit.collider.gameObject)) {
					blocked = true;
					break;
				}
			}
			
			if (blocked) {
				continue;
			}
			
			// No break here, so the last clear ball in list order wins, not the first.
			ball = balls[i];
		}
		
		//If we haven't found any target, that means that we have to send the 8 ball, or the white ball into a hole.
		//Both will never be in the same position, so there are 2 cases and then we assume the nearest hole will do for us.
		if (ball == null) {
			if (balls.Count > 0) {
				ball = balls[Random.Range(0, balls.Count)];
			} else {
				if (m_8Ball != null) {
					ball = m_8Ball;
				} else {
					ball = m_whiteBall;
				}
			}
			
			hole = FindHole(ball);
		}
		
		return new TargetInfo(ball, hole);
	}
	
	GameObject FindHole (GameObject ball) {
		GameObject nearestHole = null;
		float nearestHoleDist = float.MaxValue;
		
		for (int i = 0; i < m_holes.Count; ++i) {
			float dist = (ball.transform.position - m_holes[i].transform.position).magnitude;
			
			if (dist < nearestHoleDist) {
				nearestHole = m_holes[i];
				nearestHoleDist = dist;
			}
		}
		
		return nearestHole;
	}
	
	//-------------------------------------------------------------------------
	
	ShootInfo CalculatePerfectShoot () {
		TargetInfo targetInfo = FindTarget();
		
		// FindTarget always builds a TargetInfo, so this branch is never taken with the shown
		// code.
		if (targetInfo == null) {
			return null;
		}
		

		//Ray from Whiteball to target ball in order to check if any ball is blocking our possible shoot
		int layerMask = 1 << 9;	// Raycasts to 'Balls Layer'
		
		Vector3 directionWBTB = (targetInfo.ball.transform.position - m_whiteBall.transform.position).normalized;
		Ray rayWBTB = new Ray(m_whiteBall.transform.position, directionWBTB);
		RaycastHit[] hitsWBTB = Physics.SphereCastAll(rayWBTB, m_whiteBall.GetComponent<SphereCollider>().radius, 64.0f, layerMask);
		
		//Ray from Target ball to hole in order to check if any ball is blocking the shoot
		Vector3 holePosition = targetInfo.hole.transform.position;
		Vector3 directionTBH = (targetInfo.ball.transform.position - holePosition).normalized;
		// The cast starts 45 units behind the target ball on the hole-to-ball line and travels
		// toward the hole, so it passes through the target.
		Vector3 initialPoint = holePosition + 45.0f * directionTBH;
		
		Vector3 directionHTB = (holePosition - targetInfo.ball.transform.position).normalized;
		Ray rayHTB = new Ray(initialPoint, directionHTB);
		RaycastHit[] hitsHTB = Physics.SphereCastAll(rayHTB, targetInfo.ball.GetComponent<SphereCollider>().radius, 64.0f, layerMask);
		
		RaycastHit hitHTB = new RaycastHit();
		// Keeps the hit on the target ball itself; if none is found hitHTB stays default with a
		// zero point.
		foreach (RaycastHit otherHit in hitsHTB) {
			if (otherHit.collider.gameObject != targetInfo.ball) {
				continue;
			}
				
			hitHTB = otherHit;
		}
		
		//Calculate shoot data, parameter needed: Power and direction
		float power = (m_whiteBall.transform.position - holePosition).magnitude * 11.0f;
		// Aims at the contact point shifted half a cue radius away from the hole, then flattens to
		// the table plane.
		Vector3 direction = (hitHTB.point + m_whiteBall.GetComponent<SphereCollider>().radius / 2.0f * directionTBH - m_whiteBall.transform.position).normalized;
		direction.y = 0.0f;
		// The negated direction is what the cue rotation expects.
		return new ShootInfo(targetInfo, -direction, power);
	}
}
