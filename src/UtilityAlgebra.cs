/*
 * Static helpers that move a float or vector toward a target at a capped speed per frame, and find
 * the offset from a point to a line segment.
 */
using UnityEngine;

public class UtilityAlgebra
{
    public UtilityAlgebra()
    {
    }

    public static float SmoothFloat(float pCurrent, float pNext, float pMaxV)
    {
        return SmoothFloat(pCurrent, pNext, pMaxV, Time.deltaTime);
    }

    public static float SmoothFloat(float pCurrent, float pNext, float pMaxV, float pTimeDelta)
    {
        float delta = pNext - pCurrent;
        float rate = pMaxV * pTimeDelta;

        // If the remaining gap is smaller than one step, the target is returned directly so the
        // value never overshoots.
        if (Mathf.Abs(delta) < rate)
        {
            return pNext;
        }

        // For example, current 0, next 1, maxV 10 and delta 0.05 give a rate of 0.5, so this
        // returns 0.5.
        return pCurrent + rate * Mathf.Sign(delta);
    }

    public static Vector3 SmoothVector(Vector3 pCurrent, Vector3 pNext, float pMaxV)
    {
        Vector3 delta = pNext - pCurrent;
        float rate = pMaxV * Time.deltaTime;

        if (delta.magnitude < rate)
        {
            return pNext;
        }

        return pCurrent + rate * delta.normalized;
    }

    public static Vector3 GetVectorToLine(Vector3 p_PointPos, Vector3 p_LinePos, Vector3 p_LineDirection)
    {
        float pointAlongDirection = (p_PointPos[0] * p_LineDirection[0] +
            p_PointPos[1] * p_LineDirection[1] +
            p_PointPos[2] * p_LineDirection[2] -
            p_LinePos[0] * p_LineDirection[0] -
            p_LinePos[1] * p_LineDirection[1] -
            p_LinePos[2] * p_LineDirection[2]);

        float directionSqrLength = (p_LineDirection[0] * p_LineDirection[0] +
            p_LineDirection[1] * p_LineDirection[1] +
            p_LineDirection[2] * p_LineDirection[2]);

        // Lambda locates the foot of the perpendicular along the segment from p_LinePos to
        // p_LinePos + p_LineDirection, in units of p_LineDirection.
        float lambda = pointAlongDirection / directionSqrLength;

        // A foot beyond either end returns zero, which looks the same as a point lying on the
        // segment.
        if ((lambda > 1) || (lambda < 0))
            return Vector3.zero;

        // The result points from the foot of the perpendicular to the point.
        return (p_PointPos - (p_LinePos + p_LineDirection * lambda));
    }
}
