/*
 * Popup that scales in with an elastic ease, shows the time left until the next gift, and closes
 * on any touch release anywhere.
 */
using UnityEngine;

public class Prompt : MonoBehaviour {

    public GUIText m_time;

    void Start () {

        iTween.ScaleFrom(gameObject, iTween.Hash("scale", new Vector3(0.1f, 0.1f, 0.1f), "time", 1, "easetype", iTween.EaseType.easeOutElastic));
    }
    
    void Update () {

        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Ended)
                OnClickUp(new Vector3(touch.position.x, touch.position.y, 0));
        }

        System.TimeSpan time = Store.GetInstance().TimeLeftForGift();

        // The fields are not zero-padded and days are dropped, so 25 h 5 min 9 s shows as 1:5:9.
        m_time.text = time.Hours.ToString() + ":" + time.Minutes.ToString() + ":" + time.Seconds.ToString();
    }
    
    void OnClickUp(Vector3 position)
    {   
        Destroy(gameObject);
    }


}
