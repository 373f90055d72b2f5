/*
 * Recolors a sprite's texture in circular patches around world positions, and leaves fully
 * transparent pixels untouched so the paint keeps to the sprite's visible shape. Start copies the
 * texture's pixels into the pixels array and fills every opaque pixel with default_color.
 * CheckPixelPosition turns a world point into pixel coordinates and passes it to Circle. Circle
 * writes into the cached array and uploads that array to the texture only every frames_to_apply
 * calls. The pixels array is the working copy that is shared between these steps.
 */
using UnityEngine;

public class ColorLayer : MonoBehaviour
{
    public Color32 default_color;

    private int tex_width;
    private int tex_height;
    private SpriteRenderer rend;
    private Color32[] pixels;
    private float scale;
    private Texture2D texture;
    private Transform this_transform;
    /// <summary>
    /// This is the number of Circle calls per upload of pixels to the texture; with 2, every second
    /// call applies the changes.
    /// </summary>
    private int frames_to_apply = 2;
    private int apply_timer;
    /// <summary>
    /// This is the radius, in texture pixels, of each painted circle.
    /// </summary>
    private int radius = 150;
    private int x_pixel;
    private int y_pixel;


    void Start()
    {
        rend = GetComponent<SpriteRenderer>();
        texture = rend.sprite.texture;
        tex_width = texture.width;
        tex_height = texture.height;
        scale = 0.8f;
        pixels = texture.GetPixels32();
        this_transform = transform;
        ResetColor();
    }

    private void ResetColor()
    {
        for (int i = 0; i < pixels.Length; i++)
        {
            ColorPixel(i, default_color);
        }
        texture.SetPixels32(pixels);
        texture.Apply();
    }

    public void CheckPixelPosition(Vector3 _pos, Color32 new_color)
    {
        // This gives the offset in world units from the sprite's left and bottom edges, which
        // holds when the transform sits at the sprite's center.
        float dif_x = _pos.x - this_transform.position.x + rend.bounds.size.x / 2f;
        float dif_y = _pos.y - this_transform.position.y + rend.bounds.size.y / 2f;
        // 150 / scale converts world units to pixels: with scale 0.8, a point 1 unit in lands on
        // pixel 187 (150 / 0.8 = 187.5, truncated).
        x_pixel = (int)(dif_x * 150 / scale);
        y_pixel = (int)(dif_y * 150 / scale);
        // Only the center has to lie strictly inside the texture; parts of the circle may still
        // reach past the edges.
        if (x_pixel > 0 && x_pixel < tex_width && y_pixel > 0 && y_pixel < tex_height)
        {
            Circle(x_pixel, y_pixel, new_color);
        }
    }

    private void ColorPixel(int _index, Color32 _color)
    {
        if (_index < 0 || _index >= pixels.Length) { return; }
        // Transparent pixels keep their value, so painting never spills outside the sprite's
        // shape.
        if (pixels[_index].a == 0) { return; }
        if (_index >= 0 && _index < pixels.Length)
        {
            pixels[_index] = _color;
        }
    }
    private void SetPixel(int _x, int _y, Color32 _color)
    {
        if (texture.GetPixel(_x, _y).a == 1f && texture.GetPixel(_x, _y) != _color)
        {
            texture.SetPixel(_x, _y, _color);
        }
    }

    public void Circle(int cx, int cy, Color32 col)
    {
        for (int y = 0; y <= radius; y++)
        {
            // x is half the span of the circle at offset y: with radius 150 and y = 90, sqrt(22500
            // - 8100) = 120.
            var x = (int)Mathf.Ceil(Mathf.Sqrt((radius * radius) - (y * y)));
            for (int x1 = 0; x1 <= x; x1++)
            {
                var px = cx + y;
                var nx = cx - y;
                var py = cy + x1;
                var ny = cy - x1;
                // Indices are row-major from the bottom row, width tex_width; columns off the
                // sides are skipped here, rows off the top or bottom are dropped by ColorPixel.
                if (px < tex_width) ColorPixel(py * tex_width + px, col);
                if (nx >= 0) ColorPixel(py * tex_width + nx, col);
                if (px < tex_width) ColorPixel(ny * tex_width + px, col);
                if (nx >= 0) ColorPixel(ny * tex_width + nx, col);

            }
        }

        // Pixels changed by a call that does not reach the threshold become visible only after a
        // later call uploads the array.
        apply_timer++;
        if (apply_timer >= frames_to_apply)
        {
            texture.SetPixels32(pixels);
            texture.Apply();
            apply_timer = 0;
        }

    }

    void Update()
    {
        
    }
}
