/*
 * Computes area, centroid, rotation, scaling, a minimum-area bounding rectangle, point containment
 * and even dot grids for polygons whose points use x and y, and the rotate and scale transforms
 * carry z along unchanged. MinimumAreaBoundingBox builds on the private ConvexHull and Cross, and
 * returns its corners in the order RectanglePointDistribution reads them: corner 0 as the grid
 * origin, with corners 1 and 3 as its neighbours. RectanglePointDistribution uses AreaOfPolygon to
 * size its grid and IsPointInPolygon to keep grid points. LineFillPolygon turns a line into a band
 * outline, and LineFillFinalLine closes an outline for drawing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Geometry on polygons given as open lists of points in the x-y plane (a closing point that
/// repeats the first is not needed). Angles are in radians.
/// </summary>
public static class Polygon
{
    /// <summary>
    /// How many times the grid is refined before a shape that cannot hold the dots is rejected.
    /// </summary>
    private const int MaxDistributionPasses = 40;

    public static float AreaOfPolygon(List<Vector3> points)
    {
        return Mathf.Abs(SignedArea(points));
    }

    /// <summary>
    /// Shoelace sum of edge cross products, halved; it is positive when the points run
    /// counterclockwise. The unit square (0,0),(1,0),(1,1),(0,1) gives terms 0, 1, 1, 0, so the
    /// area is 1.
    /// </summary>
    private static float SignedArea(List<Vector3> points)
    {
        float area = 0f;
        for (int i = 0; i < points.Count; i++)
        {
            Vector3 a = points[i];
            Vector3 b = points[(i + 1) % points.Count];
            area += a.x * b.y - b.x * a.y;
        }
        return area * 0.5f;
    }

    /// <summary>
    /// The centroid of the enclosed area; the mean of the points when they enclose none.
    /// </summary>
    public static Vector3 CentreOfPolygon(List<Vector3> points)
    {
        if (points.Count == 0)
            return Vector3.zero;
        float area = SignedArea(points);
        Vector3 mean = Vector3.zero;
        foreach (Vector3 p in points)
            mean += p;
        mean /= points.Count;
        // The division below would be by almost zero, so collinear points or too few points fall
        // back to the mean.
        if (Mathf.Abs(area) < 1e-4f)
            return mean;
        float cx = 0f, cy = 0f;
        for (int i = 0; i < points.Count; i++)
        {
            Vector3 a = points[i];
            Vector3 b = points[(i + 1) % points.Count];
            float cross = a.x * b.y - b.x * a.y;
            cx += (a.x + b.x) * cross;
            cy += (a.y + b.y) * cross;
        }
        // Dividing by the signed area cancels the sign of the sums, so winding direction does not
        // matter; for the unit square cx sums to 3, and 3 / 6 gives 0.5.
        return new Vector3(cx / (6f * area), cy / (6f * area), mean.z);
    }

    /// <summary>
    /// Positive angles turn counterclockwise about origin: (1,0) about (0,0) by pi/2 gives (0,1).
    /// </summary>
    public static Vector2 RotatePoint(Vector2 point, Vector2 origin, float angle)
    {
        float cos = Mathf.Cos(angle);
        float sin = Mathf.Sin(angle);
        Vector2 d = point - origin;
        return new Vector2(origin.x + d.x * cos - d.y * sin, origin.y + d.x * sin + d.y * cos);
    }

    public static List<Vector3> RotatePolygon(List<Vector3> points, float angle, Vector3 origin)
    {
        List<Vector3> result = new List<Vector3>(points.Count);
        foreach (Vector3 p in points)
        {
            // The implicit conversion to Vector2 drops z from both p and origin, so z is restored
            // from p.
            Vector2 r = RotatePoint(p, origin, angle);
            result.Add(new Vector3(r.x, r.y, p.z));
        }
        return result;
    }

    public static List<Vector3> ScalePolygon(List<Vector3> points, float scaleFactor, Vector3 origin)
    {
        List<Vector3> result = new List<Vector3>(points.Count);
        foreach (Vector3 p in points)
            result.Add(new Vector3(origin.x + (p.x - origin.x) * scaleFactor, origin.y + (p.y - origin.y) * scaleFactor, p.z));
        return result;
    }

    /// <summary>
    /// The smallest-area rectangle around the points, as its four corners in order. One side of
    /// it lies along an edge of the points' convex hull.
    /// </summary>
    public static List<Vector3> MinimumAreaBoundingBox(List<Vector3> points)
    {
        List<Vector3> hull = ConvexHull(points);
        float bestArea = float.MaxValue;
        List<Vector3> best = null;
        for (int i = 0; i < hull.Count; i++)
        {
            Vector3 edge = hull[(i + 1) % hull.Count] - hull[i];
            // Zero-length edges give no direction. Only a single-point hull, whose only edge is
            // zero, goes on and uses the x axis.
            if (edge.sqrMagnitude < 1e-8f && hull.Count > 1)
                continue;
            Vector2 u = hull.Count > 1 ? ((Vector2)edge).normalized : new Vector2(1f, 0f);
            // v is u turned a quarter left, so projections onto u and v are coordinates in the
            // rotated frame, and the corners below run counterclockwise.
            Vector2 v = new Vector2(-u.y, u.x);
            float minU = float.MaxValue, maxU = float.MinValue, minV = float.MaxValue, maxV = float.MinValue;
            foreach (Vector3 p in hull)
            {
                float pu = p.x * u.x + p.y * u.y;
                float pv = p.x * v.x + p.y * v.y;
                minU = Mathf.Min(minU, pu);
                maxU = Mathf.Max(maxU, pu);
                minV = Mathf.Min(minV, pv);
                maxV = Mathf.Max(maxV, pv);
            }
            float area = (maxU - minU) * (maxV - minV);
            if (area < bestArea)
            {
                bestArea = area;
                float z = hull[0].z;
                best = new List<Vector3>
                {
                    Corner(u, v, minU, minV, z),
                    Corner(u, v, maxU, minV, z),
                    Corner(u, v, maxU, maxV, z),
                    Corner(u, v, minU, maxV, z),
                };
            }
        }
        // An empty input, or one whose hull has only zero-length edges, leaves best null, so a
        // copy of the points comes back.
        return best ?? new List<Vector3>(points);
    }

    private static Vector3 Corner(Vector2 u, Vector2 v, float a, float b, float z)
    {
        // Maps frame coordinates back to x and y. This inverts the projection because u and v are
        // unit length and perpendicular.
        return new Vector3(u.x * a + v.x * b, u.y * a + v.y * b, z);
    }

    /// <summary>
    /// Monotone chain: it sorts by x then y, builds the lower chain left to right, then the upper
    /// chain right to left. Fewer than three points come back sorted as they are.
    /// </summary>
    private static List<Vector3> ConvexHull(List<Vector3> points)
    {
        List<Vector3> sorted = new List<Vector3>(points);
        sorted.Sort((a, b) => a.x != b.x ? a.x.CompareTo(b.x) : a.y.CompareTo(b.y));
        if (sorted.Count < 3)
            return sorted;
        Vector3[] hull = new Vector3[sorted.Count * 2];
        int k = 0;
        for (int i = 0; i < sorted.Count; i++)
        {
            // A non-left turn (cross <= 0) pops the middle point, so collinear points are dropped
            // and the hull runs counterclockwise.
            while (k >= 2 && Cross(hull[k - 2], hull[k - 1], sorted[i]) <= 0f)
                k--;
            hull[k++] = sorted[i];
        }
        // lower keeps the upper pass from popping points of the finished lower chain.
        for (int i = sorted.Count - 2, lower = k + 1; i >= 0; i--)
        {
            while (k >= lower && Cross(hull[k - 2], hull[k - 1], sorted[i]) <= 0f)
                k--;
            hull[k++] = sorted[i];
        }
        // The last point added is the first point again, so only k - 1 points are kept.
        return new List<Vector3>(hull).GetRange(0, k - 1);
    }

    /// <summary>
    /// The z component of (a - o) x (b - o), positive when o, a, b turn left.
    /// </summary>
    private static float Cross(Vector3 o, Vector3 a, Vector3 b)
    {
        return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
    }

    /// <summary>
    /// Even-odd test with a ray toward +x; z is ignored.
    /// </summary>
    public static bool IsPointInPolygon(Vector3 point, List<Vector3> polygon)
    {
        bool inside = false;
        for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
        {
            Vector3 a = polygon[i];
            Vector3 b = polygon[j];
            // The straddle test also means a.y differs from b.y, so the division is never by zero.
            // The right side is the x where the edge crosses the point's height.
            if ((a.y > point.y) != (b.y > point.y) && point.x < (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x)
                inside = !inside;
        }
        return inside;
    }

    /// <summary>
    /// Spreads count dots evenly over the polygon on a grid aligned with its bounding rectangle.
    /// Null when the polygon encloses no area or count dots cannot be fitted in it.
    /// </summary>
    public static List<Vector3> RectanglePointDistribution(List<Vector3> rectangle, List<Vector3> polygon, int count)
    {
        float area = AreaOfPolygon(polygon);
        if (count <= 0 || polygon.Count < 3 || area < 1e-3f || rectangle.Count < 4)
            return null;
        Vector3 origin = rectangle[0];
        Vector3 side1 = rectangle[1] - rectangle[0];
        Vector3 side2 = rectangle[3] - rectangle[0];
        float length1 = side1.magnitude, length2 = side2.magnitude;
        if (length1 < 1e-4f || length2 < 1e-4f)
            return null;
        Vector3 u = side1 / length1, v = side2 / length2;
        // The first guess gives one cell per dot: area 100 and count 25 give spacing 2. Each
        // failing pass shrinks it by 10%, so the spacing in the last of the 40 passes is about
        // 1.6% of the first.
        float spacing = Mathf.Sqrt(area / count);
        for (int pass = 0; pass < MaxDistributionPasses; pass++, spacing *= 0.9f)
        {
            List<Vector3> inside = new List<Vector3>();
            int columns = Mathf.Max(1, Mathf.FloorToInt(length1 / spacing));
            int rows = Mathf.Max(1, Mathf.FloorToInt(length2 / spacing));
            // Steps are recomputed so whole cells fill each side exactly: side 10 at spacing 3
            // gives 3 columns with a step of 10/3. Dots sit at cell centres.
            float stepU = length1 / columns, stepV = length2 / rows;
            for (int row = 0; row < rows; row++)
                for (int column = 0; column < columns; column++)
                {
                    Vector3 p = origin + u * ((column + 0.5f) * stepU) + v * ((row + 0.5f) * stepV);
                    if (IsPointInPolygon(p, polygon))
                        inside.Add(p);
                }
            if (inside.Count < count)
                continue;
            List<Vector3> chosen = new List<Vector3>(count);
            for (int i = 0; i < count; i++)
                chosen.Add(inside[(int)((long)i * inside.Count / count)]);
            return chosen;
        }
        return null;
    }

    /// <summary>
    /// Gives an open line a width: with lineFill above 0 the points become the outline of a band
    /// lineFill wide around them; otherwise they are returned as they are.
    /// </summary>
    public static List<Vector3> LineFillPolygon(List<Vector3> points, int lineFill)
    {
        if (lineFill <= 0 || points.Count < 2)
            return new List<Vector3>(points);
        float half = lineFill * 0.5f;
        List<Vector3> left = new List<Vector3>();
        List<Vector3> right = new List<Vector3>();
        for (int i = 0; i < points.Count; i++)
        {
            // The difference of the neighbours gives the tangent at each point; at the two ends it
            // is taken one-sided.
            Vector3 direction = points[Mathf.Min(i + 1, points.Count - 1)] - points[Mathf.Max(i - 1, 0)];
            // The tangent turned a quarter left and scaled to half the width. Its z is 0, so point
            // heights are kept.
            Vector3 normal = new Vector3(-direction.y, direction.x, 0f).normalized * half;
            left.Add(points[i] + normal);
            right.Add(points[i] - normal);
        }
        // The right side is walked backwards so that left then right forms one loop. For example,
        // points (0,0),(10,0) with lineFill 2 give (0,1),(10,1),(10,-1),(0,-1).
        right.Reverse();
        left.AddRange(right);
        return left;
    }

    /// <summary>The outline to draw: the points closed back onto the first one.</summary>
    public static List<Vector3> LineFillFinalLine(List<Vector3> points)
    {
        List<Vector3> line = new List<Vector3>(points);
        // An empty list, or one already ending on its first point, comes back unchanged.
        if (line.Count > 0 && line[0] != line[line.Count - 1])
            line.Add(line[0]);
        return line;
    }
}
