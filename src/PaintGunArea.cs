/*
 * While the paint gun character is being dragged, paints the current color at this object's
 * position onto the head and trunk ColorLayer textures every frame. start_paint marks a drag in
 * progress, so the analytics event is sent only once per drag.
 */
using UnityEngine;

public class PaintGunArea : MonoBehaviour
{
    public ColorLayer head_color;
    public ColorLayer trunk_color;
    public CharacterControl paint_gun;

    private Color32 paint_color;
    private Transform this_transform;
    private bool start_paint;

    void Start()
    {
        this_transform = transform;
    }    
    /// <summary>
    /// PaintFactory calls this during its color fades.
    /// </summary>
    public void SetColor(Color32 _color)
    {
        paint_color = _color;
    }

    void Update()
    {
        if (paint_gun.state == CharacterControl.STATE_DRAGGING)
        {
            if (!start_paint)
            {
                CalneNor.GoogleAnalytics.TrackEvent("Interact With Location", "Truck", "Paint");
                start_paint = true;
            }
            head_color.CheckPixelPosition(this_transform.position, paint_color);
            trunk_color.CheckPixelPosition(this_transform.position, paint_color);
        }
        else
        {
            if (start_paint)
                start_paint = false;
        }
    }
}
