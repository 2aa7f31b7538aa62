/*
 * At Awake, pairs each Animation in this hierarchy, inactive ones included, with the Graphic
 * components under it. Each frame, graphics whose animation is playing are marked fully dirty, so
 * Unity UI rebuilds them with the animated values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LegacyAnimationUI : MonoBehaviour
{
    public class AnimatedGraphic
    {
        public Animation animation;
        public Graphic[] graphics;

        public AnimatedGraphic(Animation animation, Graphic[] graphics)
        {
            this.animation = animation;
            this.graphics = graphics;
        }
    }

    List<AnimatedGraphic> m_AnimatedGraphics = new List<AnimatedGraphic>();

    void Awake()
    {
        var animations = GetComponentsInChildren<Animation>(true);

        foreach (var anim in animations)
        {
            var graphics = anim.GetComponentsInChildren<Graphic>(true);
            // Animations with no Graphic beneath them are skipped.
            if (graphics.Length > 0)
            {
                m_AnimatedGraphics.Add(new AnimatedGraphic(anim, graphics));
            }
        }

        if (m_AnimatedGraphics.Count == 0)
        {
            Debug.LogWarning("LegacyAnimationUI couldn't find any Legacy Animated UI components in hierarchy object", gameObject);
            // Disabling the component stops Update from running when nothing was found.
            enabled = false;
            return;
        }
    }

    void Update()
    {
        foreach (var animGraphic in m_AnimatedGraphics)
        {
            // Stopped animations are skipped, so graphics are rebuilt only while playing.
            if (animGraphic.animation.isPlaying)
            {
                foreach (var graphic in animGraphic.graphics)
                    graphic.SetAllDirty();
            }
        }
    }
}
