/*
 * Settings for one bike prefab. Player reads its speed range, acceleration, speed-up step, pitch
 * range, engine and crash clips, and ragdoll when building and driving it.
 */
using UnityEngine;

public class Moto : MonoBehaviour
{
	public GameObject model;
    public GameObject ragdoll;
    public AudioClip crashClip;
    public AudioClip engineClip;
	public float minPitch = 0.8f;
	public float maxPitch = 3;
    public float minSpeed = 50;
    public float maxSpeed = 150;
    public float acceleration = 80;
    public float deAcceleration = 80;
    public float brakeDeAcceleration = 200;
    public float speedUpStep = 20;
	public float outOfFuelDeAcceleration = 100;
	
	public void Start()
    {
	}
}
