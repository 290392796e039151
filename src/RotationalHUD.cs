/*
 * Turns an object around its vertical axis when a touch is dragged, and each frame casts a laser
 * from this object, drawing an aim line and an impact dot. A touch-down arms rotation, and each
 * move turns the object by the drag delta times the chosen sensitivity, reduced the farther the
 * touch is from the object on screen; touch-up disarms it. Other code can block dragging through
 * RotationEnabled, set angles with Rotate, or aim at an object by its screen position.
 */
using UnityEngine;

public class RotationalHUD : MonoBehaviour {

    public GameObject m_rotationObject;
    
    /// <summary>
    /// True only between a touch-down accepted while rotation was enabled and the next touch-up.
    /// </summary>
    bool m_rotate;
    bool m_rotationEnabled;
    
    /// <summary>
    /// Screen position of the previous accepted touch, used as the base for each move's delta.
    /// </summary>
    Vector3 m_touchLastPosition;

    LineRenderer m_aimRenderer;

    GameObject m_dot;

    CueSensitivity m_sensitivityType;
    
    /// <summary>
    /// Degrees of turn per screen unit of drag before the distance reduction; it is zero until
    /// Sensitivity is first set.
    /// </summary>
    float m_sensibility;
    
    public bool RotationEnabled {
        set{
            m_rotationEnabled = value;
        }
        get {
            return m_rotationEnabled;
        }
    }

    public Vector3 Angle {
        get {
            return m_rotationObject.transform.eulerAngles;
        }
    }

    public CueSensitivity Sensitivity {
        get {
            return m_sensitivityType;
        }
        set {
            m_sensitivityType = value;

            // A value outside the three cases keeps the previous factor, so a bad stored setting
            // on first load leaves it at 0 and dragging turns nothing.
            switch (m_sensitivityType) {
                case CueSensitivity.Slow:
                    m_sensibility = 0.06f;
                    break;
                case CueSensitivity.Normal:
                    m_sensibility = 0.16f;
                    break;
                case CueSensitivity.Fast:
                    m_sensibility = 0.28f;
                    break;
            }
        }
    }

    void Start () {

        m_rotationEnabled = true;

        m_rotate = false;
        
        m_touchLastPosition = new Vector3(0, 0);

        // The aim line and the dot are looked up by these exact names; if either is missing, Start
        // or Update throws NullReferenceException.
        m_aimRenderer = GameObject.Find("Aim Renderer").GetComponent<LineRenderer>();

        m_dot = GameObject.Find("Laser Dot"); 

        // The saved value is cast directly to the enum; Normal is the default when nothing is stored.
        Sensitivity = (CueSensitivity)PlayerPrefs.GetInt("sens", (int)CueSensitivity.Normal);
    }

    void Update () {

        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                OnClickDown(new Vector3(touch.position.x, touch.position.y, 0));
            }
            
            if (touch.phase == TouchPhase.Ended)
            {
                OnClickUp(new Vector3(touch.position.x, touch.position.y, 0));
            }
            
            if (touch.phase == TouchPhase.Moved)
            {
                OnClick(new Vector3(touch.position.x, touch.position.y, 0));
            }

            // Only the first touch in the list is handled each frame.
            break;
        }

        Vector3 xy = transform.position;
        // The ray starts 0.4 units along -right and checks up to 200 units in that direction.
        xy += -transform.right * 0.4f;

        Ray ray = new Ray(xy, -transform.right);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 200)) {

            m_aimRenderer.SetPosition(0, ray.origin);
            m_aimRenderer.SetPosition(1, hit.point);

            Vector3 scale = m_aimRenderer.renderer.material.mainTextureScale;

            // One texture repeat per 10 units of line, so a hit 30 units away gives 3.
            scale.x = 0.1f*hit.distance;

            m_aimRenderer.renderer.material.mainTextureScale = scale;

            // The noise texture repeats 0.035 times per unit along the line (1.05 at 30 units) and
            // 0.35 times across.
            m_aimRenderer.renderer.material.SetTextureScale("_NoiseTex", new Vector2(0.1f* hit.distance*0.35f, 0.35f));

            m_dot.renderer.enabled = true;

            m_dot.transform.position = hit.point;
            
            // The dot faces along the surface normal and uses this object's up as its up.
            m_dot.transform.rotation = Quaternion.LookRotation(hit.normal, transform.up);

        } else {
            // On a miss only the dot is hidden; the line keeps its last endpoints.
            m_dot.renderer.enabled = false;
        }
    }
    
    void FixedUpdate() {
        
    }
    
    void OnClick(Vector3 position)
    {
        if(!m_rotate)
            return;

        if(!m_rotationEnabled)
            return;

        Vector3 objectOnScreen = Camera.mainCamera.WorldToScreenPoint(m_rotationObject.transform.position);

        // A move event at the same spot as the last one changes nothing.
        if(m_touchLastPosition == position)
            return;

        float angle = m_rotationObject.transform.eulerAngles.y;
        
        Vector3 offset = position - objectOnScreen;
        Vector2 screen = new Vector3(Screen.width,Screen.height);
        
        // The turn weakens with screen distance, e.g. on 1280x720 (diagonal about 1469) a touch
        // 367 units from the object gives a factor of about 0.75.
        float reductor = 1 - offset.magnitude / screen.magnitude;

        
        // Screen y grows upward, so this branch handles a touch below the object. Below-left
        // subtracts dx and adds dy, below-right subtracts both, above-right adds dx and subtracts
        // dy, and above-left adds both.
        if(position.y < objectOnScreen.y) {

            if (position.x < objectOnScreen.x) {
                // Example: Normal sensitivity 0.16, a factor of 0.75 and a 10-unit move to the
                // right reduce the angle by 1.2 degrees.
                angle -= (position.x - m_touchLastPosition.x) * reductor * m_sensibility;
                angle += (position.y - m_touchLastPosition.y) * reductor * m_sensibility;
            }
            else {
                angle -= (position.x - m_touchLastPosition.x + position.y - m_touchLastPosition.y) * reductor * m_sensibility;
            }
        }
        else {
            if(position.x > objectOnScreen.x) {
                angle += (position.x - m_touchLastPosition.x) * reductor * m_sensibility;
                angle -= (position.y - m_touchLastPosition.y) * reductor * m_sensibility;
            }
            else {
                angle += (position.x - m_touchLastPosition.x + position.y - m_touchLastPosition.y) * reductor * m_sensibility;
            }
        }

        Rotate(new Vector3(m_rotationObject.transform.eulerAngles.x, angle, m_rotationObject.transform.eulerAngles.z));

        // Stored only after a move is applied, so moves ignored by the early returns keep
        // measuring from the older point.
        m_touchLastPosition = position;
    }

    void OnClickDown(Vector3 position)
    {
        if(!m_rotationEnabled)
            return;

        m_rotate = true;

        // Seeds the base point, so the first move's delta is measured from where the touch began.
        m_touchLastPosition = position;
    }

    void OnClickUp(Vector3 position)
    {
        // Clears the flag even when rotation is disabled.
        m_rotate = false;
    }

    public void Rotate(Vector3 rotation) {
        m_rotationObject.transform.eulerAngles = rotation;
    }
    
    public void Rotate(GameObject lookAt) {

        float angle = CalculateLookAngle(lookAt);
        // Keeps the current x and z angles and replaces only the yaw.
        Rotate(new Vector3(m_rotationObject.transform.eulerAngles.x, angle, m_rotationObject.transform.eulerAngles.z));
    }

    public float CalculateLookAngle(GameObject lookAt) {
        
        Vector2 self = Camera.mainCamera.WorldToScreenPoint(m_rotationObject.transform.position);

        Vector2 to = Camera.mainCamera.WorldToScreenPoint(lookAt.transform.position);
        
        // Atan2 of the screen offset gives the angle counterclockwise from screen right; negating
        // it makes a target straight above on screen give -90. The result lies between -180 and
        // 180.
        return -Mathf.Atan2(to.y - self.y, to.x - self.x)*Mathf.Rad2Deg;
    }
}
