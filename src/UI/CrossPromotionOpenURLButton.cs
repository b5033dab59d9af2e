/*
 * On start, downloads a link from url.txt under the parent CrossPromotion's url, then opens that
 * link when clicked. A download error sends the user straight to the game scene, and so does every
 * click. With no network, nothing is fetched and a click only leaves the splash.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UI;

namespace UI
{

	public class CrossPromotionOpenURLButton : MonoBehaviour, IPointerClickHandler
	{
		string m_url;

		
		IEnumerator Start ()
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
				yield break;

			string url = GetComponentInParent<CrossPromotion> ().url;
			
			using (WWW www = new WWW (url + "/url.txt")) {
				www.threadPriority = ThreadPriority.High;
				
				yield return www;
				
				if (!string.IsNullOrEmpty (www.error)) {
					CrossPromotion.EnableSceneGame ();
					yield break;
				}
				
				m_url = www.text;
			}
		}
		
		
		public void OnPointerClick (PointerEventData eventData)
		{
			// A tap before the link has downloaded only leaves the splash.
			if (m_url != null)
				Application.OpenURL (m_url);
			CrossPromotion.EnableSceneGame ();
		}
	}

}
