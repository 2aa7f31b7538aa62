/*
 * Keeps one music object alive across scene loads for the menus. It applies the saved music and
 * SFX volumes to the mixer and removes itself once the game scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class MenuMusic : MonoBehaviour
{
    private static MenuMusic musicInstance;

    public AudioMixer mixer;
    int muteThreshold = -60;

    /// <summary>
    /// Lazily finds the scene's MenuMusic and marks it to survive scene loads if Start has not yet
    /// registered one.
    /// </summary>
    public static MenuMusic instance
    {
        get
        {
            if (musicInstance == null)
            {
                musicInstance = FindObjectOfType<MenuMusic>();
                DontDestroyOnLoad(musicInstance.gameObject);
            }
            return musicInstance;
        }
    }

    // Use this for initialization
    void Start()
    {
        // The first instance to start is kept, and any later copy, such as one from reloading the
        // menu scene, destroys itself.
        if (musicInstance == null)
        {
            musicInstance = this;
            DontDestroyOnLoad(this);
        }
        else if (this != musicInstance)
        {
            Destroy(gameObject);
        }

        mixer.SetFloat("MusicVolume", PlayerPrefs.GetFloat("musicVolume"));
        mixer.SetFloat("SFXVolume", PlayerPrefs.GetFloat("sfxVolume"));
        // Saved values at or below -60 are treated as muted and set to -80.
        if(PlayerPrefs.GetFloat("musicVolume") <= muteThreshold)
        {
            mixer.SetFloat("MusicVolume", -80f);
        }
        if(PlayerPrefs.GetFloat("sfxVolume") <= muteThreshold)
        {
            mixer.SetFloat("SFXVolume", -80f);
        }
    }
    private void OnEnable()
    {
        SceneManager.sceneLoaded += SceneChange;
    }
    private void OnDisable()
    {
        SceneManager.sceneLoaded -= SceneChange;
    }
    private void SceneChange(Scene scene, LoadSceneMode mode)
    {
        // The name is lowered before comparing, so "Game_Scene" also matches.
        if(scene.name.ToLowerInvariant() == "game_scene")
        {
            Destroy(gameObject);
        }
    }
}
