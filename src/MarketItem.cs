/*
 * Pairs a motorbike sprite, looked up once in the loaded atlases, with its purchase price.
 */
using UnityEngine;

class MarketItem
{
	public FAtlasElement element;
	public int price;

	public MarketItem(string elementName, int price)
	{
		element = Futile.atlasManager.GetElementWithName(elementName);
		this.price = price;
	}
}
