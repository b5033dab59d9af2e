using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The start screen, a Canvas root of the Game scene that StartPage shows and hides. A tap on it
/// goes to the shop.
/// </summary>
public class StartPageCtl : MonoBehaviour, IPointerClickHandler
{
	public static StartPageCtl instance;

	void Awake()
	{
		instance = this;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		PageManager.GoToPage(Page_E.MarketPage);
	}
}
