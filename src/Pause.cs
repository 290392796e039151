/*
 * Pause menu whose close, leave and options labels are hit-tested when a touch is released. Start
 * stops game time, subscribes to ad callbacks and freezes game actions; OnDestroy undoes the
 * subscription and the freeze, and the close and options buttons both end by destroying this
 * object. Leaving goes through a lose ad, and only that ad's close callback returns to the Main
 * scene.
 */
using UnityEngine;
using BxLib.BxAds;

public class Pause : MonoBehaviour, IBXListener {
    
    public GUIText m_close;
    public GUIText m_leave;
    public GUIText m_options;

    public GameObject m_settings;
    
    void Start () {

        // Time stays at zero while the menu is open; closing or leaving restores it.
        Time.timeScale = 0f;

        BxAds.GetInstance().AddListener(this);

        enabled = true;

        Game.GetInstance().FreezeGameActions();
    }

    void Update () {

        // Only the release phase does anything; the down and move handlers are empty.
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
        }
    }
    
    void OnClickUp(Vector3 position)
    {
        
        if (m_close.HitTest(position))
        {
            
            // Destroy takes effect at the end of the frame, so the sound and HUD call below still
            // run; OnDestroy then unfreezes game actions.
            Destroy(gameObject);

            SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Button);

            HUD.SetMenuDisplayedHide();
        }

        if (m_leave.HitTest(position))
        {
            SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Button);
            
            // The scene change happens later, in onAdLoseClosed, once the ad system reports that
            // the lose ad has closed.
            BxAds.GetInstance().OnLose(false);
        }

        if (m_options.HitTest(position)) {
            
            SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Button);
            
            GameObject obj = Instantiate(m_settings) as GameObject;
            
            Transform[] childs = obj.GetComponentsInChildren<Transform>();

            // Each transform in the copy, root included, gets 200 added to its z; children also
            // move with their parent.
            foreach (Transform transform in childs) {
                Vector3 position2 = transform.position;
                position2.z += 200;
                transform.position = position2;
            }

            GameObject hud = GameObject.Find("HUD");

            // Turns off the HUD script and hides all its GUI textures and texts. GameObject.Find
            // returns null when no object is named HUD, and this line then throws.
            hud.GetComponent<HUD>().enabled = false;

            GUITexture[] textures = hud.GetComponentsInChildren<GUITexture>();

            foreach(GUITexture texture in textures){
                texture.enabled = false;
            }

            GUIText[] texts = hud.GetComponentsInChildren<GUIText>();

            foreach(GUIText text in texts)
            {
                text.enabled = false;
            }

            // Removing the pause menu runs OnDestroy, which unfreezes game actions while the
            // settings stay open.
            Destroy(gameObject);
        }
    }

    void OnClickDown(Vector3 position)
    {
    }

    void OnClick(Vector3 position)
    {
    }

    void OnDestroy() {
        BxAds.GetInstance().RemoveListener(this);

        Game.GetInstance().UnfreezeGameActions();
    }

    //======================================================================
    // Ads callbacks
    //======================================================================

    public void onAdLoadClosed() {
        
    }
    
    public void onAdWinClosed() {
        
    }
    
    /// <summary>
    /// Reached after the leave button's OnLose request; it hides the menu and returns to the Main
    /// scene.
    /// </summary>
    public void onAdLoseClosed() {

        HUD.SetMenuDisplayedHide();
        MenuCommon.GetInstance().LoadScene("Main");
    }
    
    public void onAdExitClosed() {
        
    }
    
    public void onAdRewardedClosed() {
        
    }

    public void onConsentResult(bool isConsent, bool alwaysConsent, bool alwaysAds) {
        
    }
}
