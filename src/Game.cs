/*
 * Runs one pool match in the scene. At start it finds the balls by tag and sets up players for the
 * current mode, then Update drives the turns by noticing the frame on which every ball comes to
 * rest. Shots enter through HitBall. Contacts and pockets arrive through the public BallCollision
 * and BallInsideHole, which set fault, shoot-again and ball-type flags on the current Turn.
 * SwitchTurn reads those flags to choose the next player, and the first win or loss ends the
 * match, guarded by m_over.
 */
using UnityEngine;
using System.Collections.Generic;
using BxLib.BxAds;

[RequireComponent(typeof(AudioSource))]
public class Game : MonoBehaviour {
	
	/// <summary>
	/// Shared by all instances. While set, Update skips rest detection and the turn timer, but
	/// FixedUpdate still keeps the aiming pivot on the white ball.
	/// </summary>
	private static bool s_pause = false;
	
	/// <summary>
	/// These lists hold only the balls still on the table, because BallInsideHole removes pocketed
	/// ones. A Count of zero therefore means that group is cleared.
	/// </summary>
	private List<GameObject> m_strippedBalls;
	private List<GameObject> m_solidBalls;
	private GameObject m_whiteBall;
	/// <summary>
	/// Set to null once potted so that AllBallsStoped skips it.
	/// </summary>
	private GameObject m_8Ball;
	
	public GameObject m_cue;
	/// <summary>
	/// Pivot that follows the white ball. Its local x axis is the shot direction in HitBall, and
	/// deactivating it is how the cue is hidden.
	/// </summary>
	public GameObject m_wbRotational;
	
	public GameObject m_gameLost;
	public GameObject m_gameVictory;
	public GameObject m_gameVictoryPlayerA;
	public GameObject m_gameVictoryPlayerB;
	
	public GameMode m_mode;
	public GameObject m_hand;
	public GameObject m_tutorial;
	public GameObject m_charactersHUD;
	
	public AudioClip m_switchTurnSound;
	public AudioClip m_cueHitSound;
	
	private RotationalHUD m_rotationHUD;
	private static Game s_instance;
	
	private AI m_AI;
	private Turn m_turn;
	public float m_maxTurnTime;
	private float m_turnTime;
	private GameObject m_playerA;
	private GameObject m_playerB;
	/// <summary>
	/// While true, ActivateCue does nothing, so the cue stays hidden across turn changes until
	/// ForceActivateCue clears the flag.
	/// </summary>
	public bool m_cueforced;

	private bool m_over;

	/// <summary>
	/// Holds the previous frame's rest result so Update can detect the frame on which balls settle.
	/// It starts true so the first frame is not taken as a transition.
	/// </summary>
	private bool m_allBallsStopped;
	
	public Turn Turn { get { return m_turn; } }
	public float MaxTurnTime { get { return m_maxTurnTime; } }
	public float TurnTime { get { return m_turnTime; } }
	public GameObject PlayerA { get { return m_playerA; } }
	public GameObject PlayerB { get { return m_playerB; } }
	
	public static void Pause() {
		s_pause = true;
	}
	
	public static void Resume() {
		s_pause = false;
	}

	public static Game GetInstance() {
		return s_instance;
	}

	void Awake() {
		// Set in Awake so that other scripts can reach it from their Start. It is the Game
		// component on the scene object named Game.
		s_instance = GameObject.Find("Game").GetComponent<Game>();
	}

	// Use this for initialization
	void Start() {
		// Without a Match instance, the mode set on the component is kept.
		if (Match.GetInstance() != null) {
			m_mode = Match.GetInstance().Mode;
		}
		
		m_whiteBall = GameObject.FindGameObjectWithTag("White Ball");
		m_strippedBalls = new List<GameObject>(GameObject.FindGameObjectsWithTag("Stripped Ball"));
		m_solidBalls = new List<GameObject>(GameObject.FindGameObjectsWithTag("Solid Ball"));
		m_8Ball = GameObject.FindGameObjectWithTag("8 Ball");
		
		MeshRenderer mr = m_cue.GetComponent<MeshRenderer>();
		mr.material = Store.GetInstance().Cue.Material;
		
		m_wbRotational.transform.position = m_whiteBall.transform.position;
		m_wbRotational.transform.eulerAngles = new Vector3(0, m_whiteBall.transform.eulerAngles.y, 0);
		
		// Players must exist before the first SwitchTurn. With no current turn, that call gives
		// Player A the opening turn with true as the second argument and shows the hand.
		SetupPlayers();
		
		SwitchTurn();
		
		m_rotationHUD = m_wbRotational.GetComponent<RotationalHUD>();
		
		m_cueforced = false;

		m_over = false;
		m_allBallsStopped = true;

		// The tutorial appears on the first game ever played, tracked by the tutorial pref, and in
		// every practice match. HitBall removes it on the first shot.
		if (PlayerPrefs.GetInt("tutorial", 0) == 0 || Match.GetInstance().Mode == GameMode.Practice) {
			Instantiate(m_tutorial);
			PlayerPrefs.SetInt("tutorial", 1);
		}

		MusicBackground.GetInstance().audio.Stop();
		
		BxAds.GetInstance().EnterGame();
	}

	void OnDestroy() {
		BxAds.GetInstance().ExitGame();
	}

	// Update is called once per frame
	void Update() {
		if (s_pause) {
			return;
		}

		// The block below runs once, on the frame the last ball stops: for example, false on the
		// previous frame and true now.
		bool previousBallsStopped = m_allBallsStopped;

		m_allBallsStopped = AllBallsStoped();
		
		if (m_allBallsStopped) {
			
			if (!previousBallsStopped) {
				ActivateCue();

				// If a shot ends without the white ball touching any other ball first, that is a
				// fault. BallCollision sets FirstBallHit.
				if (m_turn.Shooted) {
					if (!m_turn.FirstBallHit) {
						m_turn.Fault = true;
					}

					SwitchTurn();
				}
			}
			
			// The clock runs only while the table is still. When it drops below zero the turn
			// passes, and SwitchTurn restarts the clock at m_maxTurnTime.
			m_turnTime -= Time.deltaTime;

			if (m_turnTime < 0) {
				SwitchTurn();
			}
		}
		else {
			DeactivateCue();
		}

	}
	
	void FixedUpdate() {
		// While the cue is hidden, the pivot copies the white ball's yaw. While the cue is shown,
		// only the position is copied, so the current aim is kept.
		if (!m_cue.activeInHierarchy) {
			m_wbRotational.transform.eulerAngles = new Vector3(0, m_whiteBall.transform.eulerAngles.y, 0);
		}

		m_wbRotational.transform.position = m_whiteBall.transform.position;
	}
	
	private void SetupPlayers() {
		m_playerA = GameObject.Find("Player A");
		
		if (m_mode == GameMode.SinglePlayer) {
			m_playerB = GameObject.Find("Player B");
			m_AI = m_playerB.GetComponent<AI>();
		}
		else if (m_mode == GameMode.Versus) {
			m_playerB = GameObject.Find("Player B");
		}
		else if (m_mode == GameMode.Practice) {
			m_playerB = null;
		}
	}
	
	public void ResetWhiteBall() {
		// Returns the white ball to a fixed spot and clears both velocities, so the rest check
		// sees it as stopped.
		m_whiteBall.transform.position = new Vector3(6, 0.45f, 0);
		m_whiteBall.rigidbody.velocity = Vector3.zero;
		m_whiteBall.rigidbody.angularVelocity = Vector3.zero;
	}
	
	public void HitBall(float power) {
		// Shots are ignored while anything is moving.
		if (!m_allBallsStopped) {
			return;
		}

		GameObject tut = GameObject.Find("Tutorial(Clone)");

		if (tut != null) {
			Destroy(tut);
		}

		// power is the force along the pivot's local x axis. For example, 500 becomes (500, 0, 0)
		// rotated by the pivot's yaw, then applied with ForceMode.Force.
		Vector3 direction = new Vector3(power, 0, 0);
		
		direction = m_wbRotational.transform.TransformDirection(direction);
		
		m_whiteBall.rigidbody.AddForce(direction, ForceMode.Force);
		
		DeactivateCue();
		
		// Marks the turn as shot so that the next rest transition in Update ends it. Ball-in-hand
		// dragging is switched off for the rest of the shot.
		m_turn.Shooted = true;
		
		Match.GetInstance().FirstShootDone = true;
		
		m_whiteBall.transform.GetComponentInChildren<BallDrag>().enabled = false;

		audio.PlayOneShot(m_cueHitSound);
	}
	
	public void ForceDeactivateCue() {
		DeactivateCue();
		
		m_cueforced = true;
	}
	
	public void ForceActivateCue() {
		m_cueforced = false;
		ActivateCue();
	}
	
	public void ActivateCue() {
		if (m_cueforced) {
			return;
		}
		
		m_wbRotational.SetActive(true);
		m_cue.SetActive(true);
	}
	
	public void DeactivateCue() {
		// Only the pivot is switched off, while ActivateCue turns on both the pivot and m_cue.
		m_wbRotational.SetActive(false);
	}
	
	public void ActivateCueRotation() {
		m_rotationHUD.RotationEnabled = true;
	}
	
	public void DeactivateCueRotation() {
		m_rotationHUD.RotationEnabled = false;
	}
	
	public void FreezeGameActions() {
		DeactivateCueRotation();
		
		m_whiteBall.transform.GetComponentInChildren<BallDrag>().enabled = false;
		
		GameObject.Find("HUD").GetComponent<HUD>().ControlsEnabled = false;
	}
	
	public void UnfreezeGameActions() {
		ActivateCueRotation();
		
		// Dragging comes back only if the current turn has ball in hand, the same rule SwitchTurn
		// applies.
		m_whiteBall.transform.GetComponentInChildren<BallDrag>().enabled = m_turn.BallInHand;
		
		GameObject.Find("HUD").GetComponent<HUD>().ControlsEnabled = true;
	}
	
	/// <summary>
	/// Builds the next Turn from the one that just finished. The hand indicator shows after a fault
	/// and at the very start.
	/// </summary>
	private void SwitchTurn() {
		GameObject lastPlayer = null;

		if (m_turn != null) {	
			lastPlayer = m_turn.Player;

			if (m_turn.Fault) {
				m_hand.renderer.enabled = true;
			}
			else {
				m_hand.renderer.enabled = false;
			}
		}
		else {
			m_hand.renderer.enabled = true;
		}

		if (m_turn == null) {
			m_turn = new Turn(m_playerA, true);
		}
		else {
			// A player keeps the table only after ShootAgain with no fault. Otherwise the other
			// player takes over, and the fault flag is passed as the new turn's second argument.
			if (m_mode == GameMode.SinglePlayer) {
				if (m_turn.ShootAgain && !m_turn.Fault) {
					m_turn = new Turn(m_turn.Player, false);
				}
				else {
					if (m_turn.Player == m_playerA) {
						m_turn = new Turn(m_playerB, m_turn.Fault);
						// In single player, HUD controls are off during Player B's turn. Starting
						// or ending the AI below also disables or enables cue rotation.
						GameObject.Find("HUD").GetComponent<HUD>().ControlsEnabled = false;
					}
					else {
						m_turn = new Turn(m_playerA, m_turn.Fault);		
						GameObject.Find("HUD").GetComponent<HUD>().ControlsEnabled = true;
					}
				}
				
				if (m_turn.Player == m_playerB) {
					m_AI.StartTurn();
					DeactivateCueRotation();
				}
				else {
					m_AI.EndTurn();
					ActivateCueRotation();
				}
			}
			else if (m_mode == GameMode.Versus) {
				if (m_turn.ShootAgain && !m_turn.Fault) {
					m_turn = new Turn(m_turn.Player, false);
				}
				else {
					if (m_turn.Player == m_playerA) {
						m_turn = new Turn(m_playerB, m_turn.Fault);
					}
					else {
						m_turn = new Turn(m_playerA, m_turn.Fault);
					}
				}	
			}
			else if (m_mode == GameMode.Practice) {
				// Practice always gives the turn back to Player A.
				m_turn = new Turn(m_playerA, m_turn.Fault);
			}
		}

		// In single player, ball-in-hand dragging is never enabled while Player B is shooting.
		if (m_mode != GameMode.SinglePlayer) {
			m_whiteBall.transform.GetComponentInChildren<BallDrag>().enabled = m_turn.BallInHand;
		}
		else {
			if (m_turn.Player == m_playerB) {
				m_whiteBall.transform.GetComponentInChildren<BallDrag>().enabled = false;
			}
			else {
				m_whiteBall.transform.GetComponentInChildren<BallDrag>().enabled = m_turn.BallInHand;
			}
		}

		m_turnTime = m_maxTurnTime;

		if (m_turn.Player == m_playerA) {
			m_charactersHUD.GetComponent<CharactersHUD>().CharacterATurn();
		}
		else {
			m_charactersHUD.GetComponent<CharactersHUD>().CharacterBTurn();
		}

		// The switch sound plays only when the player changes, so a shoot-again turn is silent. On
		// the first call lastPlayer is null, so the sound plays.
		if (lastPlayer != m_turn.Player) {
			audio.PlayOneShot(m_switchTurnSound);
		}

		if (m_mode == GameMode.SinglePlayer && m_turn.Player == m_playerB) {
			BxAds.GetInstance().OnCustomEvent();
		}
	}
	
	public void BallInsideHole(GameObject ball) {
		string ballTag = ball.tag;
		
		if (ball.tag != "White Ball") {
			// The object ball's name must parse as an integer, or int.Parse throws. The ball is
			// credited to whoever is shooting, both in Match and on the HUD.
			Ball gameBall = new Ball((BallIds)(int.Parse(ball.name)));
			
			if (m_turn.Player == m_playerA) {
				Match.GetInstance().BallPockedA(gameBall);
				GameObject.Find("HUD").GetComponent<HUD>().BallPottedA(gameBall);
			}
			else if (m_turn.Player == m_playerB) {
				Match.GetInstance().BallPockedB(gameBall);
				GameObject.Find("HUD").GetComponent<HUD>().BallPottedB(gameBall);
			}
		}

		// Potting the white ball is a fault and sends it back to its start spot. If the shooter's
		// group is already cleared, it also calls OnGameLost.
		if (ball.tag == "White Ball") {
			ResetWhiteBall();
			m_turn.Fault = true;

			if (m_turn.BallType == BallTypes.Solid) {
				if (m_solidBalls.Count == 0) {
					OnGameLost();
				}
			}
			else if (m_turn.BallType == BallTypes.Stripped) {
				if (m_strippedBalls.Count == 0) {
					OnGameLost();
				}
			}

		}
		else if (ball.tag == "Stripped Ball") {

			// Potting a ball of your own group, or any ball while no group is assigned, earns
			// another shot and claims that group for the shooter, but only if no fault has
			// happened this turn. Potting an opponent's ball gives nothing here.
			if (m_turn.BallType == BallTypes.Stripped || m_turn.BallType == BallTypes.None) {
				if (!m_turn.Fault) {
					m_turn.ShootAgain = true;
					m_turn.PComponent.BallType = BallTypes.Stripped;
				}
			}
			else {
			}

			// Removing the ball keeps the group counts in step with the table for the victory
			// checks and the 8-ball fault checks.
			m_strippedBalls.Remove(ball);
			ball.GetComponent<BallPhysics>().StartDeathTime();
		}
		else if (ball.tag == "Solid Ball") {

			if (m_turn.BallType == BallTypes.Solid || m_turn.BallType == BallTypes.None) {
				if (!m_turn.Fault) {
					m_turn.ShootAgain = true;
					m_turn.PComponent.BallType = BallTypes.Solid;
				}
			}
			else {
			}

			m_solidBalls.Remove(ball);
			ball.GetComponent<BallPhysics>().StartDeathTime();
		}
		else if (ball.tag == "8 Ball") {
			if (m_mode == GameMode.Practice) {
				if (m_strippedBalls.Count == 0 && m_solidBalls.Count == 0) {
					OnGameVictory(m_turn.Player);
				}
				else {
					OnGameLost();
				}
			}
			else if (m_turn.BallType == BallTypes.Stripped) {
				if (m_strippedBalls.Count == 0) {
					if (m_mode == GameMode.SinglePlayer) {
						if (m_turn.Player == m_playerA) {
							OnGameVictory(m_turn.Player);
						}
						else {
							OnGameLost();
						}
					}
					else {
						OnGameVictory(m_turn.Player);
					}
				}
				else {
					if (m_mode == GameMode.SinglePlayer) {
						if (m_turn.Player == m_playerA) {
							OnGameLost();
						}
						else {
							OnGameVictory(m_playerA);
						}
					}
					else if (m_mode == GameMode.Versus) {
						if (m_turn.Player == m_playerA) {
							OnGameVictory(m_playerB);
						}
						else {
							OnGameVictory(m_playerA);
						}
					}
				}
			}
			else if (m_turn.BallType == BallTypes.Solid) {
				if (m_solidBalls.Count == 0) {
					if (m_mode == GameMode.SinglePlayer) {
						if (m_turn.Player == m_playerA) {
							OnGameVictory(m_turn.Player);
						}
						else {
							OnGameLost();
						}
					}
					else {
						OnGameVictory(m_turn.Player);
					}

				}
				else {
					if (m_mode == GameMode.SinglePlayer) {
						if (m_turn.Player == m_playerA) {
							OnGameLost();
						}
						else {
							OnGameVictory(m_turn.Player);
						}
					}
					else if (m_mode == GameMode.Versus) {
						if (m_turn.Player == m_playerA) {
							OnGameVictory(m_playerB);
						}
						else {
							OnGameVictory(m_playerA);
						}
					}
				}
			}
			else if (m_turn.BallType == BallTypes.None) {
				if (m_mode == GameMode.Versus) {
					if (m_turn.Player == m_playerA) {
						OnGameVictory(m_playerB);
					}
					else {
						OnGameVictory(m_playerA);
					}
				}
				else {
					if (m_turn.Player == m_playerB) {
						OnGameVictory(m_playerA);
					}
					else {
						OnGameLost();
					}
				}
			}
			else {
				OnGameLost();
			}

			// Cleared so that AllBallsStoped no longer checks the potted 8 ball.
			m_8Ball = null;
			ball.GetComponent<BallPhysics>().StartDeathTime();
		}
		else {
			ball.GetComponent<BallPhysics>().StartDeathTime();
		}

		// On the match's first potted object ball, the opponent gets the group opposite the
		// shooter's. If the shooter has no group, nothing is assigned, but FirstBallPocked is
		// still set.
		if (!Match.GetInstance().FirstBallPocked && ballTag != "White Ball") {
			if (m_turn.Player == m_playerA) {
				// Practice has no Player B, so it is skipped.
				if (m_mode != GameMode.Practice) {
					Player p = m_playerB.GetComponent<Player>();

					if (m_turn.BallType == BallTypes.Stripped) {
						p.BallType = BallTypes.Solid;
					}
					else if (m_turn.BallType == BallTypes.Solid) {
						p.BallType = BallTypes.Stripped;
					}
				}
			}
			else {
				Player p = m_playerA.GetComponent<Player>();

				if (m_turn.BallType == BallTypes.Stripped) {
					p.BallType = BallTypes.Solid;
				}
				else if (m_turn.BallType == BallTypes.Solid) {
					p.BallType = BallTypes.Stripped;
				}
			}
			Match.GetInstance().FirstBallPocked = true;
		}
		
		// Set for every potted ball, including the white one.
		m_turn.FirstBallIn = true;
	}
	
	public void BallCollision(GameObject ballA, GameObject ballB) {
		// Only the white ball's first contact in a turn is judged. Contacts between two object
		// balls are ignored until that first contact happens.
		if (!m_turn.FirstBallHit) {
			Player p = m_turn.PComponent;
			
			GameObject white = null;
			GameObject other = null;
			
			if (ballA.tag == "White Ball") {
				white = ballA;
				other = ballB;
			}
			else if (ballB.tag == "White Ball") {
				white = ballB;
				other = ballA;
			}
			
			if (white != null) {
				// Hitting the opponent's group first is a fault, except in practice.
				if (other.tag == "Stripped Ball") {
					if (p.BallType == BallTypes.Stripped) {
					}
					else if (p.BallType == BallTypes.Solid && m_mode != GameMode.Practice){
						m_turn.Fault = true;
					}
				}
				else if (other.tag == "Solid Ball") {
					if (p.BallType == BallTypes.Stripped) {
						if (m_mode != GameMode.Practice) {
							m_turn.Fault = true;
						}
					}
					else if (p.BallType == BallTypes.Solid) {
					}
				}
				else if (other.tag == "8 Ball") {
					// Hitting the 8 ball first is a fault while the shooter's group still has
					// balls on the table. With no group assigned, it is a fault while any group
					// ball remains.
					if (p.BallType == BallTypes.Stripped) {
						if (m_strippedBalls.Count > 0) {
							m_turn.Fault = true;
						}
					}
					else if (p.BallType == BallTypes.Solid) {
						if (m_solidBalls.Count > 0) {
							m_turn.Fault = true;
						}
					}
					else if (p.BallType == BallTypes.None) {
						if (m_strippedBalls.Count > 0 || m_solidBalls.Count > 0) {
							m_turn.Fault = true;
						}
					}
				}

				// Set after any white contact and read by Update when the shot ends.
				m_turn.FirstBallHit = true;
			}
		}
	}
	
	/// <summary>
	/// Returns false at the first moving ball, checking the white ball, then the solids, the
	/// stripes and the 8 ball.
	/// </summary>
	private bool AllBallsStoped() {
		if (!BallStoped(m_whiteBall)) {
			return false;
		}
		
		foreach(GameObject go in m_solidBalls) {
			if (!BallStoped(go))
				return false;
		}
		
		foreach(GameObject go in m_strippedBalls) {
			if (!BallStoped(go))
				return false;
		}
		
		if (m_8Ball != null && !BallStoped(m_8Ball)) {
			return false;
		}
		
		return true;
	}
	
	private bool BallStoped(GameObject ball) {
		// A missing ball counts as stopped.
		if (ball == null) {
			return true;
		}
		
		// Linear and angular speed must both be within float.Epsilon, so a ball still spinning in
		// place keeps the turn open.
		if (ball.rigidbody.velocity.magnitude <= float.Epsilon) {
			if (ball.rigidbody.angularVelocity.magnitude <= float.Epsilon) {
				return true;
			}
		}

		return false;
	}
	
	private void OnGameLost() {
		// m_over means only the first result counts, so a later pocket in the same shot cannot
		// trigger a second result.
		if (m_over) {
			return;
		}

		// A loss awards half the match experience: for example, 120 becomes 60.
		User.GetInstance().GainExperience(Match.GetInstance().CalculateExperience() / 2);
		Store.GetInstance().GainCoins(0);
		
		Instantiate(m_gameLost);

		PlayerPrefs.Save();

		m_over = true;

		BxAds.GetInstance().OnLose(false);
	}
	
	private void OnGameVictory(GameObject winner) {
		// A win awards the full experience plus the match prize. Versus mode shows a separate
		// screen for each player.
		if (m_over) {
			return;
		}

		User.GetInstance().GainExperience(Match.GetInstance().CalculateExperience());
		Store.GetInstance().GainCoins(Match.GetInstance().Prize);
		
		if (m_mode == GameMode.Versus) {
			if (winner == m_playerA) {
				Instantiate(m_gameVictoryPlayerA);
			}
			else {
				Instantiate(m_gameVictoryPlayerB);
			}
		}
		else {
			Instantiate(m_gameVictory);

		}

		PlayerPrefs.Save();

		m_over = true;

		BxAds.GetInstance().OnWin();
	}
}
