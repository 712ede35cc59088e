/*
 * Adds an AudioSource to its object on Awake, loads the clip named by sound-table entry 0 from
 * Resources, plays it at the effect volume and registers the object in the sound manager's
 * ambience list.
 */
using UnityEngine;
using LantaRex;

public class Sound_Ambient : MonoBehaviour 
{
	void Awake()
	{
		this.gameObject.AddComponent<AudioSource>();
		AudioSource audioObj = this.gameObject.GetComponent<AudioSource>();

		int soundNum = 00;
		
		XML_Sound_Table xmlPlayerTable = (XML_Sound_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Sound_Table>();
		// If no table entry has index 0, Awake returns after adding the AudioSource, so nothing
		// plays and the object is not registered.
		XML_Sound sound = xmlPlayerTable.lagacy_sound.Find(s => s.index == soundNum);
		if(sound == null)
		{
			return;
		}

		string str = sound.path1;

		AudioClip sfx = Resources.Load(str) as AudioClip;
		
		// Ambience는 Attenuation 사용을 하지 않습니다. 모두가 들리는 공통 사운드 입니다.
		audioObj.rolloffMode = AudioRolloffMode.Logarithmic;
		audioObj.clip = sfx;
		audioObj.Play();
		audioObj.volume = SoundManager.instance.VOLUME_EFFECT;	// 현재는 AmbientVolume과 SoundVolume이 동일함.
		SoundManager.instance.goList_Ambience.Add(this.gameObject);
	}
}
