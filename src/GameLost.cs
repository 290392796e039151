/*
 * Shows the loss screen. It fills the coin and experience labels from the Store and User gained
 * values, plays a sound and freezes game time. Lifting any touch returns to the Main scene.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class GameLost : MonoBehaviour {
	
	public GUIText m_coins;
	public GUIText m_experience;

	public AudioClip m_sound;
	
	// Use this for initialization
	void Start () {
		m_coins.text = Store.GetInstance().CoinsGained.ToString();
		m_experience.text = User.GetInstance().ExperienceGained.ToString();
		
		audio.PlayOneShot(m_sound);

		// This halts physics and the Game turn timer, which depend on scaled time. OnDestroy
		// restores normal speed.
		Time.timeScale = 0;
	}

	void OnDestroy() {
		Time.timeScale = 1;
	}

	// Update is called once per frame
	void Update () {
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) {
				OnClickDown(new Vector3(touch.position.x, touch.position.y, 0));
			}
			if (touch.phase == TouchPhase.Ended) {
				OnClickUp(new Vector3(touch.position.x, touch.position.y, 0));
			}
			if (touch.phase == TouchPhase.Moved) {
				OnClick(new Vector3(touch.position.x, touch.position.y, 0));
			}
		}
	}
	
	private void OnClickUp(Vector3 position) {
		SoundManager.GetInstance().audio.PlayOneShot(SoundManager.GetInstance().Button);

		MenuCommon.GetInstance().LoadScene("Main");
	}
	
	private void OnClickDown(Vector3 position) {
	}
	
	private void OnClick(Vector3 position) {
	}
}
