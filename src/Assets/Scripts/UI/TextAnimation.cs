using UnityEngine;

public class TextAnimation : MonoBehaviour {
    public float fadeIn;
    public float fadeOut;

    private Animation animation;
    
    private void Awake() {
        animation = GetComponent<Animation>();

        // Schedule fading in and out after the configured delays
        Invoke("FadeIn", fadeIn);
        Invoke("FadeOut", fadeOut);
    }

    /// <summary>
    /// Fading animation: In (starts turning visible)
    /// </summary>
    private void FadeIn() {
        animation.Play("FadeIn");
    }

    /// <summary>
    /// Fading animation: Out (starts fading)
    /// </summary>
    private void FadeOut() {
        animation.Play("FadeOut");
    }
}
