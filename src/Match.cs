/*
 * Holds the state of the current match: the two character tickets, the game mode, fee, prize, the
 * first-pot and first-shot flags, and lists of potted balls by group and by player. A single
 * static instance is replaced by Instance and read through GetInstance.
 */
using UnityEngine;
using System.Collections.Generic;

public class Match
{

	private static Match s_instance = null;
	private List<Ball> m_strippedPottedBalls;
	private List<Ball> m_solidPottedBalls;
	private List<Ball> m_playerAPottedBalls;
	private List<Ball> m_playerBPottedBalls;
	private bool m_firstBallPocked;
	private bool m_firstShootDone;
	
	private CharacterTicket m_characterA;
	private CharacterTicket m_characterB;
	private float m_fee;
	private float m_prize;
	private GameMode m_mode;

	public Match(CharacterTicket CTA, CharacterTicket CTB, GameMode mode)
	{
		m_characterA = CTA;
		m_characterB = CTB;
		m_mode = mode;
		m_solidPottedBalls = new List<Ball>(  );
		m_strippedPottedBalls = new List<Ball>(  );
		m_playerAPottedBalls = new List<Ball>(  );
		m_playerBPottedBalls = new List<Ball>(  );

		m_firstBallPocked = false;
		m_firstShootDone = false;
		m_prize = 0;
		m_fee = 0;
	}


	public static void Instance(CharacterTicket CTA, CharacterTicket CTB, GameMode mode)
	{
		// Each call replaces the current match, which drops its potted-ball lists and flags.
		s_instance = new Match(CTA, CTB, mode);
	}
	public static Match GetInstance( )
	{
		// With no match set, a default AI match is built from two fixed tickets, so readers never
		// get null.
		if(s_instance == null)
			s_instance = new Match(Store.GetInstance().FindCharacterTicket(CharacterIds.Ipsiloneddi), Store.GetInstance().FindCharacterTicket(CharacterIds.SecretaryODell), GameMode.AI);
		
		return s_instance;
	}

	public CharacterTicket CharacterA
	{
		get
		{
			return m_characterA;
		}
	}
	public CharacterTicket CharacterB
	{
		get
		{
			return m_characterB;
		}
	}

	/// <summary>
	/// The list is returned by reference, so callers who change it change the match state.
	/// </summary>
	public List<Ball> StrippedPottedBalls
	{
		get
		{
			return m_strippedPottedBalls;
		}
	}

	public List<Ball> SolidPottedBalls
	{
		get
		{
			return m_solidPottedBalls;
		}
	}

	public List<Ball> PlayerAPottedBalls
	{
		get
		{
			return m_playerAPottedBalls;
		}
	}
	public List<Ball> PlayerBPottedBalls
	{
		get
		{
			return m_playerBPottedBalls;
		}
	}

	public bool FirstBallPocked
	{
		get
		{
			return m_firstBallPocked;
		}
		set
		{
			m_firstBallPocked = value;
		}
	}

	public bool FirstShootDone
	{
		get
		{
			return m_firstShootDone;
		}
		set
		{
			m_firstShootDone = value;
		}
	}

	public float Fee
	{
		get
		{
			return m_fee;
		}
		set
		{
			m_fee = value;
		}
	}


	public float Prize
	{
		get
		{
			return m_prize;
		}
		set
		{
			m_prize = value;
		}
	}

	public GameMode Mode
	{
		get
		{
			return m_mode;
		}
		set
		{
			m_mode = value;
		}
	}

	public void BallPockedA(Ball ball)
	{
		BallPotted(ball);
		// The ball goes into the player's list even when BallPotted leaves it out of both group
		// lists, as happens for the cue ball and the eight.
		m_playerAPottedBalls.Add(ball);
	}

	public void BallPockedB(Ball ball)
	{
		BallPotted(ball);
		m_playerBPottedBalls.Add(ball);
	}

	private void BallPotted(Ball ball)
	{
		if( ball.Id == BallIds.Cue )
			return ;
		
		// Balls up to Seven count as solids and balls from Nine up as stripes. The eight matches
		// neither test.
		if( ball.Id <= BallIds.Seven )
		{
			m_solidPottedBalls.Add( ball );
		}
		else if( ball.Id >= BallIds.Nine )
		{
			m_strippedPottedBalls.Add( ball );
		}
	}

	public uint CalculateExperience()
	{
		uint result = 0;
		// Any mode not listed here gives 0 experience.
		switch (m_mode)
		{
			case GameMode.AI:
				result = 800U;
				break;
			case GameMode.Practice:
				result = 400U;
				break;
			case GameMode.Versus:
				result = 500U;
				break;
		}
		return result;
	}

}
