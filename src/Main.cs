/*
 * Waits four seconds after scene start, then tells the ad library loading is done. When the
 * loading ad closes, it loads the "Main" scene. The listener is registered in Start and removed in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using BxLib.BxAds;
public class Main : MonoBehaviour, IBXListener
{

	void Start ()
	{
		BxAds.GetInstance().AddListener(this);
		StartCoroutine(WaitAndNotifyLoaded());
	}
	IEnumerator WaitAndNotifyLoaded() {
		//Wait for 4 second
		
		yield return new WaitForSeconds(4);

		// Runs only once the four-second wait has finished.
		BxAds.GetInstance().OnLoaded();
	}

	void RedirectToMainMenu(bool b )
	{
		Application.LoadLevel("Main");
	}
	

	void Update ()
	{
	}
	void OnDestroy()
	{
		BxAds.GetInstance().RemoveListener(this);
	}
	public void onAdLoadClosed()
	{
		Application.LoadLevel("Main");
	}
	
	public void onAdWinClosed()
	{
	
	}
	
	public void onAdLoseClosed()
	{
	}
	
	public void onAdExitClosed()
	{
	}
	public void onAdRewardedClosed()
	{
	}
	
	public void onConsentResult(bool setting,bool sdkAcceptable,bool personalized)
	{
	}
}
