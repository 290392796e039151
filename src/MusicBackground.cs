/*
 * Background music player that lives across scenes: the first Awake to register plays its clip and
 * is kept across scene loads, and later copies step aside while that clip is playing or audio is
 * paused.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicBackground : MonoBehaviour {

    //==========================================================================
    // Singleton Properties
    //==========================================================================
        
    static MusicBackground s_instance = null;

    public static MusicBackground GetInstance() {
        return s_instance;
    }

    void Awake() {

        // A copy that returns here is neither registered, started nor kept across loads.
        if(s_instance != null) {
            if(s_instance.audio.isPlaying || AudioListener.pause) {
                return;
            }
        }
        
        s_instance = this;

        audio.Play();

        DontDestroyOnLoad(gameObject);
    }
}
