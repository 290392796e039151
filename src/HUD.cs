/*
 * Drives the in-game pool HUD: it turns touches into a cue pull-back that sets shot power, draws
 * the cue strip and the two turn-timer bars, and shows potted balls on a left or right rack.
 * Update routes each touch phase to OnClickDown, OnClick and OnClickUp. A drag that starts inside
 * the power area moves m_slideOffset through Move, and releasing the touch calls HitBall.
 * ProgressiveShoot sets a target power that Update then reaches by itself, frame by frame. OnGUI
 * reads m_slideOffset, so the drawn cue strip follows the same offset that sets the power.
 */
using UnityEngine;

public class HUD : MonoBehaviour
{
	public GUITexture m_cuePower;
	public GUITexture m_cueTexture;
	public GUITexture m_cuePowerBG;
	public GUITexture m_pauseButton;

	public Rect m_cueTextureClip;
	public Rect m_cueTextureRender;

	public GameObject m_WBRotationalObject;
	public GameObject m_cue;

	/// <summary>
	/// Static so that SetMenuDisplayedHide can clear it without a HUD reference. While it is true,
	/// tapping the pause button does not create a second pause object.
	/// </summary>
	public static bool settingMenuDisplayed;
	public float m_slideSensibility;
	public GameObject m_pause;

	public Texture2D m_timerBarContainerTexture;
	public Texture2D m_timerBarTexture;
	public Vector3 m_timerLeftBarContainerPosition;
	public Vector3 m_timerLeftBarOffset;
	public Vector3 m_timerRightBarContainerPosition;
	public Vector3 m_timerRightBarOffset;

	public Rect m_powerSlideArea;

	private Game m_game;

	/// <summary>
	/// Horizontal drag of the cue in GUI units, which Move keeps between -240 and 0. Power is this
	/// value times POWER_MULTIPLIER, so a pulled-back cue gives a negative power.
	/// </summary>
	private Vector3 m_slideOffset;
	private Vector3 m_slideProgress;
	private bool m_slidingPower;
	private float m_initialLocalX;
	/// <summary>
	/// Target power magnitude for an automatic shot; while it is above zero, Update pulls the cue
	/// back on its own.
	/// </summary>
	private float m_maxPPower;
	private float m_power;

	private bool m_scoreInverted;
	private int m_scoreCount;

	/// <summary>
	/// ProgressiveShoot caps targets at this value. The slide floor of -240 times 170 gives -40800,
	/// which is past -36000, so a capped target can always be reached.
	/// </summary>
	private static float MAX_POWER = 36000;
	private static float POWER_MULTIPLIER = 170;

	private bool m_controlsEnabled;
	public bool ControlsEnabled
	{
		get
		{
			return m_controlsEnabled;
		}
		set
		{
			m_controlsEnabled = value;
		}
	}

	void Start()
	{
		settingMenuDisplayed = false;
		m_game = GameObject.Find("Game").GetComponent<Game>();

		m_slideProgress = Vector3.zero;
		m_slideOffset = Vector3.zero;
		m_slidingPower = false;

		m_cueTexture.texture = Store.GetInstance().Cue.Texture;

		// Kept so that Move can clamp the cue, and HitBall can put it back, relative to its
		// starting x.
		m_initialLocalX = m_cue.transform.localPosition.x;

		m_maxPPower = 0;

		m_scoreInverted = false;
		m_scoreCount = 0;

		m_controlsEnabled = true;
	}

	void Update()
	{
		foreach(Touch touch in Input.touches)
		{
			if(touch.phase == TouchPhase.Began)
				OnClickDown(new Vector3(touch.position.x, touch.position.y, 0));
			if(touch.phase == TouchPhase.Ended)
				OnClickUp(new Vector3(touch.position.x, touch.position.y, 0));
			if(touch.phase == TouchPhase.Moved)
				OnClick(new Vector3(touch.position.x, touch.position.y, 0));
		}

		// Automatic pull-back moves 100 units per second. With deltaTime 0.02, translate is 2, so
		// the offset drops by 2 and the power by 340 each frame. For a target of 36000 the shot
		// fires once the next step would pass -36000, which is near an offset of -211.8; power is
		// then set to exactly the target.
		if( m_maxPPower > 0 )
		{
			float translate = 100 * Time.deltaTime;
			m_power = (m_slideOffset.x) * POWER_MULTIPLIER;
			if( m_power - (translate * POWER_MULTIPLIER) < -m_maxPPower )
			{
				m_power = -m_maxPPower;
				HitBall();
				m_maxPPower = 0;
			}
			else
				Move(translate);
		}

	}

	void OnGUI()
	{
		Vector3 size = Surface.GetInstance().Size;

		GUI.matrix = Surface.GetInstance().Matrix;

		// GUI space has its origin at the top left, so the y fractions are flipped with 1 - y. The
		// group clips the cue texture, so only the part inside the clip rect is visible as the
		// offset shifts it.
		GUI.BeginGroup(new Rect(size.x*m_cueTextureClip.x, size.y*(1-m_cueTextureClip.y), m_cueTextureClip.width, m_cueTextureClip.height));
		GUI.DrawTexture(new Rect(m_cueTextureRender.x*size.x + m_slideOffset.x, size.y*(1-m_cueTextureRender.y) + m_slideOffset.y, m_cueTextureRender.width, m_cueTextureRender.height), m_cueTexture.texture);
		GUI.EndGroup();

		Color oldColor = GUI.color;

		// Timers


		// Timer player A
		{
			// The player whose turn it is gets a white container and the other gets dark grey
			// (38/255); the right-hand timer exists only when there is a second character.
			if(m_game.Turn.Player == m_game.PlayerB)
				GUI.color = new Color(38.0f / 255.0f, 38.0f / 255.0f, 38.0f / 255.0f);
			else
				GUI.color = Color.white;

			GUI.DrawTexture(new Rect(m_timerLeftBarContainerPosition.x*size.x, size.y*(1-m_timerLeftBarContainerPosition.y), m_timerBarContainerTexture.width, m_timerBarContainerTexture.height), m_timerBarContainerTexture);

			if(Match.GetInstance().CharacterB != null)
			{
				// Timer player B
				if(m_game.Turn.Player == m_game.PlayerA)
					GUI.color = new Color(38.0f / 255.0f, 38.0f / 255.0f, 38.0f / 255.0f);
				else
					GUI.color = Color.white;

				GUI.DrawTexture(new Rect(m_timerRightBarContainerPosition.x*size.x, size.y*(1-m_timerRightBarContainerPosition.y), m_timerBarContainerTexture.width, m_timerBarContainerTexture.height), m_timerBarContainerTexture);
			}


			// Timer bars

			if(m_game.Turn.Player == m_game.PlayerA)
			{
				GUI.color = new Color(1, 1, 1);

				// Both the on-screen width and the texture u-range are scaled by
				// TurnTime/MaxTurnTime, so the bar is cropped, not squashed. For example, 15 of 30
				// seconds draws half the width from texture u 0 to 0.5.
				GUI.DrawTextureWithTexCoords(new Rect(m_timerLeftBarContainerPosition.x*size.x + m_timerLeftBarOffset.x, size.y*(1-m_timerLeftBarContainerPosition.y) + m_timerLeftBarOffset.y,
													  m_timerBarTexture.width * (m_game.TurnTime/m_game.MaxTurnTime), m_timerBarTexture.height),
				                             m_timerBarTexture, new Rect(0, 0, m_game.TurnTime / m_game.MaxTurnTime, 1));

				if(Match.GetInstance().CharacterB != null)
				{
					GUI.color = new Color(38.0f / 255.0f, 38.0f / 255.0f, 38.0f / 255.0f);

					GUI.DrawTextureWithTexCoords(new Rect(m_timerRightBarContainerPosition.x*size.x + m_timerRightBarOffset.x, size.y*(1 - m_timerRightBarContainerPosition.y) + m_timerRightBarOffset.y,
														  m_timerBarTexture.width, m_timerBarTexture.height),
					                             m_timerBarTexture, new Rect(0, 0, 1, 1));
				}
			}
			else
			{
				GUI.color = new Color(38.0f / 255.0f, 38.0f / 255.0f, 38.0f / 255.0f);

				GUI.DrawTextureWithTexCoords(new Rect(m_timerLeftBarContainerPosition.x*size.x + m_timerLeftBarOffset.x, size.y*(1-m_timerLeftBarContainerPosition.y) + m_timerLeftBarOffset.y,
													  m_timerBarTexture.width, m_timerBarTexture.height),
				                             m_timerBarTexture, new Rect(0, 0, 1, 1));

				if(Match.GetInstance().CharacterB != null)
				{
					GUI.color = new Color(1, 1, 1);

					GUI.DrawTextureWithTexCoords(new Rect(m_timerRightBarContainerPosition.x*size.x + m_timerRightBarOffset.x, size.y*(1 - m_timerRightBarContainerPosition.y) + m_timerRightBarOffset.y,
														  m_timerBarTexture.width * (m_game.TurnTime/m_game.MaxTurnTime), m_timerBarTexture.height),
					                             m_timerBarTexture, new Rect(0, 0, m_game.TurnTime / m_game.MaxTurnTime, 1));
				}
			}

		}

		GUI.color = oldColor;




	}

	private void OnClick(Vector3 position)
	{
		if(!m_controlsEnabled)
			return;

		if(m_slidingPower)
		{
			// Dragging left gives a positive translate, which Move subtracts, so the cue is pulled
			// back. At sensibility 1, a 10-pixel drag gives an offset of -10, a power of -1700,
			// and moves the cue by 10/128 in local x.
			float translate = (m_slideProgress.x - position.x)*m_slideSensibility;
			Move(translate);

			m_power = (m_slideOffset.x) * POWER_MULTIPLIER;

			// Storing the last position makes each Moved event add only its own change.
			m_slideProgress = position;
		}
	}

	private void OnClickDown(Vector3 position)
	{
		if(!m_controlsEnabled)
			return;

		// The fractions are scaled to screen pixels without flipping y, because touch positions
		// have their origin at the bottom left.
		Rect powerSlideArea = new Rect(m_powerSlideArea.x*Screen.width, Screen.height*m_powerSlideArea.y, 
			                           m_powerSlideArea.width*Screen.width, m_powerSlideArea.height*Screen.height);

		if(powerSlideArea.Contains(position))
		{
			m_slideProgress = position;
			m_slidingPower = true;

			RotationalHUD WBRotationHUD = m_WBRotationalObject.GetComponent<RotationalHUD>();
			// Table rotation is turned off while the power slide is held, and HitBall turns it
			// back on.
			WBRotationHUD.RotationEnabled = false;
		}
	}

	/// <summary>
	/// Clears the pause flag and sets the time scale back to 1, so play runs at normal speed again.
	/// </summary>
	public static void SetMenuDisplayedHide()
	{
		settingMenuDisplayed = false;
		Time.timeScale = 1;
	}

	private void OnClickUp(Vector3 position)
	{
		// The pause button is checked before ControlsEnabled, so it still opens while the controls
		// are disabled.
		if(m_pauseButton.HitTest(position))
		{
			if(!settingMenuDisplayed)
			{
				settingMenuDisplayed = true;
				Instantiate(m_pause);

				SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Button);
			}
		}


		if(!m_controlsEnabled)
			return;

		// Only a touch that began inside the power area fires a shot when it is released.
		if(!m_slidingPower)
			return;

		HitBall();
		return;
	}

	public void ProgressiveShoot(float power)
	{
		if(power > MAX_POWER)
			power = MAX_POWER;

		m_maxPPower = power;
	}

	private void HitBall()
	{

		// A pull under 300 in magnitude (an offset under about 1.76) cancels the shot: the slide
		// state and rotation are reset, but Game.HitBall is not called.
		if(Mathf.Abs(m_power) < 300)
		{
			m_power = 0;
			m_slideProgress = Vector3.zero;
			m_slideOffset = Vector3.zero;

			m_slidingPower = false;
			RotationalHUD WBRotationHUD = m_WBRotationalObject.GetComponent<RotationalHUD>();
			WBRotationHUD.RotationEnabled = true;
			return;
		}

		// The signed power is passed as it stands; the fields are reset only after the call.
		m_game.HitBall(m_power);

		m_power = 0;
		m_slideProgress = Vector3.zero;
		m_slideOffset = Vector3.zero;

		m_slidingPower = false;
		m_cue.transform.localPosition = new Vector3(m_initialLocalX, m_cue.transform.localPosition.y, m_cue.transform.localPosition.z);

		RotationalHUD WBRotationHUD2 = m_WBRotationalObject.GetComponent<RotationalHUD>();
		WBRotationHUD2.RotationEnabled = true;
	}

	private void Move(float translate)
	{
		// The cue object moves only while the offset is strictly inside its range; on the clamped
		// steps only the offset changes.
		m_slideOffset.x -= translate;
		if(m_slideOffset.x < -240)
		{
			m_slideOffset.x = -240;
		}
		else if(m_slideOffset.x > 0)
		{
			m_slideOffset.x = 0;
		}
		else
		{
			m_cue.transform.localPosition = new Vector3(m_cue.transform.localPosition.x + translate / 128, m_cue.transform.localPosition.y, 
			                                            m_cue.transform.localPosition.z);
		}

		// Keeps the cue into screen area
		if(m_cue.transform.localPosition.x < m_initialLocalX)
		{
			m_cue.transform.localPosition = new Vector3(m_initialLocalX, m_cue.transform.localPosition.y, m_cue.transform.localPosition.z);
		}
		if(m_cue.transform.localPosition.x > m_initialLocalX + 2.0f)
		{
			m_cue.transform.localPosition = new Vector3(m_initialLocalX + 2.0f, m_cue.transform.localPosition.y, m_cue.transform.localPosition.z);
		}
	}

	public void BallPottedA(Ball ball)
	{
		if(ball.Id == BallIds.Eight)
			return;
		
		int number = (int)ball.Id;
		
		string stringNumber = number.ToString();
		// The first ball potted in the match decides which rack is which. For player A, a stripe
		// (Nine or higher) keeps the stripes on the right, and a solid flips them. BallPottedB
		// uses the reverse mapping.
		if(m_scoreCount == 0)
		{
			if(ball.Id >= BallIds.Nine)
				m_scoreInverted = false;
			else if(ball.Id <= BallIds.Seven)
					m_scoreInverted = true;
		}

		GameObject ballToShow = null; 
		if(!m_scoreInverted)
		{
			// Each rack child is found by the ball's numeric id as a string, so the children must
			// be named after the ball numbers.
			ballToShow = GameObject.Find("Potted Balls Right").transform.Find(stringNumber).gameObject;
		}
		else
		{
			ballToShow = GameObject.Find("Potted Balls Left").transform.Find(stringNumber).gameObject;
		}

		ballToShow.SetActive(true);

		// Both BallPottedA and BallPottedB share this count, so only the very first ball potted by
		// either player sets the orientation.
		m_scoreCount++;
	}

	public void BallPottedB(Ball ball)
	{
		if(ball.Id == BallIds.Eight)
			return;
		
		int number = (int)ball.Id;
		string stringNumber = number.ToString();
		
		if(m_scoreCount == 0)
		{
			if(ball.Id >= BallIds.Nine)
				m_scoreInverted = true;
			else if(ball.Id <= BallIds.Seven)
					m_scoreInverted = false;
		}

		GameObject ballToShow = null; 
		if(!m_scoreInverted)
		{
			ballToShow = GameObject.Find("Potted Balls Right").transform.Find(stringNumber).gameObject;
		}
		else
		{
			ballToShow = GameObject.Find("Potted Balls Left").transform.Find(stringNumber).gameObject;
		}

		ballToShow.SetActive(true);
		
		m_scoreCount++;
	}


}
