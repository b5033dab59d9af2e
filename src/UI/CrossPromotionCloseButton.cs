/*
 * Clicking this UI element leaves the cross-promotion splash by calling
 * CrossPromotion.EnableSceneGame.
 */
using UnityEngine;
using UI;
using UnityEngine.EventSystems;

namespace UI
{
	public class CrossPromotionCloseButton : MonoBehaviour, IPointerClickHandler
	{
		public void OnPointerClick (PointerEventData eventData)
		{
			CrossPromotion.EnableSceneGame ();
		}
	}

}
