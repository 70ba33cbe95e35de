/*
 * Plays looped music and one-shot sounds, loading each clip by name from one Resources folder;
 * Awake creates the two child AudioSources that every other method uses, so those methods work
 * only after it has run.
 */
using UnityEngine;

/// <summary>
/// Plays the music (looped) and the sounds by their resource names.
/// </summary>
public class AudioMag : MonoBehaviour
{
	private const string AUDIO_PATH = "2.Audio/";
	
	private AudioSource FMusic;
	private AudioSource FSound;
	
	void Awake()
	{
		GameObject lObj = new GameObject("Music");
		lObj.transform.parent = transform;
		FMusic = lObj.AddComponent<AudioSource>();
		FMusic.loop = true;
		
		lObj = new GameObject("Sound");
		lObj.transform.parent = transform;
		// Only the music source loops; sounds go through PlayOneShot, so several can overlap on
		// this one source.
		FSound = lObj.AddComponent<AudioSource>();
	}
	
	//設定音量 (0 靜音, 1 全開)
	public void SetVolume(float pVolume)
	{
		FMusic.volume = pVolume;
		FSound.volume = pVolume;
	}
	
	//從頭播放目前的音樂
	public void PlayMusic()
	{
		// Stopping first makes Play start the clip from its beginning.
		FMusic.Stop();
		FMusic.Play();
	}
	
	//播放音樂
	public void PlayMusic(string pName)
	{
		FMusic.Stop();
		FMusic.clip = (AudioClip)Resources.Load(AUDIO_PATH + pName, typeof(AudioClip));
		FMusic.Play();
	}
	
	//播放音效
	public void PlayAudio(string pName)
	{
		FSound.PlayOneShot((AudioClip)Resources.Load(AUDIO_PATH + pName, typeof(AudioClip)));
	}
}
