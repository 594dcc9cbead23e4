/*
 * Emits a particle burst at start and again after each random interval between Duration.x and
 * Duration.y seconds, and can play a sound at a random pitch.
 */
using UnityEngine;

public class RandomDuration : MonoBehaviour {

	public Vector2 Duration;
	public float Counter;

	ParticleSystem MySystem;

	public int EmitAmount;

	public bool PlaySound;

	public AudioSource Sound;
	// Use this for initialization
	void Start () {
		MySystem = GetComponent<ParticleSystem>();
		Counter = Random.Range(Duration.x, Duration.y);
		MySystem.Emit(EmitAmount);
	}
	
	// Update is called once per frame
	void Update () {
	
		Counter -= Time.deltaTime;
		// Counter counts down by frame time, and a new interval is drawn each time it runs out.
		if(Counter <= 0)
		{
			Counter = Random.Range(Duration.x, Duration.y);
			MySystem.Emit(EmitAmount);
			if(PlaySound)
			{
				Sound.pitch = Random.Range(.75f, 1.25f);
				Sound.Play();
			}
		}
	}
}
