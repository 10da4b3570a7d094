/*
 * Asset that maps string keys to audio clips, loaded by SoundManager.
 */
using UnityEngine;

[CreateAssetMenu]
public class SoundList : ScriptableObject {
	[System.Serializable]
	public struct soundContainer{
		public string key;
		public AudioClip sound;
	}
	public soundContainer[] Sounds;
}
