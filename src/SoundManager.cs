/*
 * Static sound player that plays clips looked up by key on numbered AudioSource streams. Any
 * public call that finds no source on its stream runs Init, which creates sources 0 to 4, with
 * stream 0 one-shot and streams 1 to 3 looping. On its first run, Init also loads the
 * GameSoundList resource into the key table.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SoundManager{
	private static Dictionary<string,AudioClip> SoundsDict = new Dictionary<string,AudioClip>();
	/// <summary>
	/// 54 slots, but Init fills only indexes 0 to 4.
	/// </summary>
	private static AudioSource[] soundSource = new AudioSource[54];
	private static bool firstStart=true;

	public static void StopStream(int stream){
		if (soundSource [stream] != null) {
			soundSource [stream].Stop ();
		}
		else 
			Init ();
	}

	public static void SetVolume(int stream, float volume){
		if (soundSource [stream] != null) {
			soundSource [stream].volume= volume;
		}
		else {
			Init ();
			soundSource [stream].volume= volume;
		}
	}


	public static void PlaySound(string key){
		PlaySound (key, 0);
	}
	private static void Init(){
		for (int i = 0; i < 5; i++) {
			soundSource [i] = (new GameObject ()).AddComponent<AudioSource> ();
			soundSource [i].name = "soundSource" + i.ToString ();
		}

		soundSource [0].loop = false;
		soundSource [1].loop = true;
		soundSource [1].volume = 0.5f;
		soundSource [2].volume = 0.5f;
		soundSource [2].loop = true;
		soundSource [3].loop = true;

		if (firstStart) {
			firstStart = false;
			SoundList list = Resources.Load ("GameSoundList") as SoundList;
			for (int i = 0; i < list.Sounds.Length; i++) {
				if(SoundsDict.ContainsKey(list.Sounds [i].key))
				{
					Debug.Log(list.Sounds [i].key);
				}
				SoundsDict.Add (list.Sounds [i].key, list.Sounds [i].sound);
			}
		}
	}

	public static void PlaySound(string key, int stream){
		
		if (soundSource [stream] != null) {
			
			if (SoundsDict.ContainsKey (key))
            {
                // A source already playing the same clip is left running, so calling this every
                // frame does not restart it.
                if (!soundSource [stream].isPlaying || soundSource [stream].clip != SoundsDict[key])
                {
					
				
				soundSource [stream].clip = SoundsDict [key];
				soundSource [stream].Play ();
               }
			}
			else {
				// Unknown keys are logged and replaced by the error sound when that key exists.
				Debug.Log(key);
				if (SoundsDict.ContainsKey("error"))
					PlaySound("error");
			}
		}
		else
        {
            // After Init, the retry finds a source on streams 0 to 4.
            Init();
            PlaySound(key,stream);
        }
    }
}
