/*
 * Holds the ball type assigned to the player, which other code can set.
 */
using UnityEngine;

public class Player : MonoBehaviour {
    
    protected BallTypes m_ballType;

    public BallTypes BallType {
        get {
            return m_ballType;
        }
        set{
            m_ballType = value;
        }
    }
}
