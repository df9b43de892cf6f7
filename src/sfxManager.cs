/*
 * Central audio player reached through the static action set in Start. Effects are indexes into
 * soundSrc and play only while Data.action.isSound is on, music and world BGM play only while
 * isMusic is on, and an endless coroutine plays random ambient clips.
 */
using UnityEngine;
using System.Collections;

public class SfxManager : MonoBehaviour 
{
	public static SfxManager action; //	Singleton

	private const bool IS_MUTE = false;

	public AudioSource[] 	soundSrc; // Sound
	public AudioClip[] 		musicClips; // Music
	public AudioClip[] 		musicBGM; // Music
	public AudioSource		musicAudioSrc;
	public AudioClip[]		ambientClips;
	public AudioSource		ambientSrc;
	public AudioSource		rainSrc;
	public int				rankUp = 119; // soundSrc index, see SoundIds.cs
	public enum Sound { Mission_Finish = 118 } // soundSrc index, see SoundIds.cs

	void Start () 
	{
		action = this;
		StartCoroutine(AmbientSound());
	}

	public void PlaySound(int index)
	{
		if (Data.action.isSound)
        {
            soundSrc[index].Play();
        }
	}

	public void PlaySoundRandomPitch(int index, float pitch)
	{
		if (Data.action.isSound)
        {
			// The pitch stays set on that source, so later plays of the same index keep it.
			soundSrc [index].pitch = pitch;
            soundSrc[index].Play();
        }
	}

	public void PlaySound(int index, bool isFadeout)
	{
		if(Data.action.isSound)
		{
			soundSrc[index].Play();
			// Started by name so it can be stopped with StopCoroutine("FakeFadeOut").
			StartCoroutine("FakeFadeOut",index);
		}
	}

	public void StopSound(int index)
	{
		soundSrc[index].Stop();
	}

	public void MusicOnOff(bool on) //	BGM On,Off
	{
		if(on)
		{    
            // Music only restarts in these four menus, always with the menu track; in any other
            // menu turning it on does nothing.
            if (GameManager.action.currentMenu == GameManager.CurrentMenu.settings)
            {

                PlayBGMByWorld(false);

            }
            if (GameManager.action.currentMenu == GameManager.CurrentMenu.pause)
            {

                PlayBGMByWorld(false);

            }
            if (GameManager.action.currentMenu == GameManager.CurrentMenu.slotmachine)
            {

                PlayBGMByWorld(false);

            }
            if (GameManager.action.currentMenu == GameManager.CurrentMenu.results)
            {

                PlayBGMByWorld(false);

            }
        }
		else
		{
				musicAudioSrc.Stop();
		}
	}

	public void PlayMusic(int index)
	{
		if(Data.action.isMusic)
		{
			musicAudioSrc.Stop();
			musicAudioSrc.clip = musicClips[index];
			musicAudioSrc.volume = 1f;
			musicAudioSrc.Play();
		}
	}
	
	public void StopMusic(int index)
	{
		musicAudioSrc.clip = musicClips[index];
		musicAudioSrc.Stop();
	}

	public void PlayBGMByWorld(bool isGamePlay = false) 
	{
		if(Data.action.isMusic)
		{
			Enviroment world = Enviroment.none;
			int index = 0;
			musicAudioSrc.Stop();

			world = Data.action.GetEnviromentByGlobalLevelNumber(Data.action.currentMap);

			// Each world maps to gameplay track 0 to 3 or menu track 4 to 7, so musicBGM needs
			// eight clips; e.g. forest in a menu plays index 7, and an unmatched world falls back
			// to 0.
			if(world.Equals(Enviroment.day))
			{
				index = isGamePlay ? 0 : 4;
			}
			else if(world.Equals(Enviroment.night))
			{
				index = isGamePlay ? 1 : 5;
			}
			else if(world.Equals(Enviroment.beach))
			{
				index = isGamePlay ? 2 : 6;
			}
			else if(world.Equals(Enviroment.forest))
			{
				index = isGamePlay ? 3 : 7;
			}
			
			musicAudioSrc.clip = musicBGM[index];
			musicAudioSrc.Play();
		}
	}

	public bool IsSoundPlaying(int index)
	{
		if(soundSrc[index].isPlaying == true)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public IEnumerator FakeFadeOut(int id)
	{
		// Drops volume by 0.07 every 0.16 s while above 0.1: from 1.0 that is 13 steps (about 2.08
		// s) to 0.09, then it stops the source and restores full volume.
		while(soundSrc[id].volume > 0.1f)
		{
			soundSrc[id].volume -= .07f;
			
			yield return new WaitForSeconds(.16f);
		}
		
		soundSrc[id].Stop();
		soundSrc[id].volume = 1f;
	}

	public IEnumerator AmbientSound()
	{
		while(true)
		{
			if(Data.action.isSound == true && PlayerController.IS_IN_MINIGAME == false && ambientSrc.isPlaying == false)
			{
				ambientSrc.PlayOneShot(ambientClips[Random.Range(0,ambientClips.Length)]);
				ambientSrc.volume = Random.Range(0.5f, 0.9f);
			}

			// Integer Random.Range excludes its upper bound, so checks come every 7 to 10 whole
			// seconds; a clip is only started when none is playing.
			yield return new WaitForSeconds(Random.Range(7,11));
		}
	}

	public void BossSounds()
	{
		StartCoroutine(IgnoreTimeScale.InvokeIgnoreTimeScale(delegate { action.musicAudioSrc.volume = 0.93f; }, 5.5f));
	}

    public void MuteMusic()
    {

    }

    public void MuteSound()
    {

    }
}
