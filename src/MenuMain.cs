/*
 * Runs the main menu. Every frame it handles Escape, routes touches to buttons, refreshes the
 * store gift, and updates the coins, level, gift countdown and experience bar. The mode buttons
 * pick random character tickets, build a new Match, and load the "Tables" scene through
 * MenuCommon. Gift events from the Store create a reward prompt.
 */
using UnityEngine;

public class MenuMain : MonoBehaviour 
{
	public GUITexture m_versus;
	public GUITexture m_practice;
	public GUITexture m_CPU;
	public GUITexture m_settings;
	public GUITexture m_shop;
	public GUITexture m_quit;
	public GUITexture m_experienceBar;

	public GUIText m_coins;
	public GUIText m_level;
	public GUIText m_giftTime;

	public GameObject m_rewardPromptPrefab;


	void Start ()
	{
		// Subscribing here and unsubscribing in OnDestroy keep the Store singleton from calling
		// back into a destroyed menu.
		Store.GetInstance().GiftReceived += HandleGiftReceived;
	}

	void OnDestroy ()
	{
		Store.GetInstance().GiftReceived -= HandleGiftReceived;
	}
	
	void Update ()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			Application.Quit();
		}

		foreach(Touch touch in Input.touches)
		{
			if(touch.phase == TouchPhase.Began)
				OnClickDown(new Vector3(touch.position.x, touch.position.y, 0));
			if(touch.phase == TouchPhase.Ended)
				OnClickUp(new Vector3(touch.position.x, touch.position.y, 0));
			if(touch.phase == TouchPhase.Moved)
				OnClick(new Vector3(touch.position.x, touch.position.y, 0));
		}

		Store.GetInstance().RefreshGift();

		System.TimeSpan timeSpan = Store.GetInstance().TimeLeftForGift();
		float coins = Store.GetInstance().Coins;

		m_coins.text = coins.ToString();
		m_level.text = User.GetInstance().Level.ToString();
		// TimeSpan.Hours leaves out whole days, and the parts are not zero-padded; for example, 1
		// hour, 5 minutes and 9 seconds shows as 1:5:9.
		m_giftTime.text = timeSpan.Hours.ToString() + ":" + timeSpan.Minutes.ToString() + ":" + timeSpan.Seconds.ToString();

		float proportion = User.GetInstance().ExperienceProportion();
		float width = m_experienceBar.texture.width;
		// The negative width inset shrinks the bar by its missing share of experience. For
		// example, a proportion of 0.25, a texture width of 200 and a scale of 1 give -150.
		m_experienceBar.pixelInset = new Rect(0, 0, -width*(1-proportion)*Surface.GetInstance().Scale.x, 0);

	}

	private void OnClickUp(Vector3 position)
	{
		// Menu taps are ignored while either prompt clone is in the scene.
		if(GameObject.Find("Not Enough Coins Prompt(Clone)") != null || GameObject.Find("Reward Arrived Prompt(Clone)") != null)
			return;

		// Buttons are tested in this order, so if two areas overlap, the earlier one wins.
		if(m_CPU.HitTest(position))
			CPUClick();
		else if(m_practice.HitTest(position))
			PracticeClick();
		else if(m_quit.HitTest(position))
			QuitClick();
		else if(m_settings.HitTest(position))
			SettingsClick();
		else if(m_shop.HitTest(position))
			ShopClick();
		else if(m_versus.HitTest(position))
			HumanClick();
	}

	private void OnClickDown(Vector3 position)
	{

	}

	private void OnClick(Vector3 position)
	{

	}

	private void HumanClick()
	{
		CharacterTicket characterA = Store.GetInstance().RandomCharacterTicket();


		CharacterTicket characterB = Store.GetInstance().RandomCharacterTicket();
		// Draws again until the two tickets differ, so the store needs at least two different
		// tickets.
		while(characterA == characterB)
		{
			characterB = Store.GetInstance().RandomCharacterTicket();
		}
		Store.GetInstance().CharacterA = characterA;
		Store.GetInstance().CharacterB = characterB;

		Match.Instance(characterA, characterB, GameMode.Versus);

		SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Button);
		MenuCommon.GetInstance().LoadScene("Tables");
	}

	private void CPUClick()
	{
		CharacterTicket characterA = Store.GetInstance().RandomCharacterTicket();
		CharacterTicket characterB = Store.GetInstance().RandomCharacterTicket();
		while(characterA == characterB)
		{
			characterB = Store.GetInstance().RandomCharacterTicket();
		}
		Store.GetInstance().CharacterA = characterA;
		Store.GetInstance().CharacterB = characterB;

		Match.Instance(characterA, characterB, GameMode.AI);

		SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Button);
		MenuCommon.GetInstance().LoadScene("Tables");
	}

	private void PracticeClick()
	{
		CharacterTicket characterA = Store.GetInstance().RandomCharacterTicket();
		Store.GetInstance().CharacterA = characterA;
		// Practice has no second character; the HUD checks for this null to hide the right-hand
		// timer.
		Store.GetInstance().CharacterB = null;

		Match.Instance(characterA, null, GameMode.Practice);
		
		SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Button);
		MenuCommon.GetInstance().LoadScene("Tables");
	}

	private void SettingsClick()
	{
		SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Button);
		MenuCommon.GetInstance().LoadScene("Settings");
	}

	private void ShopClick()
	{
		SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Button);
		MenuCommon.GetInstance().LoadScene("Store");
	}

	private void CoinsClick()
	{

	}

	private void CharacterClick()
	{

	}

	private void QuitClick()
	{
		Application.Quit();
	}

	private void TutorialClick()
	{

	}

	private void HandleGiftReceived(float coinsReceived)
	{
		GameObject rewardPrompt = (GameObject)GameObject.Instantiate(m_rewardPromptPrefab);
		// The prompt receives the coin amount passed by the Store's gift event.
		rewardPrompt.GetComponent<RewardArrivedPrompt>().Coins = coinsReceived;
	}
}
