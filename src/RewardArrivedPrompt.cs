/*
 * Popup announcing a coin reward: it scales in with a cash sound, shows the Coins value, and
 * closes on any touch release.
 */
using UnityEngine;

public class RewardArrivedPrompt : MonoBehaviour {
    
    float m_coins;

    public GUIText m_coinsText;

    public float Coins {
        set {
            m_coins = value;
        }
        get {
            return m_coins;
        }
    }

    void Start () {

        iTween.ScaleFrom(gameObject, iTween.Hash("scale", new Vector3(0.1f, 0.1f, 0.1f), "time", 1, "easetype", iTween.EaseType.easeOutElastic));

        SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Cash);
    }

    void Update () {

        foreach (Touch touch in Input.touches) {
            if (touch.phase == TouchPhase.Ended)
                OnClickUp(new Vector3(touch.position.x, touch.position.y, 0));
        }

        // Rewritten every frame, so a Coins value set after Start still shows.
        m_coinsText.text = m_coins.ToString();
    }

    void OnClickUp(Vector3 position)
    {
        Destroy(gameObject);
    }
}
