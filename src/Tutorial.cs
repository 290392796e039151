/*
 * Runs a four-step touch tutorial that pauses the game on start and shows one hint panel at a
 * time, with an animated hand. Each touch that ends advances the steps from Timer to Direction to
 * Drag to Power. A touch ending on Power destroys the object, and its OnDestroy resumes the game
 * and stops all tweens. ChangeStage hides every panel and stops running tweens before showing the
 * next step, so one step's looping hand animation does not carry into the next.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public GameObject m_hand;
    public GameObject m_cuePower;
    public GameObject m_cueDirection;
    public GameObject m_timer;
    public GameObject m_drag;
    public GameObject m_timerLeft;

    /// <summary>
    /// Current step. Only ChangeStage writes it, and OnClickUp reads it to choose the next step.
    /// </summary>
    private TutorialStage m_stage;

    private enum TutorialStage
    {
        Timer = 0,
        Direction,
        Drag,
        Power
    }

    #region UNITY MONO METHODS
    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start ()
    {
        // Shows the first step, then calls Game.Pause, which pairs with the Game.Resume call in
        // OnDestroy.
        ChangeStage (TutorialStage.Timer);
        Game.Pause ();
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    private void OnDestroy ()
    {
        Game.Resume ();
        // iTween.Stop with no arguments stops every tween in the scene, including the looping hand
        // moves that would otherwise keep running.
        iTween.Stop ();
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update ()
    {
        // Only touches are read, not mouse input. Each touch that ends in a frame advances one
        // step, so two fingers lifting together skip a step.
        foreach (Touch touch in Input.touches) {
            if (touch.phase == TouchPhase.Began) {
                OnClickDown (new Vector3 (touch.position.x, touch.position.y, 0));
            }

            if (touch.phase == TouchPhase.Ended) {
                OnClickUp (new Vector3 (touch.position.x, touch.position.y, 0));
            }

            if (touch.phase == TouchPhase.Moved) {
                OnClick (new Vector3 (touch.position.x, touch.position.y, 0));
            }
        }
    }
    #endregion

    #region ANIMATION METHODS
    /// <summary>
    /// The second move waits 2 seconds, the length of the first, so the hand goes out and then
    /// comes back instead of the two tweens overlapping.
    /// </summary>
    private void CuePowerAnimationStart ()
    {
        //Fade in animation
        iTween.FadeFrom (m_cuePower, iTween.Hash ("alpha", 0, "time", 1f, "easetype", iTween.EaseType.linear));

        //Main move
        iTween.MoveTo (m_hand, iTween.Hash ("position", new Vector3 (0.48f, -0.02f, m_hand.transform.position.z),
        "time", 2.0f, "easetype", iTween.EaseType.easeInOutExpo));

        //Second move
        iTween.MoveTo (m_hand, iTween.Hash ("position", new Vector3 (0.21f, -0.02f, m_hand.transform.position.z),
        "time", 2.0f, "easetype", iTween.EaseType.easeInOutExpo, "delay", 2.0f));
    }

    private void CueDirectionAnimationStart ()
    {
        //Fade in animation
        iTween.FadeFrom (m_cueDirection, iTween.Hash ("alpha", 0, "time", 1f, "easetype", 
                                                       iTween.EaseType.linear, "delay", 1f));

        //Main move
        iTween.MoveTo (m_hand, iTween.Hash ("position", new Vector3 (0.55f, 0.2f, m_hand.transform.position.z),
        "time", 2.0f, "easetype", iTween.EaseType.easeInOutExpo));
        
        //Infinite move
        Vector3[] path = new Vector3[] {
            new Vector3(0.55f, 0.20f, m_hand.transform.position.z), 
            new Vector3(0.59f, 0.245f, m_hand.transform.position.z),
            new Vector3(0.60f, 0.325f, m_hand.transform.position.z),
            new Vector3(0.59f, 0.405f, m_hand.transform.position.z),
            new Vector3(0.55f, 0.45f, m_hand.transform.position.z)
        };
        // Starts once the 2-second move to the first path point ends, then ping-pongs along the
        // arc until ChangeStage or OnDestroy stops it.
        iTween.MoveTo (m_hand, iTween.Hash ("path", path, "time", 2.0f, "easetype", 
                                             iTween.EaseType.easeInOutExpo, "delay", 2.0f, "looptype",
                                             iTween.LoopType.pingPong));
    }

    /// <summary>
    /// Fades in the same panel that ChangeStage activated for this mode: m_timerLeft in practice
    /// mode, m_timer otherwise.
    /// </summary>
    private void TimerAnimationStart ()
    {
        //Fade in animation
        if (Match.GetInstance ().Mode == GameMode.Practice) {
            iTween.FadeFrom (m_timerLeft, iTween.Hash ("alpha", 0, "time", 1f, "easetype", iTween.EaseType.linear));
        } else {
            iTween.FadeFrom (m_timer, iTween.Hash ("alpha", 0, "time", 1f, "easetype", iTween.EaseType.linear));
        }
        
        //Main move
        iTween.MoveTo (m_hand, iTween.Hash ("position", new Vector3 (0.5f, 0.5f, m_hand.transform.position.z),
        "time", 2.0f, "easetype", iTween.EaseType.easeInOutExpo));
    }

    /// <summary>
    /// After the 2-second move, the hand ping-pongs between two points without end until it is
    /// stopped.
    /// </summary>
    private void DragAnimationStart ()
    {
        //Fade in animation
        iTween.FadeFrom (m_drag, iTween.Hash ("alpha", 0, "time", 1f, "easetype", iTween.EaseType.linear));
        
        //Main move
        iTween.MoveTo (m_hand, iTween.Hash ("position", new Vector3 (0.355f, 0.3f, m_hand.transform.position.z),
        "time", 2.0f, "easetype", iTween.EaseType.easeInOutExpo));

        //Infinite move
        iTween.MoveTo (m_hand, iTween.Hash ("position", new Vector3 (0.33f, 0.2f, m_hand.transform.position.z),
        "time", 2.0f, "easetype", iTween.EaseType.easeInOutExpo, "looptype", iTween.LoopType.pingPong,
                                             "delay", 2.0f));
    }
    #endregion

    #region PRIVATE METHODS
    private void ChangeStage (TutorialStage stage)
    {
        // Stops tweens first, so the ping-pong loops from the previous step end before the hand
        // gets new moves.
        iTween.Stop ();
        m_timer.SetActive (false);
        m_cueDirection.SetActive (false);
        m_drag.SetActive (false);
        m_cuePower.SetActive (false);
        m_timerLeft.SetActive (false);

        m_stage = stage;

        switch (stage) {
            case TutorialStage.Timer:
                if (Match.GetInstance ().Mode == GameMode.Practice) {
                    m_timerLeft.SetActive (true);
                } else {
                    m_timer.SetActive (true);
                }
                TimerAnimationStart ();
                break;
            case TutorialStage.Direction:
                m_cueDirection.SetActive (true);
                CueDirectionAnimationStart ();
                break;
            case TutorialStage.Drag:
                m_drag.SetActive (true);
                DragAnimationStart ();
                break;
            case TutorialStage.Power:
                m_cuePower.SetActive (true);
                CuePowerAnimationStart ();
                break;       
        }
    }

    private void OnClick (Vector3 position)
    {

    }

    private void OnClickDown (Vector3 position)
    {

    }

    private void OnClickUp (Vector3 position)
    {
        // The touch position is ignored, so a release anywhere advances the step.
        if (m_stage == TutorialStage.Timer) {
            ChangeStage (TutorialStage.Direction);
        } else if (m_stage == TutorialStage.Direction) {
            ChangeStage (TutorialStage.Drag);
        } else if (m_stage == TutorialStage.Drag) {
            ChangeStage (TutorialStage.Power);
        } else if (m_stage == TutorialStage.Power) {
            // Destroying the object triggers OnDestroy, which resumes the game.
            Destroy (gameObject);
        }
    }

    #endregion

}
