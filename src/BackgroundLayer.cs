/*
 * Parallax background layer whose MoveLayer sets its x from the camera position, keeping y and z.
 * Start must run first because it caches the transform, the start position and the layer width.
 */
using UnityEngine;

public class BackgroundLayer : MonoBehaviour
{
    public CameraMovement main_camera;
    public bool dont_move;

    Vector3 start_pos;
    float layer_width;

    float map_width;
    float x_camera, layer_x;

    Transform this_transform;

    // Use this for initialization
    void Start()
    {
        this_transform = transform;
        start_pos = transform.position;

        //fixed
        map_width = 328;
        Transform tmp = transform.Find("layer_width_cont");
        // Without a "layer_width_cont" child, layer_width stays 0.
        if (tmp != null)
        {
            layer_width = tmp.gameObject.GetComponent<SpriteRenderer>().bounds.size.x;
        }
    }

    public float GetXPos()
    {
        return this_transform.position.x;
    }

    public float GetStartXPos()
    {
        return start_pos.x;
    }

    public float GetDeltaXPos()
    {
        return this_transform.position.x - start_pos.x;
    }

    public void MoveLayer()
    {
        if (dont_move)
        {
            return;
        }

        x_camera = main_camera.GetCameraXPos() - Config.BOUNDS_LEFT;
        // Example: layer_width 100, camera width 20, x_camera 164 gives 164 - 90*164/328 = 119, so
        // the layer moves 119 units while the camera moves 164.
        layer_x = Config.BOUNDS_LEFT + x_camera - (layer_width - main_camera.GetCameraWidth() / 2) * x_camera / map_width;
        this_transform.position = new Vector3(layer_x, this_transform.position.y, this_transform.position.z);
    }
}
