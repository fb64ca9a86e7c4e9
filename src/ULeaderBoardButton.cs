using UnityEngine;

public class ULeaderBoardButton : UBaseButton {

	protected override void Start()
	{
		base.Start();

		// Hides itself if not authenticated when Start runs.
		SocialManager socialManager = SocialManager.GetInstance;
		if (socialManager && socialManager.Authenticated)
		{
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}

	protected override void OnClickActionLogic()
	{
		SocialManager socialManager = SocialManager.GetInstance;
		if(socialManager)
		{
			// If authenticated, just show the UI
			if(socialManager.Authenticated)
			{
				socialManager.ShowLeaderboardUI();
				// Removes the listener left by an earlier unauthenticated click, so a later
				// authentication does not open the UI again.
				socialManager.onAuthenticated.RemoveListener(socialManager.ShowLeaderboardUI);
			}
			else // Otherwise, start authentication process
			{
				// add an event to wait for authentication result
				socialManager.onAuthenticated.AddListener(socialManager.ShowLeaderboardUI);

				socialManager.AskAuthenticate();
			}
		}
	}

	protected override void UpdateVisualsActionLogic ()
	{
	}
}
