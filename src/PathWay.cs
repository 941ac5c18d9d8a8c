/*
 * Provides 2D path geometry: an angle type in radians, segment intersection, integer grid points,
 * and PathWay, a polyline that is walked by distance. PathWay's constructor flattens the given
 * points to 2D and precomputes each segment's length, the cumulative distance to its end, and its
 * unit direction. GetPosFromWeight, GetVelFromWeight and GetPosFromWeightNotHidden scan the
 * cumulative list to find the segment that holds a distance from the start. GetWeight maps a
 * position back to such a distance, while PredictWeight advances a different measure: a segment
 * index plus a fraction. Angle converts implicitly to and from float radians, and its comparisons
 * and arithmetic rely on that.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Holds an angle in radians. Both constructors are private, so values come only from the implicit
/// float conversion, FromDeg, or the operators.
/// </summary>
public class Angle
{

    private float m_value_rad;

    Angle()
    {
        m_value_rad = 0;
    }

    Angle(float radAngle)
    {
        m_value_rad = radAngle;
    }

    public static Angle operator+(Angle left,Angle right)
    {
        return new Angle(left.m_value_rad + right.m_value_rad);
    }
    public static Angle operator -(Angle left, Angle right)
    {
        return new Angle(left.m_value_rad - right.m_value_rad);
    }
    public static Angle operator *(Angle left, float val)
    {
        return new Angle(left.m_value_rad* val);
    }
    public static Angle operator /(Angle left, float val)
    {
        return new Angle(left.m_value_rad / val);
    }

    /// <summary>
    /// Brings the value into [0, 2π). Negative values first get enough whole turns added: -π/2 gets
    /// ceil(0.25)=1 turn and becomes 3π/2. The remainder by 2π then folds large values, so 5π
    /// becomes π.
    /// </summary>
    public void Normalize()
    {
        if (m_value_rad < 0)
        {
            m_value_rad += (float)(2 * Math.PI) * (float)Math.Ceiling((-m_value_rad) / (2 * Math.PI));
        }

        m_value_rad = m_value_rad % ((float)(2 * Math.PI));

    }

    /// <summary>
    /// Returns the signed turn from this angle to other, in (-π, π]. For example, from 0.1 to 6.2
    /// the normalized difference 6.1 exceeds π, so one full turn is subtracted, giving about -0.18.
    /// </summary>
    Angle ShortestAngleTo(Angle other)
    {
        var turn = other - this;
        turn.Normalize();
        if (turn > Math.PI)
        {
            turn -= (Angle)(2 * Math.PI);
        }
        return turn;
       
    }

    public float GetRadValue()
    {
        return m_value_rad;
    }

    public float GetDegValue()
    {
        return m_value_rad * (180f / (float)Math.PI);
    }

    public static implicit operator float(Angle fp)
    {
        return fp.m_value_rad;
    }
    public static implicit operator Angle(float fp)
    {
        return new Angle(fp);
    }

    public static Angle FromDeg(float deg)
    {
        return new Angle(deg * (float)Math.PI / 180f);
    }

    /// <summary>
    /// Moves a1 toward a2 the shorter way by |step| and returns a2 once the remaining turn is
    /// smaller than the step. With a1=0 and a2=1.5, a step of 0.1 gives 0.1 and a step of 2 gives
    /// 1.5. The result is not normalized.
    /// </summary>
    public static Angle Attract(Angle a1,Angle a2,Angle step)
    {
        if(a1 == a2)
        {
            return a1;
        }
        var turn = a1.ShortestAngleTo(a2);

        Angle stepSize = Math.Abs(step);

        if(stepSize - Math.Abs(turn) >0)
        {
            return a2;
        }

        if (turn <= 0) return a1 - stepSize;
        return a1 + stepSize;
    }
}

public class Line2
{
    public Vector2 start;
    public Vector2 end;

    public Line2() {

    }

    public Line2(Vector2 _s, Vector2 _e)
    {
        this.start = _s;
        this.end = _e;
    }

    /// <summary>
    /// Solves the intersection of the infinite lines with the determinant form, writes it to
    /// cutpoint, and returns true only if it lies within both segments' x and y ranges. For
    /// example, (0,0)-(2,2) with (0,2)-(2,0) gives d=-8 and cutpoint (1,1). When the determinant is
    /// zero, cutpoint is left unchanged.
    /// </summary>
    public bool IntersectWith(Line2 other, ref Vector2 cutpoint)
    {
        Vector2 e = this.start;
        Vector2 f = this.end;
        Vector2 g = other.start;
        Vector2 h = other.end;

        float x1 = e.x;
        float x2 = f.x;
        float x3 = g.x;
        float x4 = h.x;
        float y1 = e.y;
        float y2 = f.y;
        float y3 = g.y;
        float y4 = h.y;
        float d = (x1 - x2) * (y3 - y4) - (y1 - y2) * (x3 - x4);
        if (d == 0) //Parallel lines -> no  cutpoint
        {
            Debug.LogError("Line Intersect failed");
            return false;
        }

        float pre = (x1 * y2 - y1 * x2);
        float post = (x3 * y4 - y3 * x4);
        float x = (pre * (x3 - x4) - (x1 - x2) * post) / d;
        float y = (pre * (y3 - y4) - (y1 - y2) * post) / d;

        cutpoint.x = x;
        cutpoint.y = y;

        // cutpoint has already been written at this point, so callers receive the line
        // intersection even when the result is false.
        if(x < Mathf.Min(x1, x2) || x > Mathf.Max(x1, x2) ||
          x < Mathf.Min(x3, x4) || x > Mathf.Max(x3, x4)
            )
        {
            return false;
        }
        if (y < Mathf.Min(y1, y2) || y > Mathf.Max(y1, y2) ||
          y < Mathf.Min(y3, y4) || y > Mathf.Max(y3, y4)
            )
        {
            return false;
        }

        return true;
    }
}

/// <summary>
/// Only the three-argument constructor fills the fields; the parameterless one leaves the lists
/// empty, the point count 0 and the balance speed 0.
/// </summary>
public class PathWay {
    private float m_balanceSpeed;

    private int m_pointCount;

    private List<float> m_lengths = new List<float>();
    private List<float> m_endLengths = new List<float>();

    public List<Vector2> m_points = new List<Vector2>();
    private List<Vector2> m_directions = new List<Vector2>();

    public bool m_bSmooth;
    public float m_totalLength;
    public PathWay() {
    }

    /// <summary>
    /// Segment i runs from point i to i+1. m_lengths holds its length and m_endLengths the distance
    /// to its end. Points (0,0),(3,4),(3,10) give 5,6 and 5,11, with a total of 11.
    /// </summary>
    public PathWay(int _pointCount, Vector3[] _points,bool bSmooth) {
        m_balanceSpeed = 1f;
        m_bSmooth = bSmooth;
        m_pointCount = _pointCount;
        m_totalLength = 0;
        for (int i = 0; i < m_pointCount; i++) {
            // Only the first _pointCount entries of _points are read. The Vector3 to Vector2
            // conversion drops z, so points and segment lengths are measured in the x-y plane.
            m_points.Add(_points[i]);
            if (i > 0) {
                Vector2 segment = _points[i] - _points [i - 1];
                float length = segment.magnitude;
                m_lengths.Add(length);
                m_totalLength += length;
                m_endLengths.Add(m_totalLength);
                this.m_directions.Add(segment / length);
            }
        }
    }

    /// <summary>
    /// Finds the segment whose helper-returned point lies nearest pos, keeping the first segment on
    /// ties. It returns the path distance to that point: the previous segment's end distance plus
    /// the distance from the segment's start. On (0,0),(3,4),(3,10), if that point on segment 1 is
    /// (3,7), the result is 5+3=8. The distance parameter receives the squared distance to that
    /// point.
    /// </summary>
    public float GetWeight(Vector2 pos,ref float distance)
    {
        float d = -1.0f;
        int index = -1;
        Vector2 closestPos = Vector2.zero;

        for(int i=0;i<m_pointCount-1;i++)
        {
            var tmpPos = ZombieTsunami.Utils.GetClosestPoint(m_points[i], m_points[i + 1], pos);
            float tmpD = Vector2.SqrMagnitude(pos - tmpPos);

            if(index == -1 || tmpD < d)
            {
                index = i;
                d = tmpD;
                closestPos = tmpPos;
            }
        }

        distance = d;
        if (index == 0)
            return Vector2.Distance(m_points[0], closestPos);


        // With fewer than two points the loop never runs, index stays -1, and this lookup throws.
        return (m_endLengths[index-1] + Vector2.Distance(m_points[index],closestPos));
    }

    /// <summary>
    /// Here the weight is a segment index plus a fraction, not a length. With segment lengths 5 and
    /// 6, curWeight 0.4, speed 2 and time 1, the remaining 3 units take 1.5 s, so the result is
    /// 0.4+2/5=0.8. With time 2, it moves on to segment 1 with 0.5 s left and returns 1+1/6≈1.17.
    /// </summary>
    public float PredictWeight(float curWeight,float time,float speed)
    {
        if (curWeight >= m_pointCount - 1)
            return curWeight;

        int index = (int)curWeight;
        var ratio = curWeight - index;
        var len = m_lengths[index] * (1-ratio);
        var tLen = len / speed;
        if(tLen > time)
        {
            return curWeight + time * speed / m_lengths[index];
        }

        // Reaching the end of the last segment clamps to the final index instead of reading past
        // m_lengths.
        if (index == m_pointCount - 2)
            return m_pointCount-1;

        time -= tLen;
        index++;

        // Leftover time is not carried into a further segment, so the fraction here can exceed 1.
        return index + time * speed / m_lengths[index];

    }

    /// <summary>
    /// The weight here is a distance along the path. The scan stops at the first segment whose end
    /// distance reaches it, and it cannot run off the list because weights at or beyond
    /// m_totalLength return early. On (0,0),(3,4),(3,10), weight 8 skips segment 0 (which ends at
    /// 5), leaves 3 into segment 1, and gives (3,7).
    /// </summary>
    public Vector2 GetPosFromWeight(float weight)
    {
        if (weight <= 0)
            return m_points[0];
        if (weight >= m_totalLength)
        {
            return m_points[m_pointCount - 1];
        }

        int index = 0;
        while (m_endLengths[index] < weight)
            index++;


        var w2 = weight;
        if (index > 0)
            w2 = weight - m_endLengths[index - 1];

        return m_points[index] + w2 * m_directions[index];

    }

    /// <summary>
    /// Snaps forward to the end of the segment containing weight, then moves pad further along the
    /// path. With the same points, weight 3 and pad 1 give end distance 5, then weight 6 and
    /// position (3,5). A negative pad lands before that corner.
    /// </summary>
    public Vector2 GetPosFromWeightNotHidden(float weight,float pad)
    {

        if (weight <= 0)
            return m_points[0];
        if (weight >= m_totalLength)
        {
            return m_points[m_pointCount - 1];
        }

    

            int index = -1;

    
        while(true)
        {
        
            index++;
            // Falls back to the last point if no segment end reaches weight.
            if(index >= m_endLengths.Count)
            {
                return m_points[m_points.Count - 1];
            }
            if(m_endLengths[index] >= weight)
            {
                weight = m_endLengths[index] + pad;            
                return GetPosFromWeight(weight);
            }
        }
    }

    /// <summary>
    /// Returns the unit direction of the segment containing the distance, found by the same scan as
    /// GetPosFromWeight. Before the start it returns the first direction, and at or past the end it
    /// returns zero. A weight exactly on a corner, such as 5, still reports the earlier segment's
    /// direction.
    /// </summary>
    public Vector2 GetVelFromWeight(float weight)
    {
       

        if (weight <= 0)
            return m_directions[0];
        if (weight >= m_totalLength)
        {
            return (Vector2.zero);
        }

        int index = 0;
        while (m_endLengths[index] < weight)
            index++;

        return m_directions[index];

    }

    public float GetBalanceSpeed() {
        return this.m_balanceSpeed;
    }

    public void SetBalanceSpeed(float balanceSpeed) {
        this.m_balanceSpeed = balanceSpeed;
    }

}

/// <summary>
/// Integer grid point with value equality through Equals, == and !=.
/// </summary>
public struct Point2D
{
    public int x;
    public int y;

    public Point2D(int _x,int _y)
    {
        x = _x;
        y = _y;
    }

    public void Set(Point2D p)
    {
        x = p.x;
        y = p.y;
    }

    public override bool Equals(object obj)
    {
        Point2D p = (Point2D)obj;
        return x == p.x && y == p.y;
    }

    public static bool operator ==(Point2D c1, Point2D c2) 
    {
        return 
            (c1.x == c2.x && c1.y == c2.y);
    }

    public static bool operator !=(Point2D c1, Point2D c2) 
    {
        return !(c1.x == c2.x && c1.y == c2.y);
    }

    public int GetLengthSqr()
    {
        return x * x + y * y;
    }

    public int GetLengthSqr(Point2D other)
    {
        return (other.x - x) * (other.x - x) + (other.y - y) * (other.y - y);
    }

    /// <summary>
    /// Rounds the length to the nearest integer, divides each component by it in place using
    /// integer division, and returns a copy. (2,0) has length 2 and becomes (1,0); (1,1) has length
    /// 1 and stays (1,1); (0,0) stays (0,0).
    /// </summary>
    public Point2D Normalize()
    {
        int len = (int)(Mathf.Sqrt(x * x + y * y) + 0.5f);
        if(len == 0)
        {
            x = y = 0;
        }
        else
        {
            x /= len;
            y /= len;
        }
        return this;
    }

    /// <summary>
    /// Manhattan distance to other; for example, (0,0) to (2,-3) gives 5.
    /// </summary>
    int GetHeuristic(Point2D other)
    {
        return Mathf.Abs((x - other.x)) + Mathf.Abs(y - other.y);
    }
}
