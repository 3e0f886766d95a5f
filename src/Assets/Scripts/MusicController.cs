/*
 * Plays one menu clip once and then loops a second clip, and a button handler toggles the music
 * while swapping the button's sprite. Start sets the static Instance and launches the coroutine.
 * The playing flag is shared, and the coroutine checks it after the first clip ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MusicController : MonoBehaviour {

	public static MusicController Instance;
	public AudioSource audioSource;
	AudioClip clip1;
	AudioClip clip2;
	public bool playing;
	public Image SoundButton;
	Coroutine musicRoutine;

	void Start () {
		Instance = this;
		// Looping applies only to the clip set later, since PlayOneShot plays once.
		audioSource.loop = true;
		clip1 = Resources.Load<AudioClip>("menumusic");
		clip2 = Resources.Load<AudioClip>("chiptune");
		musicRoutine = StartCoroutine(PlayMusic());
		playing = true;
	}

	IEnumerator PlayMusic () {
		audioSource.Stop();
		audioSource.PlayOneShot(clip1);
		yield return new WaitForSeconds(clip1.length);
		if (playing){
			audioSource.Stop();
			audioSource.clip = clip2;
			audioSource.Play();
		}
	}

	public void OnSoundButtonClicked(){
		if(playing){
			StopMusic();
		}
		else{
			StartMusic();
		}
	}

	void StopMusic(){
		SoundButton.sprite = Resources.Load<Sprite>("sound_no");
		playing = false;
		audioSource.Stop();
		if(musicRoutine != null){
			// Without this, a pending coroutine would start the looped clip after muting.
			StopCoroutine(musicRoutine);
		}
	}

	void StartMusic(){
		SoundButton.sprite = Resources.Load<Sprite>("sound");
		playing = true;
		musicRoutine = StartCoroutine(PlayMusic());
	}
}
