/*
 * Shared holder for the button, cash and error sound clips, reached through GetInstance. Other
 * code plays these clips through its required AudioSource with PlayOneShot.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour {

    public AudioClip m_button;
    public AudioClip m_cash;
    public AudioClip m_error;
    
	//==========================================================================
	// Singleton Support
	//==========================================================================
	
	static SoundManager s_instance = null;

	public static SoundManager GetInstance() {
		return s_instance;
	}

    public AudioClip Button {
        get {
            return m_button;
        }
    }

    public AudioClip Cash {
        get {
            return m_cash;
        }
    }

    public AudioClip Error {
        get {
            return m_error;
        }
    }

	void Awake () {
	    
	    // The first instance to wake stays registered and is kept across scene loads; later ones
	    // return here and are neither registered nor kept.
	    if(s_instance != null) {
	        return;
	    }

        s_instance = this;

        DontDestroyOnLoad(gameObject);
	}
}
