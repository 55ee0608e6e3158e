/*
 * Plays one-shot UI sounds through one shared AudioSource, reached through a scene instance that
 * is looked up lazily.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {

    private static MusicManager _instance = null;
    public AudioSource musicButton;
    public AudioClip din;
    public AudioClip buyDin;
    public static MusicManager Instance{
        get{
            // The first access searches the scene, and later accesses reuse the cached instance.
            if (_instance == null) {
                _instance = FindObjectOfType<MusicManager>();
            }
            return _instance;
        }
    }

    public void TapButton(){
        musicButton.PlayOneShot(din);
    }
    public void TapBuy(){
        musicButton.PlayOneShot (buyDin);
    }
}
