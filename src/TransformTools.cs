/*
 * Static helpers that overwrite one component of a transform's local Euler angles, scale or
 * position while keeping the other two. Each reads the vector, changes one field and writes it
 * back, because Transform properties return struct copies whose fields cannot be assigned in
 * place.
 */
using UnityEngine;

public class TransformTools
{
    public static void LocalRotateZ(Transform trans, float angle)
    {
        // The untouched X and Y come back as Unity reports them from the stored rotation, which
        // may be an equivalent angle rather than the value that was last set.
        Vector3 vecTemp = trans.localEulerAngles;
        vecTemp.z = angle;
        trans.localEulerAngles = vecTemp;
    }

    public static void LocalRotateX(Transform trans, float angle)
    {
        Vector3 vecTemp = trans.localEulerAngles;
        vecTemp.x = angle;
        trans.localEulerAngles = vecTemp;
    }

    public static void LocalRotateY(Transform trans, float angle)
    {
        Vector3 vecTemp = trans.localEulerAngles;
        vecTemp.y = angle;
        trans.localEulerAngles = vecTemp;
    }

    public static void LocalScaleX(Transform trans, float scale)
    {
        Vector3 vecTemp = trans.localScale;
        vecTemp.x = scale;
        trans.localScale = vecTemp;
    }

    public static void LocalScaleY(Transform trans, float scale)
    {
        Vector3 vecTemp = trans.localScale;
        vecTemp.y = scale;
        trans.localScale = vecTemp;
    }

    public static void LocalPositionX(Transform trans, float posX)
    {
        Vector3 vecTemp = trans.localPosition;
        vecTemp.x = posX;
        trans.localPosition = vecTemp;
    }

    public static void LocalPositionY(Transform trans, float posY)
    {
        Vector3 vecTemp = trans.localPosition;
        vecTemp.y = posY;
        trans.localPosition = vecTemp;
    }

    public static void LocalPositionZ(Transform trans, float posZ)
    {
        Vector3 vecTemp = trans.localPosition;
        vecTemp.z = posZ;
        trans.localPosition = vecTemp;
    }
}
