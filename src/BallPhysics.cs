using UnityEngine;

/// <summary>
/// Sounds play through the attached AudioSource.
/// </summary>
[RequireComponent (typeof(AudioSource))]
public class BallPhysics : MonoBehaviour {
	
	public AudioClip m_holeCollisionSound;
	public AudioClip m_ballCollisionSound;
	
	private float	m_lifeTime;
	
	void Start () {
		m_lifeTime = 0.0f;
	}
	
	/// <summary>
	/// Extra damping so balls come to rest instead of creeping forever.
	/// </summary>
	void FixedUpdate () {
		float angularVelMagnitude = rigidbody.angularVelocity.magnitude;
		float velMagnitude = rigidbody.velocity.magnitude;
		
		//Stop movement if velocity is almost zero
		if (velMagnitude > 0.00f && velMagnitude < 1.0f) {
			// Below 0.08 the ball stops; between 0.08 and 1 it loses 2% per step, so 0.5 becomes
			// 0.49.
			if (velMagnitude < 0.08f) {
				rigidbody.velocity = Vector3.zero;
			} else {
				rigidbody.velocity = new Vector3(rigidbody.velocity.x * 0.98f, rigidbody.velocity.y * 0.98f, rigidbody.velocity.z * 0.98f);	
			}
		}
		
		//Stop rotation if angular velocity is almost zero
		if (angularVelMagnitude > 0.00f && angularVelMagnitude < 1.0f) {
			// Spin has a lower cut-off of 0.02 with the same 2% decay.
			if (angularVelMagnitude < 0.02f) {
				rigidbody.angularVelocity = Vector3.zero;
			} else {
				rigidbody.angularVelocity = new Vector3(rigidbody.angularVelocity.x * 0.98f, rigidbody.angularVelocity.y * 0.98f, rigidbody.angularVelocity.z * 0.98f);
			}
		}
		
		//Force to stay on the bed
		if (rigidbody.velocity.y > 0.0f) {
			rigidbody.velocity = new Vector3(rigidbody.velocity.x, 0.0f, rigidbody.velocity.z);
		}
	}
	
	void Update () {
		//Destroy if it is potted
		if (m_lifeTime > 0.0f) {
			m_lifeTime -= Time.deltaTime;
			
			if (m_lifeTime <= 0.0f) {
				Destroy(gameObject);
			}
		}
	}
	
	void OnCollisionEnter (Collision collision) {
		if (collision.gameObject.tag == "Rack") {
			audio.PlayOneShot(m_holeCollisionSound);
		}
		
		//If the ball is inside the rack bottom collider, then this ball has been potted
		if (collision.gameObject.tag == "Rack Bottom") {
			GameObject.Find("Game").GetComponent<Game>().BallInsideHole(gameObject);
			
		//If we hit any other walls, then keep playing
		} else if (collision.gameObject.tag != "Border Bed") {
			
			//Notify game of ball-ball physics calculations			
			if (collision.gameObject.tag == "Stripped Ball") {
				GameObject.Find("Game").GetComponent<Game>().BallCollision(gameObject, collision.gameObject);
				PlayBallHitSound(collision.impactForceSum);
				
			} else if (collision.gameObject.tag == "Solid Ball") {
				GameObject.Find("Game").GetComponent<Game>().BallCollision(gameObject, collision.gameObject);
				PlayBallHitSound(collision.impactForceSum);
				
			} else if (collision.gameObject.tag == "8 Ball") {
				GameObject.Find("Game").GetComponent<Game>().BallCollision(gameObject, collision.gameObject);
				PlayBallHitSound(collision.impactForceSum);
				
			} else if (collision.gameObject.tag == "White Ball") {
				PlayBallHitSound(collision.impactForceSum);
				
			}
		}
	}
	
	//-------------------------------------------------------------------------
	
	public void StartDeathTime() {
		// Ball is destroyed three seconds later and counts as potted meanwhile.
		m_lifeTime = 3.0f;
	}
	
	private void PlayBallHitSound(Vector3 impactForce) {
		float magnitude = impactForce.magnitude;
		// Volume is the impact force magnitude over 40: a force of 20 plays at half volume.
		float volume = magnitude / 40.0f;
		
		audio.PlayOneShot(m_ballCollisionSound, volume);
	}
	
	public static Vector3 SolveExitDirection(RaycastHit hit) {
		return Vector3.zero;
	}
	
	#region Getters && Setters
	
	///<summary>
	///If the ball will be deleted afterwards
	///</summary>
	public bool IsPotted {
		get { 
			if (m_lifeTime > 0.0f) {
				return true;
			} else {
				return false;
			}
		}
	}
	
	#endregion
}
