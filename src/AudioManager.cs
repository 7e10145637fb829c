/*
 * Plays audio clips by name, loading them from Resources under "Audio/" and caching them by name.
 * Music runs on one looping source. Default one-shot effects share a second source, with a cap on
 * how many play at once. Effects with a custom volume or pitch get a temporary source that is
 * destroyed once the clip ends. Looping effects get one source per name. The music, effect and
 * vibration toggles are stored in PlayerPrefs as 0 or 1, and a prefab-based path plays a given
 * clip on a separately instantiated object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : Singleton<AudioManager> {
	Dictionary<string, AudioClip>	cachedClipDict;
	/// <summary>
	/// Keyed by clip name, so at most one looping source exists for each name.
	/// </summary>
	Dictionary<string, AudioSource>	AC_LoopingDict;

	AudioSource		AC_oneShot;
	AudioSource		AC_music;
	/// <summary>
	/// Counts the default one-shot effects that are still within their clip length; StartAudioCR
	/// raises and lowers it.
	/// </summary>
	int				sfxCount;

	bool			musicMuted;
	bool			sfxMuted;
	bool			vibrateOn;

	bool			initialized	= false;

	public bool		MusicMuted	{ get { return musicMuted; } }
	public bool		SFXMuted	{ get { return sfxMuted; } }
	public bool		VibrateOn	{ get { return vibrateOn; } }

	#region Implementation

	void	Awake()
	{
		// The guard lets Play call Awake if Play runs before Unity does, without creating a second
		// set of sources.
		if (!initialized)
		{
			cachedClipDict	= new Dictionary<string, AudioClip>();
			AC_LoopingDict	= new Dictionary<string, AudioSource>();

			AC_oneShot		= gameObject.AddComponent<AudioSource>();
			AC_music		= gameObject.AddComponent<AudioSource>();

			AC_oneShot.playOnAwake	= false;
			AC_music.playOnAwake	= false;
			AC_music.loop			= true;

			AC_music.mute			= musicMuted = Convert.ToBoolean(PlayerPrefs.GetInt("MUSIC_STATE"));
			AC_oneShot.mute			= sfxMuted	 = Convert.ToBoolean(PlayerPrefs.GetInt("SFX_STATE"));
			vibrateOn				=			 Convert.ToBoolean(PlayerPrefs.GetInt("VIBRATE_STATE"));
			initialized				= true;
		}
	}

	public void		Play(string clipName, AudioType clipType = AudioType.SFX_Single, float volume = 1.0f, float pitch = 1.0f)
	{
		if (!initialized)
		{
			Awake();
		}
		switch (clipType)
		{
			case AudioType.Music:
				if (AC_music.isPlaying)
				{
					// Requesting the music that is already playing leaves it, its pitch and its
					// volume unchanged.
					if (AC_music.clip.name.Equals(clipName))
					{
						return;
					}
					AC_music.Stop();
				}
				AC_music.clip	= GetClip(clipName);
				AC_music.pitch	= pitch;
				AC_music.Play();
				SetMusicVolume(volume);
				break;
			case AudioType.SFX_Single:
				// A volume or pitch other than 1 skips the shared source and the concurrency cap.
				if (volume != 1.0f || pitch != 1.0f)
				{
					StartCoroutine(NewOneShotCR(clipName, volume, pitch));
					return;
				}
				// While 31 default effects are still playing, any further ones are dropped without
				// a sound.
				if (sfxCount >= 31)
					return;

				AudioClip	clip		= GetClip(clipName);
				AC_oneShot.PlayOneShot(clip);
				StartCoroutine(StartAudioCR(clip.length));
				break;
			case AudioType.SFX_Looping:
				foreach (KeyValuePair<string, AudioSource> kvp in AC_LoopingDict)
				{
					if (kvp.Key == clipName)
						return;
				}

				AudioSource newAudioSource		= gameObject.AddComponent<AudioSource>();
				newAudioSource.loop				= true;
				// A new looper takes the current effect mute state, and ToggleMute updates it
				// later.
				newAudioSource.mute				= sfxMuted;
				newAudioSource.pitch			= pitch;
				newAudioSource.clip				= GetClip(clipName);
				newAudioSource.Play();
				AC_LoopingDict.Add(clipName, newAudioSource);
				break;
		}
	}

	public void		Stop(string clipName)
	{
		if (AC_LoopingDict != null)
		{
			foreach (KeyValuePair<string, AudioSource> kvp in AC_LoopingDict)
			{
				if (kvp.Key == clipName)
				{
					AudioSource loopingSource	= AC_LoopingDict[kvp.Key];
					// Breaking right after Remove is needed, because continuing to enumerate a
					// dictionary after changing it would throw.
					AC_LoopingDict.Remove(kvp.Key);
					Destroy(loopingSource);
					break;
				}
			}
		}
	}

	public void		SetMusicVolume(float volume)
	{
		AC_music.volume = volume;
	}

	public void		ToggleMute(bool music)
	{
		if (music)
		{
			musicMuted		= !musicMuted;
			AC_music.mute	= musicMuted;
			PlayerPrefs.SetInt("MUSIC_STATE", Convert.ToInt32(musicMuted));
		}
		else
		{
			sfxMuted		= !sfxMuted;
			AC_oneShot.mute	= sfxMuted;
			// Temporary sources made by NewOneShotCR are not in this dictionary, so they keep the
			// mute state they started with.
			foreach (KeyValuePair<string, AudioSource> kvp in AC_LoopingDict)
			{
				kvp.Value.mute = sfxMuted;
			}
			PlayerPrefs.SetInt("SFX_STATE", Convert.ToInt32(sfxMuted));
		}
	}

	public void		ToggleVibrate()
	{
		vibrateOn = !vibrateOn;
		PlayerPrefs.SetInt("VIBRATE_STATE", Convert.ToInt32(vibrateOn));
	}

	public void		ToggleTempMute()
	{
		// This change is not persisted. Any nonzero listener volume becomes 0, and 0 becomes 1.
		AudioListener.volume = (AudioListener.volume == 0) ? 1 : 0;
	}

	AudioClip		GetClip(string clipName)
	{
		if (!cachedClipDict.ContainsKey(clipName))
		{
			// Resources.Load returns null for a missing asset, and that null is cached and
			// returned for this name from then on.
			cachedClipDict.Add(clipName, (AudioClip)Resources.Load("Audio/" + clipName));
		}
		return cachedClipDict[clipName];
	}

	IEnumerator		NewOneShotCR(string clipName, float volume, float pitch)
	{
		AudioSource AS	= gameObject.AddComponent<AudioSource>();
		AS.mute			= sfxMuted;
		AS.clip			= GetClip(clipName);
		AS.pitch		= pitch;
		AS.volume		= volume;
		AS.Play();
		yield return new WaitForSeconds(AS.clip.length);
		Destroy(AS);
	}
	IEnumerator		StartAudioCR(float length)
	{
		// Counts this effect as active for the length of its clip, which is what the sfxCount
		// check in Play relies on.
		sfxCount++;
		yield return new WaitForSeconds(length);
		sfxCount--;
	}

	#endregion

	#region Temporary Audio

	public GameObject	_audioPrefab;

	public void	InstantiateAudio(AudioClip _clip)
	{
		// The prefab must carry an AudioModule with its _source assigned, and nothing here
		// destroys the instance.
		GameObject	audioInstance	= Instantiate(_audioPrefab);
		AudioModule	audioInstanceAM	= audioInstance.GetComponent<AudioModule>();

		audioInstanceAM._source.clip	= _clip;
		audioInstanceAM._source.Play();
	}

	public void InstantiateAudio(AudioClip _clip, float _volume)
	{
		GameObject	audioInstance	= Instantiate(_audioPrefab);
		AudioModule	audioInstanceAM	= audioInstance.GetComponent<AudioModule>();
		
		audioInstanceAM._source.clip	= _clip;
		audioInstanceAM._source.volume	= _volume;
		audioInstanceAM._source.Play();
	}

	public void InstantiateAudio(AudioClip _clip, float _volume, float _pitch)
	{
		GameObject	audioInstance	= Instantiate(_audioPrefab);
		AudioModule	audioInstanceAM	= audioInstance.GetComponent<AudioModule>();
		
		audioInstanceAM._source.clip	= _clip;
		audioInstanceAM._source.volume	= _volume;
		audioInstanceAM._source.pitch	= _pitch;
		audioInstanceAM._source.Play();
	}

	#endregion
}
