/*
 * Plays sounds described by rows of the audio table, giving each sound id its own AudioSource on
 * one object kept across scene loads. Background music is the sound of type 1: starting a
 * different one stops the current one, and the background switch and volume fades act only on it.
 * The effect switch mutes every other source. Load should run after the prototype tables are
 * loaded; an id missing from the cached table is still looked up in PrototypeManager. Fades run as
 * coroutines on Game.Instance, and a counter lets a newer fade end an older one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 音效和背景音乐。音频表（AudioPrototype，表 1031）每行一个声音：Name 为 Resources/Audio 下的文件名，
/// Type 1 为背景音乐（同时只放一首），其余为音效；Loop 1 循环；DelayTime 为延迟播放的毫秒数。
/// 每个声音一个 AudioSource，挂在一个不随场景销毁的对象上。
/// </summary>
public class AudioManager
{
	private const int audioTableId = 1031;
	private const int backgroundAudioType = 1;

	/// <summary>
	/// Starts empty and is replaced by the table that Load reads.
	/// </summary>
	private Dictionary<int, AudioPrototype> dicAudioPrototype = new Dictionary<int, AudioPrototype>();
	/// <summary>
	/// One source per audio prototype id, created on first play and reused afterwards.
	/// </summary>
	private Dictionary<int, AudioSource> dicAudioSource = new Dictionary<int, AudioSource>();

	private GameObject audioObject;

	//当前的背景音乐
	private int backgroundAudioId = 0;
	private float backgroundVolume = 1f;
	private bool isEffectOpen = true;
	private bool isBackgroundOpen = true;
	//每次改音量加一，旧的渐变协程看到不同就停下
	private int volumeFadeIndex = 0;

	private AudioManager()
	{
	}

	private static AudioManager instance;
	public static AudioManager Instance
	{
		get
		{
			if (instance == null)
				instance = new AudioManager();
			return instance;
		}
	}

	/// <summary>
	/// 读音频表（配置表加载之后）
	/// </summary>
	public void Load()
	{
		dicAudioPrototype = PrototypeManager.Instance.GetPrototypeTable<AudioPrototype>(audioTableId);
		GameDebug.Log("音频表加载完成，共 " + dicAudioPrototype.Count + " 条");
	}

	#region 播放
	public void PlayGameAudio(int audioId)
	{
		AudioPrototype prototype;
		if (!dicAudioPrototype.TryGetValue(audioId, out prototype))
		{
			prototype = PrototypeManager.Instance.GetPrototype<AudioPrototype>(audioId);
		}
		if (prototype == null)
		{
			GameDebug.LogWarning("音频表里没有此声音 audioId = " + audioId);
			return;
		}
		PlayGameAudio(prototype);
	}

	public void PlayGameAudio(AudioPrototype prototype)
	{
		if (prototype == null)
		{
			return;
		}

		bool isBackground = prototype.Type == backgroundAudioType;
		// Playing the track that is already current does not stop it first; it plays again on its
		// own source.
		if (isBackground && backgroundAudioId != 0 && backgroundAudioId != prototype.PrototypeId)
		{
			StopGameAudio(backgroundAudioId);
		}

		AudioSource source = GetAudioSource(prototype.PrototypeId);
		// The clip is loaded from Resources/Audio only once per source; later plays reuse it.
		if (source.clip == null)
		{
			source.clip = Resources.Load("Audio/" + prototype.Name, typeof(AudioClip)) as AudioClip;
		}
		source.loop = prototype.Loop == 1;
		if (isBackground)
		{
			backgroundAudioId = prototype.PrototypeId;
			source.volume = backgroundVolume;
			source.mute = !isBackgroundOpen;
		}
		else
		{
			source.mute = !isEffectOpen;
		}

		if (prototype.DelayTime > 0)
		{
			// DelayTime is in milliseconds, so a value of 500 delays the start by 0.5 seconds.
			source.PlayDelayed(prototype.DelayTime / 1000f);
		}
		else
		{
			source.Play();
		}
	}

	public void StopGameAudio(int audioId)
	{
		AudioSource source;
		if (dicAudioSource.TryGetValue(audioId, out source) && source != null)
		{
			source.Stop();
		}
		// Once cleared, no track counts as current background music, so the next background play
		// stops nothing.
		if (audioId == backgroundAudioId)
		{
			backgroundAudioId = 0;
		}
	}

	public void PauseGameAudio(int audioId)
	{
		AudioSource source;
		if (dicAudioSource.TryGetValue(audioId, out source) && source != null)
		{
			source.Pause();
		}
	}

	public void PlayAll()
	{
		foreach (AudioSource source in dicAudioSource.Values)
		{
			if (source != null && source.clip != null && !source.isPlaying)
			{
				source.Play();
			}
		}
	}

	public void StopAll()
	{
		foreach (AudioSource source in dicAudioSource.Values)
		{
			if (source != null)
			{
				source.Stop();
			}
		}
		backgroundAudioId = 0;
	}

	public void PauseAll()
	{
		foreach (AudioSource source in dicAudioSource.Values)
		{
			if (source != null)
			{
				source.Pause();
			}
		}
	}
	#endregion

	#region 设置
	/// <param name="isOpen">音效开关（true 为开）</param>
	public void SetMuteEffectAudio(bool isOpen)
	{
		isEffectOpen = isOpen;
		foreach (KeyValuePair<int, AudioSource> pair in dicAudioSource)
		{
			// Skips only the source of the current background track. An earlier background source
			// that is no longer current is muted like an effect.
			if (pair.Value != null && pair.Key != backgroundAudioId)
			{
				pair.Value.mute = !isOpen;
			}
		}
	}

	/// <param name="isOpen">背景音乐开关（true 为开）</param>
	public void SetMuteBackgroundAudio(bool isOpen)
	{
		isBackgroundOpen = isOpen;
		AudioSource source;
		if (backgroundAudioId != 0 && dicAudioSource.TryGetValue(backgroundAudioId, out source) && source != null)
		{
			source.mute = !isOpen;
		}
	}

	/// <summary>
	/// 背景音乐音量在 changeTime 秒内变到 volume
	/// </summary>
	public void SetBackgroundAudioVolume(float volume, float changeTime)
	{
		// Incremented even for an instant change, so any running fade stops on its next frame.
		volumeFadeIndex++;
		if (changeTime <= 0f || Game.Instance == null)
		{
			SetBackgroundVolume(volume);
			return;
		}
		Game.Instance.StartCoroutine(FadeBackgroundVolume(volume, changeTime, volumeFadeIndex));
	}

	private IEnumerator FadeBackgroundVolume(float volume, float changeTime, int fadeIndex)
	{
		// Starts from the stored volume, even in the middle of an earlier fade. For example,
		// fading from 1 to 0 over 2 seconds gives 0.75 after 0.5 seconds.
		float from = backgroundVolume;
		float time = 0f;
		while (time < changeTime)
		{
			if (fadeIndex != volumeFadeIndex)
			{
				yield break;
			}
			time += Time.deltaTime;
			// On the last step time can pass changeTime, but Mathf.Lerp clamps t to 1.
			SetBackgroundVolume(Mathf.Lerp(from, volume, time / changeTime));
			yield return null;
		}
		if (fadeIndex == volumeFadeIndex)
		{
			// Sets the exact target once the loop ends, unless a newer fade has taken over.
			SetBackgroundVolume(volume);
		}
	}

	private void SetBackgroundVolume(float volume)
	{
		// Stored even when no music is playing, so the next background track starts at this
		// volume.
		backgroundVolume = volume;
		AudioSource source;
		if (backgroundAudioId != 0 && dicAudioSource.TryGetValue(backgroundAudioId, out source) && source != null)
		{
			source.volume = volume;
		}
	}
	#endregion

	private AudioSource GetAudioSource(int audioId)
	{
		// When the object is missing (on first use, or after it was destroyed), a new one is made
		// and the map is cleared, since the old sources went with the object.
		if (audioObject == null)
		{
			audioObject = new GameObject("AudioManager");
			Object.DontDestroyOnLoad(audioObject);
			dicAudioSource.Clear();
		}
		AudioSource source;
		// A source that Unity has destroyed compares equal to null and is replaced.
		if (!dicAudioSource.TryGetValue(audioId, out source) || source == null)
		{
			source = audioObject.AddComponent<AudioSource>();
			dicAudioSource[audioId] = source;
		}
		return source;
	}
}
