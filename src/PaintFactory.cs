/*
 * Lets the player pick one of six paint colors with buttons and fades the paint color toward the
 * chosen one. A touched button calls SetColor, which restarts a fade lasting time seconds and
 * fires the "play" trigger when the animator is idle. Update then blends current_color toward
 * new_color and passes each step through UpdateColor to PaintGunArea, the two sprite tints and the
 * particles' start color.
 */
using CalneNor;
using UnityEngine;

public class PaintFactory : MonoBehaviour
{
    public Color32 color_red;
    public Color32 color_yellow;
    public Color32 color_blue;
    public Color32 color_green;
    public Color32 color_orange;
    public Color32 color_purple;

    public ClickObject button_red;
    public ClickObject button_yellow;
    public ClickObject button_blue;
    public ClickObject button_green;
    public ClickObject button_orange;
    public ClickObject button_purple;

    public PaintGunArea paint_gun;
    public SpriteRenderer paint_gun_color;
    public SpriteRenderer factory_color;
    public ParticleSystem particles;

    private ParticleSystem.MainModule main_particles;
    /// <summary>
    /// This is the fade duration in seconds.
    /// </summary>
    private float time = .2f;
    private Color32 current_color;
    private Color32 new_color;
    private float timer;
    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
        // With the timer at the full duration no fade is running; the SetColor call that follows
        // starts a fade from green to red.
        timer = time;
        current_color = color_green;
        SetColor(color_red);
    }

    private void SetColor(Color _color)
    {
        // PlayingAnimation accepts either "Idle" or "Idle_2" as the idle state.
        if (animator != null && PlayingAnimation("Idle"))
        { animator.SetTrigger("play"); }
        timer = 0;
        new_color = _color;
    }
    private void UpdateColor(Color _color)
    {
        paint_gun.SetColor(_color);
        paint_gun_color.color = _color;
        factory_color.color = _color;
        // The main module is a handle to the particle system, so setting startColor through this
        // copy changes the system itself.
        main_particles = particles.main;
        main_particles.startColor = _color;
    }
    public bool PlayingAnimation(string animation_name)
    {
        if (animator != null)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName(animation_name))
            {
                return true;
            }
            else
            {
                if (animator.GetCurrentAnimatorStateInfo(0).IsName(animation_name + "_2"))
                {
                    return true;
                }
            }
        }
        return false;
    }

    void Update()
    {
        if (timer < time)
        {
            timer += Time.deltaTime;
            // With timer at 0.1 of 0.2, the color is an even mix. Lerp clamps its factor to 1, so
            // the last step lands on new_color exactly.
            UpdateColor(Color.Lerp(current_color, new_color, timer / time));
            if (timer >= time)
            {
                // current_color changes only when a fade finishes; a fade started in the middle of
                // another one starts from the last finished color.
                current_color = new_color;
            }
        }

        // If several buttons report a touch in the same frame, the last one checked wins, because
        // each call overwrites new_color.
        if (button_red.state == ClickObject.STATE_TOUCH)
            SetColor(color_red);
        if (button_yellow.state == ClickObject.STATE_TOUCH)
            SetColor(color_yellow);
        if (button_blue.state == ClickObject.STATE_TOUCH)
            SetColor(color_blue);
        if (button_green.state == ClickObject.STATE_TOUCH)
            SetColor(color_green);
        if (button_orange.state == ClickObject.STATE_TOUCH)
            SetColor(color_orange);
        if (button_purple.state == ClickObject.STATE_TOUCH)
            SetColor(color_purple);
    }
}
