/*
 * Lists the tables for the current game mode as horizontally scrollable buttons, each showing its
 * entry fee and prize. Coins, level, the experience bar and the gift countdown are refreshed every
 * frame. A touch-down records the pointer; moves become clamped scrolling once one is large
 * enough. A release opens the shop, goes back, or, when no scroll happened, buys a table ticket.
 * Buying sets the match fee and prize and loads the next scene.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MenuTables : MonoBehaviour {

    /// <summary>
    /// Limits are in fractions of the surface width; OnClick multiplies them by that width before
    /// comparing them with m_scrolled in pixels.
    /// </summary>
    public float m_scrollLeftLimit;
    public float m_scrollRightLimit;

    public GUITexture m_back;
    public GUITexture m_shop;

    public GUITexture m_experienceBar;

    public GUIText m_coinsBG;

    public GUIText m_coins;

    public GUIText m_level;

    public GUIText m_giftTime;

    public GameObject m_tablePrefab;

    public Vector3 m_tableMargin;

    public Vector3 m_AIInitialPosition;
    public Vector3 m_versusInitialPosition; 
    public Vector3 m_practiceInitialPosition;

    public GameObject m_notEnoughtCoinsPrompt;

    private Vector3 m_scrollLastPointer;
    /// <summary>
    /// Total horizontal scroll in pixels, kept between the two scaled limits.
    /// </summary>
    private Vector3 m_scrolled;
    /// <summary>
    /// Set by OnClick once a drag passes the threshold and cleared on every release, so a drag is
    /// not also taken as a table tap.
    /// </summary>
    private bool m_scrolling;

    /// <summary>
    /// Tickets and buttons share indexes: button i shows ticket i's fee and prize.
    /// </summary>
    private List<TableTicket> m_tableTickets;
    private List<GameObject> m_tableButtons;
	

    public GameObject m_rewardPromptPrefab;

	// Use this for initialization
	void Start () {
        m_scrolled = Vector3.zero;
        m_scrollLastPointer = Vector3.zero;
        m_scrolling = false;

        Vector3 tableInitialPositions = Vector3.zero;

        // The mode picks both the ticket list and the first button's position.
        switch (Match.GetInstance().Mode)
        {
            case GameMode.AI:
                m_tableTickets = Store.GetInstance().TableIATickets;
                tableInitialPositions = m_AIInitialPosition;
                break;

            case GameMode.Practice:
                m_tableTickets = Store.GetInstance().TablePracticeTickets;
                tableInitialPositions = m_practiceInitialPosition;
                break;

            case GameMode.Versus:
                m_tableTickets = Store.GetInstance().TableVersusTickets;
                tableInitialPositions = m_versusInitialPosition;
                break;
        }
        m_tableButtons = new List<GameObject>();

        foreach (TableTicket ticket in m_tableTickets)
        {
            GameObject tableButton = (GameObject)Instantiate(m_tablePrefab);

            GUIText feeText = tableButton.transform.FindChild("Fee").GetComponent<GUIText>();
            GUIText prizeText = tableButton.transform.FindChild("Prize").GetComponent<GUIText>();

            feeText.text = ticket.Price.ToString();
            prizeText.text = ticket.Prize.ToString();

            tableButton.transform.position = tableInitialPositions;
            tableInitialPositions += m_tableMargin;

            m_tableButtons.Add(tableButton);
        }

        Store.GetInstance().GiftReceived += HandleGiftReceived;
	}

    void OnDestroy()
    {
        Store.GetInstance().GiftReceived -= HandleGiftReceived;
    }

	// Update is called once per frame
	void Update () {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            MenuCommon.GetInstance().LoadPrevScene();
        }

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

        // Gift
        Store.GetInstance().RefreshGift();

        TimeSpan time = Store.GetInstance().TimeLeftForGift();
        m_giftTime.text = time.Hours.ToString() +":"+ time.Minutes.ToString()+":"+time.Seconds.ToString();

        float coins = Store.GetInstance().Coins;
        m_coins.text = coins.ToString();
        m_coinsBG.text = coins.ToString();

        m_level.text = User.GetInstance().Level.ToString();
        float infoExp = User.GetInstance().ExperienceProportion();
        float barMaxWidth = m_experienceBar.texture.width;
        // A negative inset width trims the bar by the unfilled share of experience; with a
        // 200-pixel texture, proportion 0.25 and scale 1, the width is -150.
        m_experienceBar.pixelInset = new Rect(0, 0, -barMaxWidth * (1 - infoExp) * Surface.GetInstance().Scale.x, 0);
	}

    void OnClickUp(Vector3 position)
    {

        // A prompt copy on screen blocks every tap, as in the shop.
        if (GameObject.Find("Not Enough Coins Prompt(Clone)") != null ||
            GameObject.Find("Reward Arrived Prompt(Clone)") != null)
            return;

        if (m_shop.HitTest(position))
        {
            ShopClick();
        }
        else if (m_back.HitTest(position))
        {
            BackClick();
        }

        // Table taps are skipped on the release that ends a scroll; the flag is then cleared for
        // the next touch.
        if (!m_scrolling)
        {
            for (int i = 0; i < m_tableButtons.Count; i++)
            {
                TableTicket ticket = m_tableTickets[i];
                GameObject tableButton = m_tableButtons[i];
                GUITexture texture = tableButton.GetComponent<GUITexture>();
                if (texture.HitTest(position))
                {
                    TableClick(ticket);
                }
            }
        }
        
        m_scrolling = false;
    }

    void OnClickDown(Vector3 position)
    {
        // Storing the pointer here makes the first move's delta start from the touch point.
        m_scrollLastPointer = position;
    }

    void OnClick(Vector3 position)
    {
        Vector3 delta = position - m_scrollLastPointer;
        float magnitude = delta.magnitude;

        m_scrollLastPointer = position;

        // Scrolling starts only when there is more than one table and a single move covers more
        // than 5 pixels; once set, it lasts until release.
        if (m_tableButtons.Count > 1 && magnitude > 5)
            m_scrolling = true;

        if (m_scrolling)
        {
            Vector3 sizeVec = Surface.GetInstance().Size;
            // Clamp example: with a surface width of 800 and a right limit of 0.5, the cap is 400
            // pixels; if 380 are already scrolled, a 50-pixel move is cut to 20.
            if (delta.x > 0)
            {
                if (m_scrolled.x + delta.x > (m_scrollRightLimit*sizeVec.x))
                {
                    delta.x = (m_scrollRightLimit * sizeVec.x) - m_scrolled.x;
                }
            }
            else if (delta.x < 0)
            {
                if (m_scrolled.x + delta.x < (m_scrollLeftLimit*sizeVec.x))
                {
                    delta.x = (m_scrollLeftLimit * sizeVec.x) - m_scrolled.x;
                }
            }

            m_scrolled.x += delta.x;

            for (int i = 0; i < m_tableButtons.Count; i++)
            {
                Vector3 pos = m_tableButtons[i].transform.position;
                Vector3 p = delta;
                p.y = 0;
                // Dividing by the surface width turns the pixel delta into position units, so the
                // 20-pixel move above shifts each button by 0.025.
                p.x = p.x / sizeVec.x;
                pos += p;
                m_tableButtons[i].transform.position = pos;
            }
        }

    }



    void SettingsClick()
    {
    }

    void ShopClick()
    {
        SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Button);
        MenuCommon.GetInstance().LoadScene("Store");
    }

    void CoinsClick()
    {
    }

    void CharacterClick()
    {
    }

    void BackClick()
    {
        SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Button);

        MenuCommon.GetInstance().LoadPrevScene();
    }

   
    /// <summary>
    /// The virtual purchase charges the fee. On success, the match records the fee and prize, and
    /// Practice loads Game while other modes load Versus. On failure, the not-enough-coins prompt
    /// appears and the error sound plays.
    /// </summary>
    void TableClick(TableTicket ticket)
    {
        if (m_scrolling)
            return;

		if (Store.GetInstance().BuyTicket_Virtual(ticket))
        {
            Match.GetInstance().Fee = ticket.Price;
            Match.GetInstance().Prize = ticket.Prize;

            SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Button);

            if (Match.GetInstance().Mode == GameMode.Practice)
            {
                MenuCommon.GetInstance().LoadScene("Game");
            }else{
				MenuCommon.GetInstance().LoadScene("Versus");
			}
        }
        else
        {
            Instantiate(m_notEnoughtCoinsPrompt);

            SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Error);
        }

    }

    void HandleGiftReceived(float coinsReceived)
    {
        GameObject rewardPrompt = (GameObject)Instantiate(m_rewardPromptPrefab);
        rewardPrompt.GetComponent<RewardArrivedPrompt>().Coins = coinsReceived;
    }
}
