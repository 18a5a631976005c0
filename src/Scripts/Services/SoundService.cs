using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityExtensions;

// Music (what repeats) plays on one AudioSource, effects on a pool of them; all sit on the Service object.
// The settings' switches (PlayerPrefs "BGM"/"SFX" and SettingsTab's events) mute them.
public class SoundService : CSingleton
{
	private const float FadeInTime = 1f;

	private AudioSource m_music;
	private string m_musicName;
	private List<AudioSource> m_effects = new List<AudioSource>();
	private bool m_musicOn;
	private bool m_sfxOn;

	void Awake()
	{
		m_musicOn = !PlayerPrefs.HasKey("BGM") || PlayerPrefs.GetFloat("BGM").RoundToInt() != 0;
		m_sfxOn = !PlayerPrefs.HasKey("SFX") || PlayerPrefs.GetFloat("SFX").RoundToInt() != 0;
		SettingsTab.OnMusicVolumeChanged += HandleMusicVolumeChanged;
		SettingsTab.OnSFXVolumeChanged += HandleSFXVolumeChanged;
	}

	void OnDestroy()
	{
		SettingsTab.OnMusicVolumeChanged -= HandleMusicVolumeChanged;
		SettingsTab.OnSFXVolumeChanged -= HandleSFXVolumeChanged;
	}

	// The clips are Resources/Sounds/<name> (every caller passes folder "" and overlap true).
	public void Play(string name, float volume = 1f, SoundOpt opt = SoundOpt.None, string folder = "", bool overlap = true, float pitch = 1f, int priority = 128)
	{
		if (string.IsNullOrEmpty(name))
			return;

		bool isMusic = (opt & SoundOpt.Repeat) != 0;
		AudioSource source = isMusic ? MusicSource() : EffectSource();
		if (isMusic)
			m_musicName = name;
		source.Stop();
		source.clip = Resources.Load<AudioClip>("Sounds/" + name);
		source.loop = isMusic;
		source.pitch = pitch;
		source.priority = priority;
		source.mute = !(isMusic ? m_musicOn : m_sfxOn);
		source.volume = (opt & SoundOpt.FadeIn) != 0 ? 0f : volume;
		source.Play();

		if ((opt & SoundOpt.FadeIn) != 0)
			this.StartTask(FadeInCoroutine(source, volume));
	}

	// Stops the music of that name (the one sound that callers stop).
	public void Stop(string name)
	{
		if (m_music != null && m_musicName == name)
			m_music.Stop();
	}

	private AudioSource MusicSource()
	{
		if (m_music == null)
			m_music = gameObject.AddComponent<AudioSource>();
		return m_music;
	}

	// A source of the pool that is free, else a new one.
	private AudioSource EffectSource()
	{
		foreach (AudioSource source in m_effects) {
			if (!source.isPlaying)
				return source;
		}
		m_effects.Add(gameObject.AddComponent<AudioSource>());
		return m_effects[m_effects.Count - 1];
	}

	private IEnumerator FadeInCoroutine(AudioSource source, float volume)
	{
		AudioClip clip = source.clip;
		float time = 0f;
		while (time < FadeInTime && source.clip == clip) {
			time += Time.deltaTime;
			source.volume = volume * Mathf.Min(1f, time / FadeInTime);
			yield return null;
		}
	}

	private void HandleMusicVolumeChanged(params object[] param)
	{
		m_musicOn = (float)param[0] > 0f;
		if (m_music != null)
			m_music.mute = !m_musicOn;
	}

	private void HandleSFXVolumeChanged(params object[] param)
	{
		m_sfxOn = (float)param[0] > 0f;
		foreach (AudioSource source in m_effects)
			source.mute = !m_sfxOn;
	}
}
