/*
 * Holds one player's turn: the player object and its cached Player component, whether the turn
 * began with ball in hand, and flags that callers set as the shot plays out.
 */
using UnityEngine;

public class Turn
{
    protected GameObject m_player;
    protected Player m_pcomponent;

    protected bool m_firstBIn;
    protected bool m_firstBHit;
    protected bool m_ballInHand;
    /// <summary>
    /// The constructor never sets this one, so it starts false from the field default.
    /// </summary>
    protected bool m_fault;
    protected bool m_shooted;
    protected bool m_shootAgain;

    public Turn (GameObject player, bool ballInHand)
    {
        m_player = player;
        // Cached once. The player object must carry a Player component, because the constructor
        // dereferences it right away.
        m_pcomponent = player.GetComponent<Player> ();
        m_pcomponent.BallType = m_pcomponent.BallType;

        m_ballInHand = ballInHand;

        m_firstBHit = false;
        m_shooted = false;
        m_firstBIn = false;
        m_shootAgain = false;
    }

    public GameObject Player {
        get {
            return m_player;
        }
    }

    public Player PComponent {
        get {
            return m_pcomponent;
        }
    }

    /// <summary>
    /// Read through the Player component on each access, so it follows later changes instead of
    /// holding a value taken at the start of the turn.
    /// </summary>
    public BallTypes BallType {
        get { 
            return m_pcomponent.BallType;
        }
    }

    public bool FirstBallIn {
        get {
            return m_firstBIn;
        }
        set {
            m_firstBIn = value;
        }
    }

    public bool FirstBallHit {
        get {
            return m_firstBHit;
        }
        set {
            m_firstBHit = value;
        }
    }

    public bool BallInHand {
        get {
            return m_ballInHand;
        }
        set {
            m_ballInHand = value;
        }
    }

    public bool Fault {
        get {
            return m_fault;
        }
        set {
            m_fault = value;
        }
    }

    public bool Shooted {
        get {
            return m_shooted;
        }
        set {
            m_shooted = value;
        }
    }

    public bool ShootAgain {
        get {
            return m_shootAgain;
        }
        set {
            m_shootAgain = value;
        }
    }

}
