/*
 * Component holding an audio clip and three JSON text fields for test play.
 */
using UnityEngine;

	public class TestPlayData : UnityEngine.MonoBehaviour
	{
		public AudioClip bgmClip;

		public string jsonText;
		public string jsonText3;
		public string jsonText4;
	}
