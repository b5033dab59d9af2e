// A small working replacement of Futile, written from its callers.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps only the node tree, positions, scales and on-stage flags; unlike Futile, nothing is ever
/// drawn.
/// </summary>
public class FNode
{
	public float x;
	public float y;
	public float scaleX = 1;
	public float scaleY = 1;
	public float alpha = 1;
	public float anchorX = 0.5f;
	public float anchorY = 0.5f;

	internal Callback updateHandler;
	internal int drawIndex;

	public FContainer container { get; internal set; }
	public bool isOnStage { get; private set; }

	public float scale
	{
		get { return scaleX; }
		set { scaleX = scaleY = value; }
	}

	public void SetPosition(float x, float y)
	{
		this.x = x;
		this.y = y;
	}

	public void RemoveFromContainer()
	{
		if (container != null) container.RemoveChild(this);
	}

	// The handler runs every frame while the node is on the stage.
	public void ListenForUpdate(Callback handler)
	{
		updateHandler = handler;
	}

	public virtual void HandleAddedToStage()
	{
		isOnStage = true;
	}

	public virtual void HandleRemovedFromStage()
	{
		isOnStage = false;
	}
}

public class FContainer : FNode
{
	List<FNode> children = new List<FNode>();

	public void AddChild(FNode node)
	{
		if (node.container == this)
		{
			children.Remove(node);
			children.Add(node);
			return;
		}
		node.RemoveFromContainer();
		children.Add(node);
		node.container = this;
		if (isOnStage && !node.isOnStage) node.HandleAddedToStage();
	}

	public void RemoveChild(FNode node)
	{
		if (node.container != this) return;
		children.Remove(node);
		node.container = null;
		if (node.isOnStage) node.HandleRemovedFromStage();
	}

	public int GetChildCount()
	{
		return children.Count;
	}

	public FNode GetChildAt(int index)
	{
		return children[index];
	}

	public override void HandleAddedToStage()
	{
		base.HandleAddedToStage();
		foreach (FNode child in children.ToArray())
		{
			if (child.container == this && !child.isOnStage) child.HandleAddedToStage();
		}
	}

	public override void HandleRemovedFromStage()
	{
		base.HandleRemovedFromStage();
		foreach (FNode child in children.ToArray())
		{
			if (child.container == this && child.isOnStage) child.HandleRemovedFromStage();
		}
	}
}

public class FStage : FContainer
{
	public int layer;

	public FStage()
	{
		HandleAddedToStage();
	}
}

public class FSprite : FNode
{
	public FAtlasElement element;

	public FSprite(string elementName) : this(Futile.atlasManager.GetElementWithName(elementName))
	{
	}

	public FSprite(FAtlasElement element)
	{
		this.element = element;
	}

	public float width
	{
		get { return element.sourceSize.x * scaleX; }
		set { scaleX = value / element.sourceSize.x; }
	}

	public float height
	{
		get { return element.sourceSize.y * scaleY; }
		set { scaleY = value / element.sourceSize.y; }
	}
}

public class FLabel : FNode
{
	public string text;

	/// <summary>
	/// The font name is ignored in this stub, while Futile draws the text with that font.
	/// </summary>
	public FLabel(string fontName, string text)
	{
		this.text = text;
	}
}
