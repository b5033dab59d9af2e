// A small working replacement of Futile, written from its callers.
using System;
using UnityEngine;

/// <summary>
/// Shows the down image from a touch that begins inside until it ends, firing a signal at each
/// step.
/// </summary>
public class FButton : FContainer, FSingleTouchableInterface
{
	public event Action<FButton> SignalPress;
	public event Action<FButton> SignalRelease;
	public event Action<FButton> SignalReleaseOutside;

	// In the sprite's local space, so a stretched sprite stretches it.
	public Rect hitRect;

	FAtlasElement upElement;
	FAtlasElement downElement;
	string clickSoundName;

	public FButton(string upElementName, string downElementName = null, string clickSoundName = null)
	{
		upElement = Futile.atlasManager.GetElementWithName(upElementName);
		downElement = downElementName == null ? upElement : Futile.atlasManager.GetElementWithName(downElementName);
		this.clickSoundName = clickSoundName;
		sprite = new FSprite(upElement);
		AddChild(sprite);
		Vector2 size = upElement.sourceSize;
		hitRect = new Rect(-size.x / 2, -size.y / 2, size.x, size.y);
	}

	public FSprite sprite { get; private set; }

	// Later drawn, higher priority.
	public int touchPriority
	{
		get { return drawIndex; }
	}

	public void Pressed()
	{
		sprite.element = downElement;
		if (clickSoundName != null) FSoundManager.PlaySound(clickSoundName);
		if (SignalPress != null) SignalPress(this);
	}

	public void Released()
	{
		sprite.element = upElement;
		if (SignalRelease != null) SignalRelease(this);
	}

	protected virtual void HandleUpdate()
	{
	}

	bool IsInside(FTouch touch)
	{
		float px = touch.position.x;
		float py = touch.position.y;
		for (FNode node = this; node != null; node = node.container)
		{
			px -= node.x;
			py -= node.y;
		}
		return hitRect.Contains(new Vector2(px / sprite.scaleX, py / sprite.scaleY));
	}

	public bool HandleSingleTouchBegan(FTouch touch)
	{
		if (!IsInside(touch)) return false;
		Pressed();
		return true;
	}

	/// <summary>
	/// Does nothing here, while in Futile a finger sliding off or back onto the button swaps the up
	/// and down images.
	/// </summary>
	public void HandleSingleTouchMoved(FTouch touch)
	{
	}

	public void HandleSingleTouchEnded(FTouch touch)
	{
		if (IsInside(touch)) Released();
		else ReleaseOutside();
	}

	public void HandleSingleTouchCanceled(FTouch touch)
	{
		ReleaseOutside();
	}

	void ReleaseOutside()
	{
		sprite.element = upElement;
		if (SignalReleaseOutside != null) SignalReleaseOutside(this);
	}
}
