/*
 * Shows the end-of-run screen in one of two modes. If no rewarded video was used for this run,
 * Start first shows a prompt with two hit areas: the visible one fades into the stats view, and
 * the invisible one requests a rewarded video whose result comes back through
 * AdsController.onReward into OnReward. A completed video continues play on InGamePage, and a
 * cancelled one falls back to showStats. The static fields outlive each instance, since
 * PageManager builds a new page per visit: videoRewardUsed skips the prompt on the next game over,
 * and death_count picks the ad type in showStats.
 */
using UnityEngine;


public class GameOverPage : Page
{
	/// <summary>
	/// Set when the video is requested and cleared by showStats, so at most one video continue is
	/// offered between two stats screens.
	/// </summary>
	public static bool videoRewardUsed = false;
	public static int death_count = 0;
	private FSprite m_bg; 
	
	//stats
	FSprite m_money;
	FLabel m_moneyLabel;

	FSprite m_scores;
	FLabel m_scoreLabel;
	
	//buttons
	FButton m_exitButton;
	FButton m_tryAgainButton;

	FButton m_prompt;
	FButton m_prompt2;
	
	
	public GameOverPage():base()
	{
	}
	
	public override void Start ()
	{
		death_count++;

		m_bg = new FSprite("common/grey-bg");
		m_bg.width = Futile.screen.width;
		m_bg.height = Futile.screen.height;
		AddChild(m_bg);

		Game.status = StatusEnum.End;	

		if(!videoRewardUsed) 
		{ 
			showPromptVideo();
		}
		else
		{
			showStats();
		}

		// Registered on both paths; OnReward clears it after its first call, so each ad result is
		// handled once.
		AdsController.onReward = OnReward;
	}

	void OnReward(bool value)
	{
		if(value)
		{
			OnRewardCompleted();
		}
		else
		{
			OnRewardCancel();
		}

		AdsController.onReward = null;
	}

	void showPromptVideo()
	{
		m_prompt = new FButton("ingame/prompt-video");
		m_prompt2 = new FButton("ingame/prompt-video");
		// Kept fully transparent: the second button acts only as an invisible tap area beside the
		// visible prompt.
		m_prompt2.alpha = 0;
		AddChild(m_prompt);
		AddChild(m_prompt2);
		// Hit rects are in button-local units: the first spans x -240 to -40 and y -200 to 0, the
		// second x 0 to 280 and y -300 to 0, so the two areas never overlap.
		m_prompt.hitRect = new Rect(-240, -200, 200, 200);
		m_prompt2.hitRect = new Rect(0, -300, 280, 300);

		m_prompt.SignalPress += delegate(FButton b) 
		{
			Go.to(m_prompt, 0.2f,
				new TweenConfig().floatProp("alpha", 0));
			
			Go.to(m_prompt2, 0.2f,
				new TweenConfig().floatProp("alpha", 0).
				   onComplete((atween) => 
				   {
						// Both prompt buttons are removed only after the fade, so they stay
						// pressable for the 0.2 s it takes; only the first fade to end acts.
						if (m_prompt2.container == null) return;
						RemoveChild(m_prompt); 
						RemoveChild(m_prompt2);
						showStats();
					}));
		};

		m_prompt2.SignalPress += delegate(FButton b) 
		{
				Go.to(m_prompt, 0.2f,
				      new TweenConfig().floatProp("alpha", 0));
			
				Go.to(m_prompt2, 0.2f,
				      new TweenConfig().floatProp("alpha", 0).
				      onComplete((atween) => 
				           {
								if (m_prompt2.container == null) return;
								RemoveChild(m_prompt); 
								RemoveChild(m_prompt2);

								// Set before the ad starts, so the game over that ends the
								// continued run goes straight to the stats view.
								videoRewardUsed = true;
	                            AdsController.ShowVideoReward(0);

							}));
		};
	}

	void showStats()
	{
		// Cleared here so that the next run can offer the video again.
		videoRewardUsed = false;

		//sprites
		m_money = new FSprite("gameover/money");
		m_moneyLabel = new FLabel("american",string.Empty);
		
		m_scores = new FSprite("gameover/scores");
		m_scoreLabel = new FLabel("american",string.Empty);

		//buttons
		m_exitButton = new FButton("gameover/exit-btn");
		m_tryAgainButton = new FButton("gameover/try-again-btn");
		
		
		m_money.SetPosition(0,50);
		AddChild(m_money);
		
		m_moneyLabel.SetPosition(0,0);
		AddChild(m_moneyLabel);
		
		
		m_scores.SetPosition(0,0 + 200);
		AddChild(m_scores);
		
		m_scoreLabel.anchorX = 0.5f;
		m_scoreLabel.SetPosition(0,-50 + 200);
		AddChild(m_scoreLabel);
		
		m_exitButton.SetPosition(0, -170);
		AddChild(m_exitButton);
		
		m_tryAgainButton.SetPosition(0, -60);
		AddChild(m_tryAgainButton);
		
		m_moneyLabel.text = GamePrefs.Money.ToString("$ 0");
		m_scoreLabel.text = GamePrefs.Score.ToString();

		// Even counts show a full-screen interstitial and fade the buttons in; odd counts show a
		// banner and make the buttons live at once.
		if(death_count % 2 == 0)
		{
			AdsController.ShowInterstitial();

			m_exitButton.alpha = 0;
			m_tryAgainButton.alpha = 0;
			
			Go.to(m_exitButton, 0.4f, new TweenConfig().floatProp("alpha", 1));
			// Press handlers are attached only when the 0.4 s fade ends, so taps while the buttons
			// are still invisible do nothing.
			Go.to(m_tryAgainButton, 0.4f, new TweenConfig().floatProp("alpha", 1).
			      onComplete((atween) => 
			           {
								m_exitButton.SignalPress += HandleExitButtonPress;
								m_tryAgainButton.SignalPress += HandleTryAgainButtonPress;
							}));
		}
		else 
		{
			AdsController.ShowBanner();

			m_exitButton.SignalPress += HandleExitButtonPress;
			m_tryAgainButton.SignalPress += HandleTryAgainButtonPress;
		}

		// Resetting after the death_count % 2 check above makes it depend on deaths since the last
		// stats screen. It is 1 after a plain death, so the banner shows, and 2 after one video
		// continue, so the interstitial shows.
		death_count = 0;
	}
	
	void HandleExitButtonPress (FButton button)
	{
		PageManager.GoToPage(Page_E.MarketPage);
	}

	void HandleTryAgainButtonPress (FButton button)
	{
		// Passes false, whereas OnRewardCompleted passes true for a run continued after the video.
		Hermes.Broadcast(HermesEvent.StartGame,false);
		PageManager.GoToPage(Page_E.InGamePage);
	}

	public void OnRewardCompleted()
	{
		AdsController.videoRewardResult = string.Empty;

		Hermes.Broadcast(HermesEvent.StartGame,true);
		PageManager.GoToPage(Page_E.InGamePage);
	}

	public void OnRewardCancel()
	{
		AdsController.videoRewardResult = string.Empty;
		RemoveChild(m_prompt); 
		RemoveChild(m_prompt2);
		showStats();
	}
}
