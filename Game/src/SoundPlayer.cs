/*
 * Plays sounds chosen by their position in an inspector-filled list, which Awake publishes as the
 * static mySounds so static callers can index it. Entries 0 and 1 play and loop on their own
 * AudioSource. Entries 2–9 serve the splash and hit helpers. Entries without their own source go
 * through the shared player with PlayOneShot. Update advances each entry's cooldown timer and
 * fades volumes toward SetVolume targets.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundPlayer : MonoBehaviour 
{	
	[System.Serializable]
	public class Sound
	{
		public AudioClip clip;
		public Vector2 volumeRange;
		public Vector2 pitchRange;
		public float delayBetweenSounds;
		public float timeSinceLastPlay;
		public bool changingVolume;
		public AudioSource audioSource;
		public int priority = 128;
		public float volumeDestination = 0.3f;
	}
	public List<Sound> sounds = new List<Sound> ();
	public float themeRepeatTime =360;
	private float currentThemeTime = 0;
	public static AudioSource player;
	private static float currentThemeVolume = 0.3f;
	public static List<Sound> mySounds = new List<Sound>(); 
	public static bool soundOn = true;
	void Awake()
	{
		// This assigns the same list object, not a copy, so Update iterating sounds and the static
		// methods indexing mySounds see the same entries.
		mySounds = sounds;
	}
	
	void Start () 
	{
		player = audio;
		Messenger.AddListener("GameStarted",OnGameStart);
		Messenger.AddListener("GameCompleted",OnGameComplete);
		
		if(soundOn)
		{
			Play(0);
			Play(1);
		}
	}
	
	void OnGameStart()
	{
		//start playing the theme softy
		if(soundOn)
		{
			SetVolume(0,0.01f);
		}
	}
	
	void OnGameComplete()
	{
		if(soundOn)
		{	
			SetVolume(0,1);
		}
	}
	
	public static void PlaySounds(bool sounds)
	{
		soundOn = sounds;
		if(soundOn)
		{
			Play(0);
			Play(1);
			SetVolumeNow(0,1);
			SetVolumeNow(1,1);
		}
		else
		{
			SetVolumeNow(0,0);
			SetVolumeNow(1,0);
		}
	}
	
	public static void PlaySplashSound()
	{
		// The integer Random.Range excludes its upper bound, so this picks entry 2, 3 or 4.
		int i = Random.Range(2,5);
		Play(i);
	}
	
	public static void PlayHitSound(float magnitude)
	{
		int i = 0;
		// A magnitude of exactly 10 counts as soft, picking entry 5, 6 or 7. Above 10 it picks
		// entry 8 or 9.
		if(magnitude > 10)
		{
			i = Random.Range(8,10);
		}
		else
		{
			i = Random.Range(5,8);
		}
		Play(i);
	}
	
	// Update is called once per frame
	void Update () 
	{
		foreach(Sound s in sounds)
		{
			
			AudioSource aSource = player;
			if(s.audioSource != null)
			{
				aSource = s.audioSource;
			}
			//waitinf for the cooldown
			if(s.delayBetweenSounds > 0)
			{
				s.timeSinceLastPlay += Time.deltaTime;	
			}
			
			if(s.changingVolume && soundOn)
			{
				
				// Volume moves 0.3 per second and is clamped at the target. For example, a fade
				// from 0.3 to 0.01 takes about one second. No fade runs while soundOn is false.
				if(s.volumeDestination > aSource.volume)
				{
					aSource.volume += 0.3f*Time.deltaTime;
					if(aSource.volume >= s.volumeDestination)
					{
						aSource.volume = s.volumeDestination;
						s.changingVolume = false;
					}	
				}
				else if(s.volumeDestination < aSource.volume)
				{
					aSource.volume -= 0.3f*Time.deltaTime;
					if(aSource.volume <= s.volumeDestination)
					{
						aSource.volume = s.volumeDestination;
						s.changingVolume = false;
					}	
				}
				
			}			
		}
	}
	
	public static void SetVolumeNow(int soundIndex, float volume)
	{
		
		Sound s = mySounds[soundIndex];
		// This needs the entry to have its own audioSource. It does not clear changingVolume, so
		// an active fade resumes from the new value.
		s.audioSource.volume = volume;
	}
	
	public static void SetVolume(int soundIndex, float volume)
	{
		
		Sound s = mySounds[soundIndex];
		s.changingVolume = true;
		s.volumeDestination = volume;
	}
	
	public static void Play(int soundIndex)
	{
		
		if(!soundOn)
		{
			return;
		}
		
		Sound s = mySounds[soundIndex];
		
		//music cooldown
		if(s.delayBetweenSounds > 0)
		{
			//if enough time has elapsed start se 
			if(s.timeSinceLastPlay > s.delayBetweenSounds)
			{
				s.timeSinceLastPlay = 0;	
			}
			//otherwise return
			else
			{
				return;
			}
		}
		
		float volume = Random.Range(s.volumeRange.x,s.volumeRange.y);
		float pitch =Random.Range(s.pitchRange.x,s.pitchRange.y);
		
		if(s.audioSource != null)
		{
			s.audioSource.priority = s.priority;
			s.audioSource.volume = volume;
			s.audioSource.pitch = pitch;
			s.audioSource.Play();
			// Loop is set on every call, so sounds with their own source keep repeating after this
			// Play.
			s.audioSource.loop = true;
		}
		else
		{
			player.priority = s.priority;
			player.volume = volume;
			player.pitch  =  pitch;
			player.PlayOneShot(s.clip);
		}
	}
	
}
