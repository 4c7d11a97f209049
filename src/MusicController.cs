/*
 * Plays background music that lasts across scene loads. The first instance keeps itself alive, and
 * any later instance destroys its own object. It starts on a random track, then cycles through the
 * list in order, timing each change with Invoke set to the clip length.
 */
using UnityEngine;

public class MusicController : MonoBehaviour {

    public AudioClip[] audios;
    AudioSource source;
    public int curMusic;
    static MusicController instance;
	void Start () {
        // The static instance is set by the first copy, so the copy in a reloaded scene is
        // destroyed.
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;

        if (audios.Length == 0)
        {            
            // When no clips are set in the inspector, it loads "Music 0" to "Music 2" from
            // Resources.
            audios = new AudioClip[3];
            for (int i = 0; i < 3; i++)
            {                                                   
                audios[i] = Resources.Load("Music " + i) as AudioClip;
            }            
        }

        int randMusic = Random.Range(0, audios.Length);
        curMusic = randMusic;        
        source = GetComponent<AudioSource>();
        DontDestroyOnLoad(gameObject);

        // A clip already set on the AudioSource plays first, but the cycle still continues from
        // the random curMusic.
        if(source.clip == null)
        {
            source.clip = audios[randMusic];
        }
        source.Play();
        Invoke("ChangeMusic", source.clip.length);
        
    }

    void ChangeMusic() 
    {
        // Wraps around at the end, so with 3 tracks it goes 0, 1, 2, 0.
        if(curMusic + 1 != audios.Length)
        {
            curMusic++;            
        }
        else if(curMusic + 1 == audios.Length)
        {
            curMusic = 0;
        }
       
        source.clip = audios[curMusic];
        source.Play();
        Invoke("ChangeMusic", audios[curMusic].length);
    }


}
