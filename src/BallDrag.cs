/*
 * Lets a touch drag this ball to a new spot on the table. A touch that begins over the ball starts
 * a drag and turns the cue off through the Game object. Each move re-places the ball if the spot
 * under the finger is free bed. Lifting the finger ends the drag and turns the cue back on. m_drag
 * is the shared state that gates moves and releases, and touches are handled in list order within
 * each frame.
 */
using UnityEngine;

public class BallDrag : MonoBehaviour {

	private bool m_drag;
	private Vector3 m_downPosition;
	
	void Start () {
		m_drag = false;
		m_downPosition = Vector3.zero;
	}
	
	void Update () {
		foreach (Touch touch in Input.touches) {
			if(touch.phase == TouchPhase.Began) {
				OnClickDown(new Vector3(touch.position.x, touch.position.y, 0.0f));
			}
			
			if(touch.phase == TouchPhase.Ended) {
				OnClickUp(new Vector3(touch.position.x, touch.position.y, 0.0f));
			}
			
			if (touch.phase == TouchPhase.Moved) {
				OnClick(new Vector3(touch.position.x, touch.position.y, 0.0f));
			}
		}
	}

    private void OnClick(Vector3 position)
    {
        if (!m_drag)
        {
            return;
        }

        // Clears all motion on each move so leftover physics velocity does not carry the ball away
        // from the spot it is placed on.
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;

        bool isClean = true;
        bool isBed = false;

        m_downPosition = Camera.main.ScreenToWorldPoint(position);

        // Before the first shot, x is clamped up to 6; for example, a touch that maps to x 2
        // places the ball at x 6.
        if (!Match.GetInstance().FirstShootDone && m_downPosition.x < 6)
            m_downPosition.x = 6;

        Ray ray = new Ray(m_downPosition, Vector3.down);
        // A 0.45 sphere cast straight down from that point tests the spot the ball would take.
        RaycastHit[] hits = Physics.SphereCastAll(ray, 0.45f);    //0.45

        // The spot is rejected if any other hit is a ball, a border or a rack, and it is accepted
        // only if the bed was also hit.
        foreach (RaycastHit hit in hits)
        {
            if (hit.collider.gameObject == gameObject)
            {
                continue;
            }

            if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Balls") || 
                hit.collider.gameObject.tag == "Border Bed" ||
                hit.collider.gameObject.tag == "Rack" )
            {
                isClean = false;
            }
            else if (hit.collider.gameObject.tag == "Bed")
            {
                isBed = true;
            }
        }



        if (isClean && isBed)
        {
            // Only y is kept from the ball itself, so it moves across the table plane at its
            // current height.
            gameObject.transform.position = new Vector3(m_downPosition.x, gameObject.transform.position.y, m_downPosition.z);
        }
    }

    private void OnClickDown(Vector3 position)
    {
        Ray ray = new Ray(Camera.main.ScreenToWorldPoint(position), Vector3.down);
        // This cast uses a wider 1.0 radius than the 0.45 placement check, so a touch slightly off
        // the ball still starts the drag.
        RaycastHit[] hits = Physics.SphereCastAll(ray, 1.0f);

        foreach (RaycastHit hit in hits)
        {
            if (hit.collider.gameObject == gameObject)
            {
                StartDrag(position);
                break;
            }
        }
    }

    private void OnClickUp(Vector3 position)
    {
        // A release with no active drag does nothing, so the cue is reactivated only by a release
        // that ends a drag.
        if (m_drag)
            EndDrag();
    }

    private void StartDrag(Vector3 position)
    {
        m_drag = true;
        m_downPosition = Camera.main.ScreenToWorldPoint(position);
        
        GameObject.Find("Game").GetComponent<Game>().ForceDeactivateCue();
    }

    private void EndDrag()
    {
        m_drag = false;
        
        GameObject.Find("Game").GetComponent<Game>().ForceActivateCue();
    }
}
