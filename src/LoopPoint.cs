/*
 * When the player enters this trigger, broadcasts the z distance from the player's start to here,
 * so every listener shifts back by it.
 */
using UnityEngine;

public class LoopPoint : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		var player = other.GetComponent<Player>();
		if (player != null)
		{
			var distance = transform.position.z - player.startPosition.z;
			Hermes.Broadcast(HermesEvent.LoopPointReached, distance);
		}
	}
}
