/*
 * On scene start, keeps the screen awake, sets up Futile with its atlases and fonts, crops every
 * camera to the 480 by 800 aspect and opens the first page. GoToPage is the static switch all
 * pages use: it drops the current page, builds a new one by reflection from the Page_E name and
 * calls its Start.
 */
using UnityEngine;
using System;

public class PageManager : MonoBehaviour 
{
	public Page_E startPage = Page_E.StartPage;	
	public Page_E debugPage;
	
	public bool setResolution = true;	
	public bool cropViewport = true;	
	public int widthResolution = 480;	
	public int heightResolution = 800;	
	
	private static Page m_page;
	private static FStage m_stage;
	
	void Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		FutileInit();
		
		camerasInit();
		
		GoToPage(startPage);
	}	
	
	void camerasInit()
	{
		if(!cropViewport) return;
		
		float targetAspect = (float)widthResolution / heightResolution;
		float curAspect = (float)Screen.width / Screen.height;
		// Screen aspect over target aspect: below 1 the screen is narrower and bars go top and
		// bottom; e.g. 1080x1920 gives 0.5625/0.6 = 0.9375, a rect of height 0.9375 at y 0.03125,
		// while 1200x1600 gives 1.25, width 0.8 at x 0.1.
		float maxAspect = curAspect / targetAspect;
		
		CameraController ct = GameObject.FindObjectOfType<CameraController>();
		Camera[] cameras = new Camera[] { ct.Camera1, ct.Camera2, Futile.instance.camera };
		foreach (Camera cam in cameras) {
			Rect r = cam.rect;

			if (maxAspect < 1f) {
				r.width = 1f;
				r.height = maxAspect;
				r.x = 0f;
				r.y = (1f - maxAspect) / 2f;
			} else {
				float invMaxAspect = 1f / maxAspect;
				r.width = invMaxAspect;
				r.height = 1f;
				r.x = (1f - invMaxAspect) / 2f;
				r.y = 0f;
			}
			cam.rect = r;
		}
	}

	void FutileInit()
	{
		FutileParams fParams = new FutileParams(false, false, true, false);
		fParams.AddResolutionLevel(800, 1, 1, string.Empty);
		// A centered origin makes (0,0) the middle of the screen, which all page positions are
		// laid out around.
		fParams.origin = new Vector2(0.5f, 0.5f);
		fParams.targetFrameRate = 0;
		
		Futile.instance.Init(fParams);
		
		Futile.atlasManager.LoadAtlas("Atlases/Alpha");
		Futile.atlasManager.LoadAtlas("Atlases/Bg");
		Futile.atlasManager.LoadFont("american", "american", "Atlases/american", 0, 0);
		Futile.atlasManager.LoadFont("american_small", "american_small", "Atlases/american_small", 0, 0);
		
		Futile.instance.camera.useOcclusionCulling = false;
		Futile.instance.camera.allowHDR = false;
		Futile.instance.camera.allowMSAA = false;
		
		m_stage = Futile.stage;
		m_stage.layer = gameObject.layer;
	}
	
	static Page_E m_page_enum = Page_E.LoadingPage;
	
	public static void GoToPage(Page_E p)
	{
		// m_page_enum starts as LoadingPage so the first request goes through; asking for the
		// current page again is ignored rather than rebuilt.
		if( m_page_enum == p ) return;
		m_page_enum = p;
		
		if(m_page != null)
			m_stage.RemoveChild(m_page);
		
		// Each Page_E name must match a Page subclass that Type.GetType can resolve; a fresh
		// instance per visit means page fields reset each time and only static fields carry over.
		m_page = Activator.CreateInstance(Type.GetType(m_page_enum.ToString() )) as Page;
		// Adding the page to the stage runs its HandleAddedToStage before the Start call below.
		m_stage.AddChild(m_page);
		
		m_page.Start();
	}
}
