/*
 * The start screen's content is the StartPageCtl object, active only while this page is on stage;
 * the banner appears only after CrossPromotion has set enableStartPageBaner.
 */
using UnityEngine;

public class StartPage : Page
{
	public static bool enableStartPageBaner = false;

	public StartPage () : base() {
		
	}
	
	/// <summary>
	/// Left empty so that PageManager's Start call never reaches the throwing base version.
	/// </summary>
	public override void Start ()
	{
	}

	public override void HandleAddedToStage ()
	{
		StartPageCtl.instance.gameObject.SetActive(true);

		base.HandleAddedToStage();
		Game.status = StatusEnum.None;
		if (enableStartPageBaner) 
		{
			AdsController.ShowBanner ();
		}
	}

	public override void HandleRemovedFromStage ()
	{
		StartPageCtl.instance.gameObject.SetActive(false);

		base.HandleRemovedFromStage ();
	}
}
