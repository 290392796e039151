/*
 * Shows the cue shop: one GUI item per cue ticket, built from one of three prefabs according to
 * whether the cue is bought and equipped, plus a coin readout and a gift countdown. Start fills
 * m_cueItems in the same order as the store's CueTickets. OnClickUp, BuyCue and EquipCue rely on
 * that index alignment to find or replace a ticket's item. A successful virtual purchase equips
 * the cue at once. Gifts raised by the store open a reward prompt, and taps are ignored while that
 * prompt or the not-enough-coins prompt exists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MenuStore : MonoBehaviour {

    /// <summary>
    /// Selects which of the three tab panels SwitchTab shows.
    /// </summary>
    enum StoreTabs
    {
        Cue,
        Coin,
        Power
    }

    public GameObject m_cueItemPrefab;
    public GameObject m_cueItemBoughtPrefab;
    public GameObject m_cueItemEquippedPrefab;

    public GameObject m_rewardPromptPrefab;

    /// <summary>
    /// Screen position of the first cue item; item n sits at this position plus n times
    /// m_cueItemMargin.
    /// </summary>
    public Vector3 m_cueItemInitialPosition;
    public Vector3 m_cueItemMargin;

    public GUIText m_coinsBG;
    public GUITexture m_back;

    public GUIText m_giftTime;

    public GameObject m_coinsTab;
    public GameObject m_cuesTab;
    public GameObject m_powersTab;

    public GameObject m_notEnoughtCoinsPrompt;

    private StoreTabs m_tab;

    /// <summary>
    /// Index-aligned with the store's CueTickets; EquipCue swaps entries in place so the alignment
    /// holds.
    /// </summary>
    private List<GameObject> m_cueItems;
	
	// Use this for initialization
	void Start () {
        m_cueItems = new List<GameObject>();

        GameObject cueBought = null;
        // Copies only x and y, leaving z at 0.
        Vector3 cueInitialPosition = new Vector3(m_cueItemInitialPosition.x, m_cueItemInitialPosition.y);

        foreach (CueTicket ticket in Store.GetInstance().CueTickets)
        {
            // Unbought cues use the prefab that has a Buy child; bought cues use the equipped
            // prefab or the plain bought prefab.
            if (!ticket.Bought)
            {
                cueBought = (GameObject)Instantiate(m_cueItemPrefab);
            }
            else
            {
                if (ticket.Equipped)
                    cueBought = (GameObject)Instantiate(m_cueItemEquippedPrefab);
                else
                    cueBought = (GameObject)Instantiate(m_cueItemBoughtPrefab);
            }

            cueBought.transform.position = cueInitialPosition;
            Transform priceItem = cueBought.transform.FindChild("Price");
            // FindChild returns null when a prefab has no Price child, so the price is set only
            // where that child exists.
            if (priceItem != null)
            {
                priceItem.GetComponent<GUIText>().text = ticket.Price.ToString();
            }
            cueBought.transform.FindChild("Name").GetComponent<GUIText>().text = ticket.Name;
            cueBought.transform.FindChild("Item").GetComponent<GUITexture>().texture = ticket.Texture;

            cueInitialPosition += m_cueItemMargin;

            // Parenting each item to the cue tab lets SwitchTab show or hide the items together
            // with the tab.
            cueBought.transform.parent = m_cuesTab.transform;

            m_cueItems.Add(cueBought);
        }

        SwitchTab(StoreTabs.Cue);

        // The handler is added here and removed when the shop is destroyed.
        Store.GetInstance().GiftReceived += HandleGiftReceived;
	}

    /// <summary>
    /// Unsubscribing stops the store from calling a destroyed shop after a scene change.
    /// </summary>
    void OnDestroy()
    {
        Store.GetInstance().GiftReceived -= HandleGiftReceived;
    }
	
	// Update is called once per frame
	void Update () {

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

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            MenuCommon.GetInstance().LoadPrevScene();
        }

        m_coinsBG.text = Store.GetInstance().Coins.ToString();

        // Gift
        Store.GetInstance().RefreshGift();

        // The parts are joined without padding, so 1 hour, 5 minutes and 9 seconds shows as 1:5:9.
        TimeSpan time = Store.GetInstance().TimeLeftForGift();
        m_giftTime.text = time.Hours.ToString() + ":" + time.Minutes.ToString() + ":" + time.Seconds.ToString();
	}

    void OnClickUp(Vector3 position)
    {
        // Instantiate names copies with a "(Clone)" suffix, so finding these names shows whether a
        // prompt is still open; taps are ignored until it closes.
        if (GameObject.Find("Not Enough Coins Prompt(Clone)") != null ||
            GameObject.Find("Reward Arrived Prompt(Clone)") != null)
            return;

        List<CueTicket> cueTickets = Store.GetInstance().CueTickets;

        for (int i = 0; i < cueTickets.Count; i++)
        {
            CueTicket ticket = cueTickets[i];

            GameObject cueButton = m_cueItems[i];

            GUITexture background = cueButton.transform.FindChild("Background").GetComponent<GUITexture>();

            // An equipped cue has no action. A bought cue is equipped by a tap anywhere on its
            // background, and an unbought cue only through its Buy child.
            if (ticket.Equipped)
                continue;

            if (ticket.Bought)
            {
                if (background.HitTest(position))
                {
                    EquipCue(ticket);
                }
            }
            else
            {
                GUITexture buy = cueButton.transform.FindChild("Buy").GetComponent<GUITexture>();
                if (buy.HitTest(position))
                {
                    BuyCue(ticket);
                }
            }


        }

        if (m_back.HitTest(position))
        {
            BackClick();
        }
    }

    void OnClickDown(Vector3 position)
    {

    }

    void OnClick(Vector3 position)
    {

    }

    void BackClick()
    {
        SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Button);

        MenuCommon.GetInstance().LoadPrevScene();
    }

    /// <summary>
    /// Returns false for an already bought cue or a failed purchase; a failed purchase also spawns
    /// the not-enough-coins prompt and plays the error sound. A successful purchase equips the cue
    /// immediately.
    /// </summary>
    bool BuyCue(CueTicket ticket)
    {
        if ( ticket.Bought )
            return false;

        if (Store.GetInstance().BuyTicket_Virtual(ticket))
        {
            EquipCue(ticket);
        }
        else
        {
            Instantiate(m_notEnoughtCoinsPrompt);
            SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Error);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Finds the currently equipped index and the target index before calling the store, then
    /// replaces both GUI items. Example: with A equipped at 0 and B bought at 1, tapping B gives
    /// old index 0 and new index 1. Item 1 becomes an equipped-prefab copy with B's price, name and
    /// texture, and item 0 becomes a bought-prefab copy keeping A's name and texture.
    /// </summary>
    bool EquipCue(CueTicket ticket)
    {
        if (ticket.Equipped)
            return false;

        List<CueTicket> cueTickets = Store.GetInstance().CueTickets;

        int oldEquippedIdx = -1;
        int newEquippedIdx = -1; 

        for (int i = 0; i < cueTickets.Count; i++)
        {
            CueTicket t = cueTickets[i];
            if (t.Equipped)
                oldEquippedIdx = i;
            if (t == ticket)
                newEquippedIdx = i;
        }

        Store.GetInstance().EquipCue(ticket);

        if (newEquippedIdx > -1)
        {
            GameObject gameObject = m_cueItems[newEquippedIdx];

            // The replacement takes the old object's position and is parented to the cue tab
            // before the old object is destroyed.
            m_cueItems[newEquippedIdx] = (GameObject)Instantiate(m_cueItemEquippedPrefab, gameObject.transform.position, Quaternion.identity);
            m_cueItems[newEquippedIdx].transform.parent = m_cuesTab.transform;
            Transform priceItem = m_cueItems[newEquippedIdx].transform.FindChild("Price");
            if (priceItem != null)
            {
                priceItem.GetComponent<GUIText>().text = ticket.Price.ToString();
            }
            m_cueItems[newEquippedIdx].transform.FindChild("Name").GetComponent<GUIText>().text = ticket.Name;
            m_cueItems[newEquippedIdx].transform.FindChild("Item").GetComponent<GUITexture>().texture = ticket.Texture;

            Destroy(gameObject);

            if (oldEquippedIdx > -1)
            {
                GameObject oldObject = m_cueItems[oldEquippedIdx];
                string name = oldObject.transform.FindChild("Name").GetComponent<GUIText>().text;
                Texture texture = oldObject.transform.FindChild("Item").GetComponent<GUITexture>().texture;
                // The previously equipped item keeps only its name and texture; no price text is
                // set on the bought prefab.
                m_cueItems[oldEquippedIdx] = (GameObject)Instantiate(m_cueItemBoughtPrefab, oldObject.transform.position, Quaternion.identity);
                m_cueItems[oldEquippedIdx].transform.parent = m_cuesTab.transform;
                m_cueItems[oldEquippedIdx].transform.FindChild("Item").GetComponent<GUITexture>().texture = texture;
                m_cueItems[oldEquippedIdx].transform.FindChild("Name").GetComponent<GUIText>().text = name;

                Destroy(oldObject);
            }
        }

        SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Button);

        return true;
    }



    /// <summary>
    /// These handlers only record the tab and play the click sound; the visible panel changes only
    /// through SwitchTab.
    /// </summary>
    void PowerTabClick()
    {
        m_tab = StoreTabs.Power;
        SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Button);
    }

    void CoinTabClick()
    {
        m_tab = StoreTabs.Coin;
        SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Button);
    }

    void CueTabClick()
    {
        m_tab = StoreTabs.Cue;
        SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Button);
    }

    /// <summary>
    /// Hides all three panels, then activates the one matching the tab, so exactly one is visible.
    /// </summary>
    void SwitchTab(StoreTabs tab)
    {
        m_tab = tab;

        m_coinsTab.SetActive(false);
        m_cuesTab.SetActive(false);
        m_powersTab.SetActive(false);

        switch (m_tab)
        {
            case StoreTabs.Cue:
                m_cuesTab.SetActive(true);
                break;

            case StoreTabs.Coin:
                m_coinsTab.SetActive(true);
                break;

            case StoreTabs.Power:
                m_powersTab.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// OnClickUp looks for this prompt's clone name to block taps while it is open.
    /// </summary>
    void HandleGiftReceived(float coinsReceived)
    {
        GameObject rewardPrompt = (GameObject)Instantiate(m_rewardPromptPrefab);
        rewardPrompt.GetComponent<RewardArrivedPrompt>().Coins = coinsReceived;
    }

}
