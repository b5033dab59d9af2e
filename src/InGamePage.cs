/*
 * Runs the HUD and controls during play. The constructor finds the scene's Player, and Start lays
 * out score, money and speed readouts and two KeyButtons: an invisible full-screen button that
 * sets Player.SpeedPressed while held (W does the same), and a pause button (also Escape). Each
 * frame HandleUpdate refreshes the readouts and advances the speed-up timer, but only while
 * Game.status is Play, which HandleAddedToStage sets. KeyButton lets an FButton also be driven by
 * a keyboard key.
 */
using UnityEngine;

public class InGamePage : Page 
{
	FLabel m_scoreLabel;
	FLabel m_moneyLabel;
	FLabel m_speedingUpLabel;
	
	FSprite m_speedometer;
	FLabel m_speedLabel;
	
	KeyButton m_pauseButton;
	KeyButton m_speedButton;
	
	/// <summary>
	/// Seconds of play since the last speed-up; it lives on this instance, so the new page built on
	/// resume from pause starts it again at zero.
	/// </summary>
	private float m_timerToLevelChange = 0;	
	
	private Player m_player;
	
	public InGamePage() : base()
	{
		m_player = GameObject.FindObjectOfType<Player>();
		
		m_scoreLabel = new FLabel("american_small",string.Empty);
		m_moneyLabel = new FLabel("american_small",string.Empty);
		m_speedingUpLabel = new FLabel("american","SPEEDING UP");
		
		m_speedometer = new FSprite("ingame/speedometer");
		m_speedLabel = new FLabel("american_small",string.Empty);
		
		m_pauseButton = new KeyButton(KeyCode.Escape,"ingame/pause-btn", "ingame/pause-btn");
		m_speedButton = new KeyButton(KeyCode.W,"ingame/btn-speed", "ingame/btn-speed");
		
		ListenForUpdate(HandleUpdate);
	}

	public override void Start ()
	{
		m_scoreLabel.SetPosition(-210, 380);
		m_scoreLabel.anchorX = 0;
		m_scoreLabel.anchorY = 1;
		AddChild(m_scoreLabel);
		
		m_moneyLabel.SetPosition(210, 380);
		m_moneyLabel.anchorX = 1;
		m_moneyLabel.anchorY = 1;
		AddChild(m_moneyLabel);
		
		m_speedometer.SetPosition(0, -376);
		AddChild(m_speedometer);
		
		m_speedLabel.SetPosition(0, -370);
		AddChild(m_speedLabel);
		
		AddChild(m_speedingUpLabel);
		m_speedingUpLabel.scale = 0;
		
		// Sized to the whole screen and made transparent so that a touch anywhere works as the
		// speed control.
		m_speedButton.sprite.height = Futile.screen.height;
		m_speedButton.sprite.width = Futile.screen.width;
		m_speedButton.alpha = 0;
		AddChild(m_speedButton);
		
		m_speedButton.SignalPress += delegate(FButton b) {
			m_player.SpeedPressed = true;
		};
		m_speedButton.SignalRelease += delegate(FButton b) {
			m_player.SpeedPressed = false;
		};
		// Releasing outside must clear the flag too, or SpeedPressed would stay true after a
		// finger slides off the button.
		m_speedButton.SignalReleaseOutside += delegate(FButton b) {
			m_player.SpeedPressed = false;
		};
		
		m_pauseButton.SetPosition(-198, -362);
		m_pauseButton.SignalPress += HandlePauseButtonPress;
		AddChild(m_pauseButton);
	}
	
	void HandlePauseButtonPress (FButton button)
	{
		PageManager.GoToPage(Page_E.PausePage);
	}
	
	void HandleUpdate ()
	{
		// Returning early freezes both the readouts and the speed-up timer whenever play is not
		// active.
		if( Game.status != StatusEnum.Play )
			return;			
		
		m_speedLabel.text = m_player.Speed.ToString("000");
		m_moneyLabel.text = GamePrefs.Money.ToString("$ 0");
		m_scoreLabel.text = GamePrefs.Score.ToString("0");
		
		SpeedUpTimer();
	}
	
	void SpeedUpTimer ()
	{
		m_timerToLevelChange += Time.deltaTime;
		// The timer restarts at once, so triggers come every 30 s of play while Player.SpeedUp
		// waits for the 2.5 s label animation; for example, a trigger just after 30 s calls
		// SpeedUp at about 32.5 s and the next trigger comes at about 60 s.
		if (m_timerToLevelChange > 30) 
		{
			m_timerToLevelChange = 0;
			Go.to(m_speedingUpLabel , 2.5f , new TweenConfig().floatProp("scale", 1).setEaseType(EaseType.ElasticOut).onComplete(HandleSpeedUpComplete));
		}
	}
	
	void HandleSpeedUpComplete (AbstractTween tween)
	{
		m_speedingUpLabel.scale = 0;
		m_player.SpeedUp();
	}
	
	public override void HandleAddedToStage ()
	{
		base.HandleAddedToStage ();
		Game.status = StatusEnum.Play;
		// Hides the banner that PausePage and MarketPage show.
		AdsController.HideBanner ();
	}
	
	public override void HandleRemovedFromStage ()
	{
		base.HandleRemovedFromStage ();
	}
}

class KeyButton : FButton
{
	private KeyCode keyCode;
	public KeyButton(KeyCode keyCode, string upElementName, string downElementName, string clickSoundName = null) : base(upElementName, downElementName, clickSoundName)
	{
		this.keyCode = keyCode;
		ListenForUpdate(HandleUpdate);
	}
	
	protected override void HandleUpdate ()
	{
		// Polled every frame via ListenForUpdate: key down calls Pressed and key up calls
		// Released, so a held key behaves like a held button.
		if(Input.GetKeyDown(keyCode))
		{
			Pressed();
		}
		if(Input.GetKeyUp(keyCode))
		{
			Released();
		}
	}
}
