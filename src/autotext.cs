/*
 * Types a fixed message into txt, one character every 0.1 s of scaled time, appending to any
 * existing text and replaying typing_audio for each character.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class autotext : MonoBehaviour {
	private char[] lst_char;
	public Text txt;
	public AudioSource typing_audio;
	private string myString = "Hi this is My first Typing Test! Take 1.";
	// Use this for initialization
	void Start () {
		lst_char = myString.ToCharArray ();
		// Started by name, so StopCoroutine("AutoType") can halt it.
		StartCoroutine ("AutoType");
	}

	IEnumerator AutoType()
	{	
		int i = 0;
		while( i < lst_char.Length)
		{	
			txt.text = txt.text + string.Empty + lst_char [i];
			typing_audio.Play ();
			yield return new WaitForSeconds (0.1f);				
			i++;
		}
	}
}
