/*
 * Lets the player browse four motorbikes, buy them with saved money and start a run on one they
 * own. m_selectedMoto indexes m_items and is wrapped by the previous and next buttons; every
 * change goes through RefreshSelection, which redraws bike and price and, through MayBuy and
 * MayStart, keeps exactly one button of each overlapping set on the page. Buying deducts
 * GamePrefs.Money and records ownership; starting broadcasts the chosen bike and switches to
 * InGamePage.
 */
using UnityEngine;

class MarketPage : Page 
{
	private FSprite m_bg; 
	private MarketItem[] m_items; 
	private KeyButton m_backButton;
	private FLabel m_moneyLabel;
	private KeyButton m_previousButton;
	private KeyButton m_nextButton;
	private FLabel m_priceLabel;
	private KeyButton m_buyButton;
	private KeyButton m_cantBuyButton;
	private KeyButton m_alreadyBoughtButton;
	private KeyButton m_startButton;
	private KeyButton m_cantStartButton;
	
	/// <summary>
	/// Cast to int to index m_items, so every MotoEnum value from Harley to Race must be a valid
	/// index into the four-item array.
	/// </summary>
	private MotoEnum m_selectedMoto;
	
	public MarketPage() : base() 
	{
		m_backButton = new KeyButton(KeyCode.Escape, "market/back-btn", "market/back-btn", "click");
		m_moneyLabel = new FLabel("american", string.Empty);
		m_previousButton = new KeyButton(KeyCode.A,"market/previous-btn","market/previous-btn", "click");
		m_nextButton = new KeyButton(KeyCode.D, "market/next-btn", "market/next-btn", "click");
		m_priceLabel = new FLabel("american", string.Empty);
		m_buyButton = new KeyButton(KeyCode.B, "market/buy-btn", "market/buy-btn", "buy");
		m_cantBuyButton = new KeyButton(KeyCode.B, "market/cant-buy-btn", "market/cant-buy-btn", "unavailable");
		m_alreadyBoughtButton = new KeyButton(KeyCode.R, "market/already-bought-btn", "market/already-bought-btn", "unavailable");
		m_startButton = new KeyButton(KeyCode.Space,"market/start-btn", "market/start-btn", "click");
		m_cantStartButton = new KeyButton(KeyCode.Space,"market/cant-start-btn", "market/cant-start-btn", "unavailable");

		bigButton(m_backButton);
		bigButton(m_previousButton);
		bigButton(m_nextButton);
		bigButton(m_buyButton);
		bigButton(m_cantBuyButton);
		bigButton(m_alreadyBoughtButton);
		bigButton(m_startButton);
		bigButton(m_cantStartButton);
	}
	private void bigButton(KeyButton b)
	{
		// Widens each hit area by 20 units beyond the sprite so that the buttons are easier to
		// tap.
		b.hitRect = b.hitRect.CloneWithExpansion(20);
	}
	
	public override void Start ()
	{
		m_items = new MarketItem[4];
		m_items[0] = new MarketItem("market/harley", 0);
		m_items[1] = new MarketItem("market/cross", 2199);
		m_items[2] = new MarketItem("market/police", 5600);
		m_items[3] = new MarketItem("market/ninja", 10780);
		
		// m_selectedMoto still holds its default value here; RefreshSelection replaces this
		// element once the saved choice is read below.
		m_bg = new FSprite(m_items[(int)m_selectedMoto].element);
		AddChild(m_bg);
		
		m_backButton.SetPosition(-220, 260);
		m_backButton.SignalPress += delegate(FButton b) {
			PageManager.GoToPage(Page_E.StartPage);
		};
		m_backButton.anchorX = 0;
		AddChild(m_backButton);
		
		m_moneyLabel.SetPosition(220, 260);
		m_moneyLabel.anchorX = 1;
		AddChild(m_moneyLabel);
		
		m_previousButton.SetPosition(-192, -106);
		m_previousButton.SignalPress += HandlePreviousButtonPress;
		AddChild(m_previousButton);
		
		m_nextButton.SetPosition(192, -106);
		m_nextButton.SignalPress += HandleNextButtonPress;
		AddChild(m_nextButton);
		
		m_priceLabel.SetPosition(0, -226);
		m_priceLabel.scale = 0.8f;
		AddChild(m_priceLabel);		

  		// Buy, can't-buy and already-bought share one spot, and start and can't-start share
  		// another; only buy and start get press handlers here.
  		m_buyButton.SetPosition(-120, -320);
		m_buyButton.SignalPress += HandleBuyButtonPress;
		m_cantBuyButton.SetPosition(-120, -320);
		m_alreadyBoughtButton.SetPosition(-120, -320);
		
		m_startButton.SetPosition(120, -320);
		m_startButton.SignalPress += HandleStartButtonPress;
		m_cantStartButton.SetPosition(120, -320);
				
		m_selectedMoto = (MotoEnum)GamePrefs.SelectedMoto;
		RefreshSelection();
	}
	
	void HandleStartButtonPress (FButton button)
	{
		Hermes.Broadcast(HermesEvent.MotoSelected, (int)m_selectedMoto);
		PageManager.GoToPage(Page_E.InGamePage);
	}
	
	void HandleBuyButtonPress (FButton button)
	{
		// Both conditions are checked again before spending; for example, Money 3000 buying the
		// 2199 item leaves 801, and RefreshSelection then shows already-bought and start.
		if(GamePrefs.Money >= m_items[(int)m_selectedMoto].price && !GamePrefs.GetMotoAvailable(m_selectedMoto))
		{
			GamePrefs.Money -= m_items[(int)m_selectedMoto].price;
			GamePrefs.SetMotoAvailable(m_selectedMoto);
			
			RefreshSelection();
		}
	}
	
	void HandlePreviousButtonPress (FButton button)
	{
		// Wraps at both ends: previous from Harley goes to Race, and next from Race goes back to
		// Harley.
		m_selectedMoto = (m_selectedMoto > 0) ?  m_selectedMoto - 1 : MotoEnum.Race;	
		RefreshSelection();
	}
	
	void HandleNextButtonPress (FButton button)
	{	
		m_selectedMoto = (m_selectedMoto < MotoEnum.Race) ?  m_selectedMoto + 1 : MotoEnum.Harley;		
		RefreshSelection();		
	}
	
	void RefreshSelection ()
	{	
		m_bg.element = m_items[(int)m_selectedMoto].element;
		m_priceLabel.text = m_items[(int)m_selectedMoto].price.ToString("$ 0");
		m_moneyLabel.text = GamePrefs.Money.ToString("$ 0");
		
		// Owned bikes get already-bought plus start; others get can't-start plus buy or can't-buy,
		// and a price equal to Money counts as affordable.
		if(GamePrefs.GetMotoAvailable(m_selectedMoto))
		{
			MayBuy(false, true);
			MayStart(true);
		}
		else 
		{
			MayStart(false);
			
			if(GamePrefs.Money < m_items[(int)m_selectedMoto].price)
			{
				MayBuy(false, false);
			}
			else 
			{
				MayBuy(true, false);
			}
		}
	}
	
	void MayBuy(bool can, bool have)
	{
		if(have)
		{
			// The container checks make each add or remove happen only when the visible state
			// actually changes.
			if(m_buyButton.container != null)
			{
				RemoveChild(m_buyButton);
			}
			if(m_cantBuyButton.container != null)
			{
				RemoveChild(m_cantBuyButton);
			}
			if(m_alreadyBoughtButton.container == null)
				AddChild(m_alreadyBoughtButton);
		}
		else
		{
			if(m_alreadyBoughtButton.container != null)
			{
				RemoveChild(m_alreadyBoughtButton);
			}
			if( can )
			{
				if(m_cantBuyButton.container != null)
				{
					RemoveChild(m_cantBuyButton);
				}
				if( m_buyButton.container == null)
				AddChild(m_buyButton);
			}
			else
			{
				if(m_buyButton.container != null)
				{
					RemoveChild(m_buyButton);
				}
				if( m_cantBuyButton.container == null)
				AddChild(m_cantBuyButton);
			}
		}
	}
	
	void MayStart(bool can)
	{	
		if( can )
		{
			if( m_cantStartButton.container != null)
			{
				RemoveChild(m_cantStartButton);
			}
			if(  m_startButton.container == null)
				AddChild(m_startButton);
		}
		else
		{
			if( m_startButton.container != null)
			{
				RemoveChild(m_startButton);
			}
			if(  m_cantStartButton.container == null)
				AddChild(m_cantStartButton);
		}
	}

	public override void HandleAddedToStage ()
	{
		base.HandleAddedToStage ();
		// PageManager adds the page to the stage before calling Start, so this runs first.
		Game.status = StatusEnum.Market;
		AdsController.ShowBanner();
	}
}
