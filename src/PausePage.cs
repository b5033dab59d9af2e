/*
 * Overlay shown while play is paused: it silences the motor sound, covers the screen and offers
 * leave (to MarketPage), resume (a new InGamePage), a camera switch and a sound toggle. Camera and
 * sound each have two buttons at one position sharing one key, and RefreshSelection keeps only the
 * one matching CameraController.CurrentCamera or GamePrefs.isMuted on the page.
 */
using UnityEngine;

class PausePage : Page {
	private FSprite m_bg;
	private KeyButton m_cam1Button;
	private KeyButton m_cam2Button;
	private KeyButton m_leaveButton;
	private KeyButton m_resumeButton;
	private KeyButton m_soundOffButton;
	private KeyButton m_soundOnButton;
	
	public PausePage() : base() 
	{ 
		m_bg = new FSprite("common/grey-bg");
		m_cam1Button = new KeyButton(KeyCode.C, "pause/cam1-btn", "pause/cam1-btn", "click");
		m_cam2Button = new KeyButton(KeyCode.C, "pause/cam2-btn", "pause/cam2-btn", "click");
		m_leaveButton = new KeyButton(KeyCode.Escape, "pause/leave-btn", "pause/leave-btn", "click");
		m_resumeButton = new KeyButton(KeyCode.Space, "pause/resume-btn", "pause/resume-btn", "click");
		m_soundOffButton = new KeyButton(KeyCode.S, "pause/sound-off-btn", "pause/sound-off-btn", "click");
		m_soundOnButton = new KeyButton(KeyCode.S, "pause/sound-on-btn", "pause/sound-on-btn", "click");
	}
	
	public override void Start ()
	{
		// Silences the motor loop for as long as the game is paused.
		AudioManager.EnsurePlayMotor (false);

		m_bg.width = Futile.screen.width;
		m_bg.height = Futile.screen.height;
		AddChild(m_bg);
		
		m_cam1Button.SetPosition(-1, 65);
		m_cam1Button.hitRect = m_cam1Button.hitRect.CloneWithExpansion(20);
		m_cam1Button.SignalPress += HandleCam1ButtonPress;
		
		m_cam2Button.SetPosition(-1, 65);
		m_cam2Button.hitRect = m_cam2Button.hitRect.CloneWithExpansion(20);
		m_cam2Button.SignalPress += HandleCam2ButtonPress;
		
		m_soundOffButton.SetPosition(-1, -13);
		m_soundOffButton.hitRect = m_soundOffButton.hitRect.CloneWithExpansion(20);
		m_soundOffButton.SignalPress += HandleSoundOffButtonPress;
		
		m_soundOnButton.SetPosition(-1, -13);
		m_soundOnButton.hitRect = m_soundOnButton.hitRect.CloneWithExpansion(20);
		m_soundOnButton.SignalPress += HandleSoundOnButtonPress;
		
		m_leaveButton.SetPosition(-1, 220);
		m_leaveButton.hitRect = m_leaveButton.hitRect.CloneWithExpansion(20);
		m_leaveButton.SignalPress += HandleLeaveButtonPress;
		AddChild(m_leaveButton);
		
		m_resumeButton.SetPosition(-8, -198);
		m_resumeButton.hitRect = m_resumeButton.hitRect.CloneWithExpansion(20);
		m_resumeButton.SignalPress += HandleResumeButtonPress;
		AddChild(m_resumeButton);
		
		RefreshSelection();
	}
	
	/// <summary>
	/// Both camera buttons route to SwitchCamera, so whichever one is shown performs the same
	/// switch.
	/// </summary>
	void HandleCam1ButtonPress (FButton button)
	{
		SwitchCamera();
	}
	
	void HandleCam2ButtonPress (FButton button)
	{
		SwitchCamera();
	}
	
	void HandleSoundOffButtonPress (FButton button)
	{
		ToggleSound();
	}
	
	void HandleSoundOnButtonPress (FButton button)
	{
		ToggleSound();
	}
	
	void HandleLeaveButtonPress (FButton button)
	{
		PageManager.GoToPage(Page_E.MarketPage);
	}
	
	void HandleResumeButtonPress (FButton button)
	{
		// Going through PageManager builds a new InGamePage, so its speed-up timer and layout
		// start fresh.
		PageManager.GoToPage(Page_E.InGamePage);
	}
	
	void SwitchCamera()
	{
		Hermes.Broadcast(HermesEvent.SwitchCamera);
		RefreshSelection();
	}
	
	void ToggleSound()
	{
		// The preference and FSoundManager are set together so that the saved setting and live
		// audio stay in step.
		GamePrefs.isMuted = !GamePrefs.isMuted;
		FSoundManager.isMuted = GamePrefs.isMuted;
		RefreshSelection();
	}
	
	void RefreshSelection ()
	{
		// Camera 1 shows the cam1 button and any other value the cam2 button; the partner is
		// removed first if present.
		if(CameraController.CurrentCamera == 1)
		{
			if(m_cam2Button.container != null)
			{
				m_cam2Button.RemoveFromContainer();	
			}
			AddChild(m_cam1Button);
		}
		else
		{
			if(m_cam1Button.container != null)
			{
				m_cam1Button.RemoveFromContainer();
			}
			AddChild(m_cam2Button);
		}
		
		// Muted shows the sound-off button and unmuted the sound-on button, so the icon reflects
		// the current state.
		if(GamePrefs.isMuted)
		{
			if(m_soundOnButton.container != null)
			{
				m_soundOnButton.RemoveFromContainer();	
			}
			AddChild(m_soundOffButton);
		}
		else
		{
			if(m_soundOffButton.container != null)
			{
				m_soundOffButton.RemoveFromContainer();
			}
			AddChild(m_soundOnButton);
		}
	}
	
	public override void HandleAddedToStage ()
	{
		base.HandleAddedToStage ();
		Game.status = StatusEnum.Pause;
		// The banner shows while paused; InGamePage hides it again on resume.
		AdsController.ShowBanner ();
	}
}
