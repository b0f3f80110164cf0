/*
 * Plays level music built from song loops and cross-fades between two audio sources, so a new loop
 * can start in time with the one ending. Start sets up the sources, shuffles the songs and starts
 * one. UpdateMusic then runs for good. Near the end of each pass of the active clip, it repeats
 * the loop, switches to a loop chosen from currentTags, or fades the song out and moves to the
 * next song in the shuffled order. Other code steers the music by writing to currentTags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour {

    public enum MusicTag { Start, Normal, Variation, Snakes, Scorpions, Spikes, Bats, Arrows, Platforms };

    [System.Serializable]
    public class Loop
    {
        public MusicTag tag;
        public AudioClip clip;
        /// <summary>
        /// How many passes of this loop play before UpdateMusic picks another loop; currentRepeats
        /// starts at 1, so a value of 1 means a single pass.
        /// </summary>
        public int loopRepeats = 1;
    }

    [System.Serializable]
    public class Song
    {
        /// <summary>
        /// Seconds, compared with currentSongTime to decide when the song is faded out.
        /// </summary>
        public float length;
        public Loop[] loops;
    }

    private static MusicManager instance;

    public bool isDemo;

    public Song[] songs;
    public MusicTag[] currentTags;
    public float songFadeInTime = 3;
    public float songFadeOutTime = 5;
    public float pauseBetweenSongsTime = 5;
    

    protected AudioSource[] audioSrcs;
    /// <summary>
    /// Index (0 or 1) of the source currently heard; the other one is faded out or silent.
    /// </summary>
    protected int activeAudioSrc;
    protected int currentSongIndex;
    protected float currentSongTime;

    protected MusicTag currentTag; // current tag that is playing
    protected MusicTag oldTag; // old tag that was playing
    protected int currentRepeats; // number of times current song has repeated so far

    protected int shuffleIndex;
    protected int[] shuffleList;

	public static MusicManager Instance { get { return instance; } }
    // Use this for initialization
    void Awake()
    {
        // Whichever instance runs Awake last is the one Instance returns.
        instance = this;

        // One element holding the enum default, Start, until other code replaces the array.
        currentTags = new MusicTag[1];
    }

    void Start ()
    {
        audioSrcs = new AudioSource[2];
        audioSrcs[0] = GetComponent<AudioSource>();
        audioSrcs[1] = gameObject.AddComponent<AudioSource>();
        audioSrcs[1].playOnAwake = false;
        audioSrcs[1].loop = true;
        audioSrcs[1].outputAudioMixerGroup = audioSrcs[0].outputAudioMixerGroup;

        if(isDemo)
        {
            // Keeps only the first two songs, so the array needs at least two entries.
            songs = new Song[2] { songs[0], songs[1]};
        }

        ShuffleSongs();
        // Starts at a random point in the shuffled order; later songs follow that order and wrap
        // around without reshuffling.
        shuffleIndex = Random.Range(0, songs.Length);
        PlaySong(shuffleList[shuffleIndex]);

        StartCoroutine(UpdateMusic());
    }

    protected void ShuffleSongs()
    {
        List<int> numbers = new List<int>();
        shuffleList = new int[songs.Length];

        for (int i = 0; i < songs.Length; i++)
        {
            numbers.Add(i);
        }

        int index;
        // Draws without replacement, so each song index appears exactly once.
        for (int i = 0; i < songs.Length; i++)
        {
            index = Random.Range(0, numbers.Count);
            shuffleList[i] = numbers[index];
            numbers.RemoveAt(index);
        }
    }

    /// <summary>
    /// Returns the first loop whose tag matches; otherwise the last Normal loop seen; otherwise
    /// null. A Normal loop listed earlier does not block a later exact match.
    /// </summary>
    protected Loop FindLoop(int songIndex, MusicTag tag)
    {
        Loop normalLoop = null;
        foreach (Loop loop in songs[songIndex].loops)
        {
            if (loop.tag == tag)
            {
                return loop;
            }
            if (loop.tag == MusicTag.Normal)
            {
                normalLoop = loop;
            }
        }
        return normalLoop;
    }

    protected void PlaySong(int songIndex)
    {
        currentSongIndex = songIndex;
        currentSongTime = 0;
        currentTag = MusicTag.Start;
        oldTag = currentTag;
        currentRepeats = 1;

        // Both sources start together at time 0 so their playback positions stay aligned. Source 1
        // holds the Normal loop muted, ready for the first switch.
        activeAudioSrc = 0;

        audioSrcs[0].clip = FindLoop(currentSongIndex, MusicTag.Start).clip;
        audioSrcs[1].clip = FindLoop(currentSongIndex, MusicTag.Normal).clip;

        audioSrcs[0].volume = 1;
        audioSrcs[1].volume = 0;

        audioSrcs[0].time = 0;
        audioSrcs[1].time = 0;

        audioSrcs[0].Play();
        audioSrcs[1].Play();
        StartCoroutine(FadeInSong());
    }

    IEnumerator FadeInSong()
    {
        float currentFadeTime = 0;
        while(currentFadeTime < songFadeInTime)
        {
            // Unscaled time keeps fades and song timing running when Time.timeScale changes.
            // Example: with a 3 s fade, after 1.5 s the volume is 0.5.
            currentFadeTime += Time.unscaledDeltaTime;
            audioSrcs[activeAudioSrc].volume = currentFadeTime / songFadeInTime;
            yield return null;
        }
        audioSrcs[activeAudioSrc].volume = 1;
    }

    IEnumerator UpdateMusic()
    {
        // A clip counts as ending once its time reaches 90% of its length; for a 20 s clip that is
        // 18 s.
        while(true)
        {
            // wait for current song to be almost over
            if(audioSrcs[activeAudioSrc].time < audioSrcs[activeAudioSrc].clip.length * 0.9f)
            {
                currentSongTime += Time.unscaledDeltaTime;
                yield return null;
            }
            // song ended, so make a change/exit
            else if (currentSongTime < songs[currentSongIndex].length)
            {
                // if current loop still not surpassed the repeat limit
                if (currentRepeats < FindLoop(currentSongIndex, currentTag).loopRepeats)
                {
                    currentRepeats++;
                    // Waits for the clip to wrap back below the 90% mark, so the same pass is not
                    // counted twice.
                    while (audioSrcs[activeAudioSrc].time >= audioSrcs[activeAudioSrc].clip.length * 0.9f)
                    {
                        currentSongTime += Time.unscaledDeltaTime;
                        yield return null;
                    }
                }
                // otherwise change to a new loop (or same as before)
                else
                {
                    // Start song > Normal > <any loop> > <any loop>
                    //                      ^---------|
                    currentRepeats = 1;
                    oldTag = currentTag;
                    // An empty currentTags falls back to Normal.
                    currentTag = currentTags.Length > 0 ? currentTags[Random.Range(0, currentTags.Length)] : MusicTag.Normal;
                    // After the Start loop the next loop is always Normal. A repeated tag is
                    // swapped, Normal for Variation and any other tag for Normal, so this branch
                    // never picks the same tag twice in a row.
                    if (oldTag == MusicTag.Start)
                    {
                        currentTag = MusicTag.Normal;
                    }
                    else if (oldTag == currentTag)
                    {
                        if (oldTag == MusicTag.Normal)
                        {
                            currentTag = MusicTag.Variation;
                        }
                        else
                        {
                            currentTag = MusicTag.Normal;
                        }
                    }

                    activeAudioSrc = (activeAudioSrc + 1) % 2;

                    // play the new audio source at the same time the previous one was
                    audioSrcs[activeAudioSrc].clip = FindLoop(currentSongIndex, currentTag).clip;
                    audioSrcs[activeAudioSrc].Play();
                    // Set after Play so the new loop continues from the old source's position.
                    audioSrcs[activeAudioSrc].time = audioSrcs[(activeAudioSrc + 1) % 2].time;

                    // fade between loops according to the end of the previous audio source
                    while (audioSrcs[activeAudioSrc].time >= audioSrcs[activeAudioSrc].clip.length * 0.9f)
                    {
                        currentSongTime += Time.unscaledDeltaTime;
                        // Stays at 1 or above until less than 0.1 s of the clip remains; with 0.05
                        // s left the old source gets 0.5 and the new one 0.5.
                        audioSrcs[(activeAudioSrc + 1) % 2].volume = (audioSrcs[activeAudioSrc].clip.length - audioSrcs[activeAudioSrc].time) * 10;
                        if (currentSongTime >= songs[currentSongIndex].length)
                        {
                            // Once the song's length has passed, the new loop stays silent,
                            // leaving only the old loop to fade.
                            audioSrcs[activeAudioSrc].volume = 0;
                        }
                        else
                        {
                            audioSrcs[activeAudioSrc].volume = 1 - audioSrcs[(activeAudioSrc + 1) % 2].volume;
                        }
                        yield return null;
                    }
                    audioSrcs[(activeAudioSrc + 1) % 2].volume = 0;
                    audioSrcs[activeAudioSrc].volume = 1;
                }
            }
            // end song by fading it out, then play another song
            else
            {
                float currentFadeTime = 0;
                while (currentFadeTime < songFadeOutTime)
                {
                    currentFadeTime += Time.unscaledDeltaTime;
                    // Linear fade; with a 5 s fade-out, after 2 s the volume is 0.6.
                    audioSrcs[activeAudioSrc].volume = (songFadeOutTime - currentFadeTime) / songFadeOutTime;
                    yield return null;
                }
                audioSrcs[(activeAudioSrc + 1) % 2].volume = 0;
                audioSrcs[(activeAudioSrc) % 2].volume = 0;

                yield return new WaitForSeconds(pauseBetweenSongsTime);
                shuffleIndex = (shuffleIndex + 1) % songs.Length;
                // PlaySong resets the song time and tag and starts a new fade-in.
                PlaySong(shuffleList[shuffleIndex]);
            }
        }
    }
}
