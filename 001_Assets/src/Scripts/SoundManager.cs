/*
 * Plays music, sound effects and hero voices through three AudioSources that InitializeSound adds
 * to its own GameObject. Before that call, play requests still load clips, but PlayClip drops them
 * on the null source, and PlayVoice returns at once. Each request goes through
 * GData.wwwResLoader.LoadRes with a ClipRequest passed as the callback argument. The matching
 * *Back method then fetches the clip with WWWResLoader.GetAssetAudioClip and restarts its source.
 * InitializeSound overwrites all three volumes with the values saved in PlayerPrefs.
 */
using UnityEngine;

/// <summary>
/// 背景音樂, 音效, 語音: 掛在 GameMainObject 上, 以 AudioSource 播放資源包內同名的 AudioClip
/// (資源包: 背景音樂 pPath/pName, 音效 pPath/pName, 語音 ResDATA/VOICE[VoicePath]/pID/)
/// </summary>
public class SoundManager : MonoBehaviour
{
	public class SoundPlayer
	{
		public AudioSource SoundSource = null;
	}

	public SoundPlayer VoicePlayer = new SoundPlayer();

	/// <summary>
	/// Both are created by InitializeSound: the BGM source loops, while the effects and voice
	/// sources do not.
	/// </summary>
	private AudioSource m_BgmSource = null;
	private AudioSource m_SoundSource = null;

	private float m_fBgmVolume = 1f;
	private float m_fSoundVolume = 1f;
	private float m_fVoiceVolume = 1f;

	/// <summary>
	/// Key (path/name) of the last requested BGM. It is set when the request is made, not when the
	/// clip plays, so PlayBgmBack can drop an older track that finishes loading after a newer
	/// request.
	/// </summary>
	private string m_pCurrentBgm = string.Empty;

	// 語音包路徑的語系 ("_CH" 中文語音, 空字串為原語音)
	public string VoicePath = string.Empty;

	public float BgmVolume
	{
		get { return m_fBgmVolume; }
		set
		{
			m_fBgmVolume = value;
			// Before InitializeSound the value is only stored, and InitializeSound later replaces
			// it with the saved one.
			if (m_BgmSource != null)
				m_BgmSource.volume = value;
		}
	}

	public float SoundVolume
	{
		get { return m_fSoundVolume; }
		set
		{
			m_fSoundVolume = value;
			if (m_SoundSource != null)
				m_SoundSource.volume = value;
		}
	}

	public float VoiceVolume
	{
		get { return m_fVoiceVolume; }
		set
		{
			m_fVoiceVolume = value;
			if (VoicePlayer.SoundSource != null)
				VoicePlayer.SoundSource.volume = value;
		}
	}

	public void InitializeSound()
	{
		// Each source is added only once, so calling this again just reloads the saved settings.
		if (m_BgmSource == null)
		{
			m_BgmSource = gameObject.AddComponent<AudioSource>();
			m_BgmSource.loop = true;
		}
		if (m_SoundSource == null)
		{
			m_SoundSource = gameObject.AddComponent<AudioSource>();
			m_SoundSource.loop = false;
		}
		if (VoicePlayer.SoundSource == null)
		{
			VoicePlayer.SoundSource = gameObject.AddComponent<AudioSource>();
			VoicePlayer.SoundSource.loop = false;
		}

		// A default of 1 applies when nothing was saved; with no saved key, VoicePath becomes
		// GetString's empty default, which selects the original voice.
		BgmVolume = PlayerPrefs.GetFloat("BGMValue", 1f);
		SoundVolume = PlayerPrefs.GetFloat("SEValue", 1f);
		VoiceVolume = PlayerPrefs.GetFloat("VoiceValue", 1f);
		VoicePath = PlayerPrefs.GetString("ESTSVoicePath");
	}

	/// <summary>
	/// 播放背景音樂 (重複播放), 同一首已在播放時不重來
	/// </summary>
	public void PlayBgm(string pName, string pPath = "ResDATA/BGM", bool bShowLoading = true)
	{
		string pKey = pPath + "/" + pName;
		// Example: PlayBgm("Title") twice builds the key "ResDATA/BGM/Title" both times, so the
		// second call neither reloads nor restarts the track.
		if (m_pCurrentBgm == pKey)
			return;

		m_pCurrentBgm = pKey;
		LoadClip(pKey, pName, bShowLoading, PlayBgmBack);
	}

	/// <summary>
	/// 播放音效
	/// </summary>
	public void PlaySound(string pName, string pPath = "ResDATA/SOUND", bool bShowLoading = true)
	{
		LoadClip(pPath + "/" + pName, pName, bShowLoading, PlaySoundBack);
	}

	/// <summary>
	/// 播放英雄 pID 的語音; 已有語音在播放時, bStopPlaying 才會中斷它
	/// </summary>
	public void PlayVoice(string pName, string pID, bool bStopPlaying = false)
	{
		if (VoicePlayer.SoundSource == null)
			return;
		// With bStopPlaying false, a new voice is dropped, not queued, while another one is
		// playing.
		if (!bStopPlaying && VoicePlayer.SoundSource.isPlaying)
			return;

		// For VoicePath "_CH" and pID "12" the key is "ResDATA/VOICE_CH/12/", and pName is looked
		// up inside that pack. Voices always load without the loading display.
		LoadClip("ResDATA/VOICE" + VoicePath + "/" + pID + "/", pName, false, PlayVoiceBack);
	}

	private class ClipRequest
	{
		public string pKey;
		public string pName;
		public ClipRequest(string t_pKey, string t_pName) { pKey = t_pKey; pName = t_pName; }
	}

	private void LoadClip(string pKey, string pName, bool bShowLoading, WWWResLoader.LoadResBack delback)
	{
		if (GData.wwwResLoader == null)
			return;

		// The key fills both WWWRes arguments. The ClipRequest comes back as the callback's
		// object, and that is how each callback knows which clip to play.
		GData.wwwResLoader.LoadRes(new WWWResLoader.WWWRes(pKey, pKey), bShowLoading, delback, new ClipRequest(pKey, pName));
	}

	private void PlayBgmBack(object obj)
	{
		ClipRequest req = obj as ClipRequest;
		// Drops a BGM whose load finished after another track was requested.
		if (req != null && req.pKey == m_pCurrentBgm)
			PlayClip(m_BgmSource, req);
	}

	private void PlaySoundBack(object obj)
	{
		PlayClip(m_SoundSource, obj as ClipRequest);
	}

	private void PlayVoiceBack(object obj)
	{
		PlayClip(VoicePlayer.SoundSource, obj as ClipRequest);
	}

	// 音源的音量已由 BgmVolume/SoundVolume/VoiceVolume 設好
	private void PlayClip(AudioSource source, ClipRequest req)
	{
		if (req == null || source == null)
			return;

		AudioClip clip = WWWResLoader.GetAssetAudioClip(req.pKey, req.pName);
		if (clip == null)
			return;

		// Stopping first cuts off any clip already playing on this source, so the new clip starts
		// from its beginning.
		source.Stop();
		source.clip = clip;
		source.Play();
	}
}
