/*
 * Base for every screen PageManager shows; each subclass must override Start, which PageManager
 * calls right after adding the page.
 */
using UnityEngine;

public class Page : FContainer
{
	public Page () 
	{
	}
	
	public virtual void Start()
	{
		throw new System.Exception("Hay que implementar esta funcion con override");
	}
}
