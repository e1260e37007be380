/*
 * Plays random voice clips: neutral ones on a timer of random length between min_time and
 * max_time, happy ones from Jump and hit ones from SayHit. Nothing plays until Pause(false) sets
 * game_start, or while a clip is still playing.
 */
using UnityEngine;

public class ball_voice : MonoBehaviour 
{
	public AudioClip[] hit_sounds;
	public AudioClip[] happy_sounds;
	public AudioClip[] netral_sounds;

	public float min_time=20;
	public float max_time=120;

	private float cur_time;
	private float timer;

	private bool can_say;
	private AudioSource aud;

	private bool game_start;

	void Awake()
	{
		aud = GetComponent<AudioSource>();
	}

	void Update()
	{
		
		// can_say also gates the timer. While it stays true the timer is stopped, so a neutral
		// clip that Say blocks halts the timer until Jump or SayHit plays a clip. cur_time starts
		// at 0, so the first attempt comes on the first frame.
		if(!can_say)
		{
			timer+=Time.deltaTime;
			if(timer>=cur_time)
			{
				timer=0;
				cur_time = Random.Range(min_time, max_time);
				can_say = true;
				Say(3);
			}
		}
	}

	void Pause(bool p)
	{
		if(p)
		{
			game_start=false;
		}
		else
		{
			game_start=true;
		}
	}

	void Say(int t)
	{
		//type 1-hit, 2-happy, 3-netral
		if(!aud.isPlaying && can_say && game_start)
		{
			if(t==1)
			{
				aud.PlayOneShot(hit_sounds[Random.Range(0, hit_sounds.Length)]);
			}
			if(t==2)
			{
				aud.PlayOneShot(happy_sounds[Random.Range(0, happy_sounds.Length)]);
			}
			if(t==3)
			{
				aud.PlayOneShot(netral_sounds[Random.Range(0, netral_sounds.Length)]);
			}

			can_say = false;
		}
	}

	public void Jump()
	{
		can_say = true;
		Say(2);

	}

	void SayHit()
	{
		can_say = true;
		Say(1);
	}
}
