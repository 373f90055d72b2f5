/*
 * Draws a hose as a cubic Bézier curve in a LineRenderer, running from this object to end_object.
 * DrawCurve samples 100 points and has to be called each time an end moves. The first control
 * point sinks toward a ground height that Start reads from end_object's CharacterControl, and
 * sinks less as the ends move apart. The second control point sits at that height below the end.
 * Update keeps the line one sorting order behind end_object's sprite.
 */
using UnityEngine;

public class WaterHose : MonoBehaviour
{
    public LineRenderer lineRenderer;
    public GameObject end_object;
    private SpriteRenderer end_object_rend;
    private Vector3 start_point;
    private Vector3 end_point;
    private Vector3 curve_point1;
    private Vector3 curve_point2;
    private float curve_point_y;
    private float scale_x;

    /// <summary>
    /// numPoints must be at least 2, because DrawCurve divides by numPoints - 1, and it must not
    /// exceed the 100 slots in positions.
    /// </summary>
    private int numPoints = 100;
    private Vector3[] positions = new Vector3[100];

    void Start()
    {
        end_object_rend = end_object.GetComponent<SpriteRenderer>();
        start_point = transform.position;
        end_point = end_object.transform.position;
        scale_x = end_object.transform.localScale.x;
        // The ground level is read once, at Start, and set 1 unit lower.
        curve_point_y = end_object.GetComponent<CharacterControl>().GetGroundLevel() - 1f;
        lineRenderer.positionCount = numPoints;
    }

    void Update()
    {
        // Order and layer are copied only when the layer changes; a change of order alone is not
        // followed.
        if (lineRenderer.sortingLayerName != end_object_rend.sortingLayerName)
        {
            lineRenderer.sortingLayerName = end_object_rend.sortingLayerName;
            lineRenderer.sortingOrder = end_object_rend.sortingOrder - 1;
        }
    }

    public void DrawCurve()
    {
        start_point = transform.position;
        end_point = end_object.transform.position;
        // With MAX_HOSE_DISTANCE 10 and the ends 4 apart, k = 0.6, so the first control point
        // drops 60% of the way from the start height to curve_point_y.
        var water_ground_k = 1f - Vector3.Distance(start_point, end_point) / Config.MAX_HOSE_DISTANCE;
        // Beyond the maximum distance, k stays 0 and the first control point remains at the start
        // height.
        if (water_ground_k < 0f) { water_ground_k = 0f; }
        curve_point1 = new Vector3(start_point.x,
                                    start_point.y - (start_point.y - curve_point_y) * water_ground_k,
                                    start_point.z);
        curve_point2 = new Vector3(end_point.x, curve_point_y, end_point.z);

        // Objects with these names place the second control point relative to the end instead of
        // at ground level.
        if (gameObject.name == "Cut_Mashine_Wire")
        {
            curve_point2 = new Vector3(end_point.x, end_point.y + 2f, end_point.z);
        }
        else if (gameObject.name == "Fuel_Pipe_Start")
        {
            curve_point2 = new Vector3(end_point.x, end_point.y - 1.5f, end_point.z);
        }

        for (int i = 0; i < numPoints; i++)
        {
            // t runs from 0 to 1, so the last point is end_point.
            float t = (float)i / (numPoints - 1);
            positions[i] = CalculatePoint(t, start_point, curve_point1, curve_point2, end_point);
        }
        lineRenderer.SetPositions(positions);
    }

    /*
        Calculates a point on the cubic Bézier curve
        defined by four control points.
    */
    Vector3 CalculatePoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        float tInv = 1f - t;
        float tPow2 = t * t;
        float tPow3 = t * t * t;
        float tInvPow2 = tInv * tInv;
        float tInvPow3 = tInv * tInv * tInv;
        Vector3 p = tInvPow3 * p0;
        p += 3 * tInvPow2 * t * p1;
        p += 3 * tInv * tPow2 * p2;
        p += tPow3 * p3;
        return p;
    }
}
