/*
 * An axis-aligned 2D rectangle given by its bottom-left corner and size, with its two corners
 * cached for point tests.
 */
using UnityEngine;

public class LBRect
{
    public LBRect(float left, float bottom, float width, float height)
    {
        Left = left;
        Bottom = bottom;
        Width = width;
        Height = height;

        rectLB = new Vector3(left, bottom);
        rectRT = new Vector3(left + width, bottom + height);
    }

    public float Left { get; private set; }
    public float Bottom { get; private set; }
    public float Width { get; private set; }
    public float Height { get; private set; }

    private Vector3 rectLB = Vector3.zero;
    private Vector3 rectRT = Vector3.zero;

    public bool Contains(Vector3 point)
    {
        // Half-open test: the left and bottom edges are inside, the right and top edges are not,
        // and z is ignored.
        return point.x >= rectLB.x && point.x < rectRT.x && point.y >= rectLB.y && point.y < rectRT.y;
    }
}
