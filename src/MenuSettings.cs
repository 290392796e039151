/*
 * Drives a settings panel for sound, cue sensitivity, the privacy policy and ad-consent
 * revocation, usable inside the Game scene and elsewhere. Start loads the audio state, stored
 * sensitivity, coins and consent into the GUI and freezes time. Update turns touch releases into
 * button handling in OnClickUp and routes Escape. The consentPopUpVisible flag is shared by these
 * paths: while the revoke popup is open, only its Yes and No buttons act. BackGame destroys the
 * panel, so OnDestroy restores the time scale and notifies the HUD.
 */
using UnityEngine;

public class MenuSettings : MonoBehaviour {

	private bool ConsentAccepted=false;	
	/// <summary>
	/// Mirrors whether the revoke popup is open; OnClickUp checks it to ignore other buttons until
	/// No or Escape closes the popup.
	/// </summary>
	private bool consentPopUpVisible = false;

	public  GUITexture m_soundON;
	public  GUITexture m_soundOFF;
	public  GUITexture m_sensitivityNormal;
	public  GUITexture m_sensitivityNormalPressed;
	public  GUITexture m_sensitivitySlow;
	public  GUITexture m_sensitivitySlowPressed;
	public  GUITexture m_sensitivityFast;
    public  GUITexture m_sensitivityFastPressed;
    public  GUIText m_coins;
	public  GameObject revokePopup;
	public  GUITexture revokeYes;
	public  GUITexture revokeNo;
	public  GUITexture revokeButton;
	public GUITexture policyButton;

	private CueSensitivity m_sensitivility;



	// Use this for initialization
	void Start () {
		ConsentAccepted = BxLib.BxAds.BxAds.GetInstance().isConsentAccepted();

		// Either a pause or zero volume counts as sound off, although the toggle below changes
		// only the volume.
		if (AudioListener.pause || AudioListener.volume == 0) {
			m_soundON.enabled = false;
			m_soundOFF.enabled = true;
		}
		else {
			m_soundON.enabled = true;
			m_soundOFF.enabled = false;
		}

        // Defaults to Normal when no preference is stored; the stored int is cast straight to the enum,
        // so an out-of-range value matches no case and leaves every sensitivity button as it was.
        SwitchSensitivity((CueSensitivity)PlayerPrefs.GetInt("sens", (int)CueSensitivity.Normal));

        m_coins.text = Store.GetInstance().Coins.ToString();

        // Inside the Game scene, every active camera found under the panel's parent is switched
        // off.
        if (Application.loadedLevelName == "Game")
        {
            Camera[] cameras = transform.parent.GetComponentsInChildren<Camera>();
            foreach (Camera cam in cameras) {
                cam.gameObject.SetActive(false);
            }                
        }

		// Shows the revoke button only while consent is accepted; OnClickUp also checks its active
		// state before opening the popup.
		revokeButton.active = ConsentAccepted;


        // Stops time-driven play while the panel is open; OnDestroy sets the scale back to 1.
        Time.timeScale = 0.0f;
	}


	public void RevokeConsent(){
		BxLib.BxAds.BxAds.GetInstance().saveConsentAccepted(false);
		Application.Quit();
	}

	/// <summary>
	/// Runs whenever the panel is destroyed, so the time scale is restored on any way out,
	/// including a scene change.
	/// </summary>
	void OnDestroy() 
    {
        HUD.SetMenuDisplayedHide();

        Time.timeScale = 1.0f;
    }
	
	// Update is called once per frame
	void Update () {
		// Taps act on release through OnClickUp; the began and moved handlers are empty in this
		// class.
		foreach (Touch tc in Input.touches)
        {
            if (tc.phase == TouchPhase.Began)
            {
                OnClickDown(new Vector3(tc.position.x, tc.position.y, 0));
            }
            if (tc.phase == TouchPhase.Ended)
            {
                OnClickUp(new Vector3(tc.position.x, tc.position.y, 0));
            }
            if (tc.phase == TouchPhase.Moved)
            {
                OnClick(new Vector3(tc.position.x, tc.position.y, 0));
            }
        }

        // Escape closes an open revoke popup first; otherwise it resumes play in the Game scene or
        // loads the previous scene elsewhere.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (Application.loadedLevelName == "Game")
            {
                if (revokePopup.active)
                {
                    revokePopup.SetActive(false);
                    consentPopUpVisible = false;
                }                
                else
                {
                    BackGame();
                }
            }
            else
            {
                if (revokePopup.active)
                {
                    revokePopup.SetActive(false);
                    consentPopUpVisible = false;
                }
                else
                {
                    MenuCommon.GetInstance().LoadPrevScene();
                }
            }
        }
		
	}

    void OnClickUp(Vector3 position)
    {
        // Sound and sensitivity buttons are tested in two separate chains, so one release is
        // checked against both. The enabled check keeps the hidden twin of a toggle from
        // responding.
        if (m_soundON.HitTest(position) && m_soundON.enabled)
        {
            // This return leaves the whole handler, so nothing else is tried for this touch while
            // the popup is open.
            if (consentPopUpVisible)
                return;

            AudioListener.volume = 0.0f;
            m_soundON.enabled = false;
            m_soundOFF.enabled = true;
        }
        else if (m_soundOFF.HitTest(position) && m_soundOFF.enabled)
        {
            if (consentPopUpVisible)
                return;

            AudioListener.volume = 1.0f;
            m_soundON.enabled = true;
            m_soundOFF.enabled = false;
        }

        if (m_sensitivityNormal.HitTest(position) && m_sensitivityNormal.enabled)
        {
            if (consentPopUpVisible)
                return;

            SwitchSensitivity(CueSensitivity.Normal);
        }
        else if (m_sensitivitySlow.HitTest(position) && m_sensitivitySlow.enabled)
        {
            if (consentPopUpVisible)
                return;

            SwitchSensitivity(CueSensitivity.Slow);
        }
        else if (m_sensitivityFast.HitTest(position) && m_sensitivityFast.enabled)
        {
            if (consentPopUpVisible)
                return;

            SwitchSensitivity(CueSensitivity.Fast);
        }
        else if (policyButton.HitTest(position) )
        {
            if (consentPopUpVisible)
                return;

            if (policyButton.active) {
				UnityEngine.Application.OpenURL("http://games-studio.example/3DPM/privacy-policy/");
			}

        }
		else if(revokeButton.HitTest(position))	
		{
			if (consentPopUpVisible)
                return;

			if(revokeButton.active){
				revokePopup.SetActive(true);
				consentPopUpVisible = true;
			}
		}
		else if(revokeNo.HitTest(position))
		{
			if(revokeNo.active){
				revokePopup.SetActive(false);
				consentPopUpVisible = false;
			}
		}
		else if(revokeYes.HitTest(position))
		{
			if(revokeYes.active){
				RevokeConsent();
				consentPopUpVisible = false;
			}
		}
    }
    void OnClickDown(Vector3 position)
    {

    }

    void OnClick(Vector3 position)
    {

    }

    /// <summary>
    /// Shows the pressed texture for the chosen option and the plain texture for the other two; for
    /// example, Slow enables m_sensitivitySlowPressed, m_sensitivityNormal and m_sensitivityFast.
    /// The value is saved under "sens" even when it did not change.
    /// </summary>
    void SwitchSensitivity(CueSensitivity sensitivity)
    {
        m_sensitivility = sensitivity;

        switch (m_sensitivility)
        {
            case CueSensitivity.Normal:
                m_sensitivityNormalPressed.enabled = true;
		        m_sensitivityNormal.enabled = false;
		        m_sensitivityFast.enabled = true;
		        m_sensitivityFastPressed.enabled = false;
		        m_sensitivitySlow.enabled = true;
		        m_sensitivitySlowPressed.enabled = false;
		        break;
			case CueSensitivity.Slow:
				m_sensitivityNormalPressed.enabled = false;
		        m_sensitivityNormal.enabled = true;
		        m_sensitivityFast.enabled = true;
		        m_sensitivityFastPressed.enabled = false;
		        m_sensitivitySlow.enabled = false;
		        m_sensitivitySlowPressed.enabled = true;
		        break;
			case CueSensitivity.Fast:
                m_sensitivityNormalPressed.enabled = false;
		        m_sensitivityNormal.enabled = true;
		        m_sensitivityFast.enabled = false;
		        m_sensitivityFastPressed.enabled = true;
		        m_sensitivitySlow.enabled = true;
		        m_sensitivitySlowPressed.enabled = false;
		        break;
        }

        PlayerPrefs.SetInt("sens", (int)m_sensitivility);
        // The live HUD is updated only in the Game scene and only when an object named "WB
        // Rotational" exists.
        if (Application.loadedLevelName == "Game" &&  GameObject.Find("WB Rotational"))
        {
            GameObject.Find("WB Rotational").GetComponent<RotationalHUD>().Sensitivity = m_sensitivility;
        }
    }

    /// <summary>
    /// Re-enables the HUD and every GUITexture and GUIText under it, then destroys the panel's
    /// parent. Destroy takes effect after the frame, so the flag reset below still runs before
    /// OnDestroy restores the time scale.
    /// </summary>
    void BackGame()
    {
        HUD hud = GameObject.Find("HUD").GetComponent<HUD>();

        hud.enabled = true;

        GUITexture[] guis = hud.GetComponentsInChildren<GUITexture>();
        foreach (GUITexture g in guis)
        {
            g.enabled = true;
        }

        GUIText[] texts = hud.GetComponentsInChildren<GUIText>();
        foreach (GUIText t in texts)
        {
            t.enabled = true;
        }

        Destroy(transform.parent.gameObject);
		consentPopUpVisible = false;
    }

}
