/*
 * Stores a camera's position, Euler rotation and field of view, and converts them to and from a
 * string-keyed dictionary. Vectors are stored as three-float arrays. Deserialise updates only this
 * object and never writes back to a camera.
 */
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class SerialisedOrbitCameraData
{
    private const string CameraPosKey = "CameraPos";
    private const string CameraRotKey = "CameraRot";
    private const string FovKey = "Fov";

    public Vector3 CameraPos { get; private set; }
    public Vector3 CameraRot { get; private set; }
    public float Fov { get; private set; }

    public SerialisedOrbitCameraData(Camera camera)
    {
        CameraPos = camera.transform.position;
        CameraRot = camera.transform.rotation.eulerAngles;
        Fov = camera.fieldOfView;
    }

    public Dictionary<string, object> Serialise()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // Stored as a plain float array [x, y, z] rather than a Vector3.
        data.Add(CameraPosKey, new[] { CameraPos.x, CameraPos.y, CameraPos.z });
        data.Add(CameraRotKey, new[] { CameraRot.x, CameraRot.y, CameraRot.z });
        data.Add(FovKey, Fov);

        return data;
    }

    /// <summary>
    /// Each value is replaced only when its entry is valid, and vectors also need exactly three
    /// floats. For example, input of just {"Fov": 45} changes Fov and keeps the existing position
    /// and rotation.
    /// </summary>
    public void Deserialise(Dictionary<string, object> data)
    {
        if(data.GetValidFloatArray(CameraPosKey, out float[] floatsPos) && floatsPos.Length == 3)
        {
            CameraPos = new Vector3(floatsPos[0], floatsPos[1], floatsPos[2]);
        }

        if (data.GetValidFloatArray(CameraRotKey, out float[] floatsRot) && floatsRot.Length == 3)
        {
            CameraRot = new Vector3(floatsRot[0], floatsRot[1], floatsRot[2]);
        }

        if (data.GetValidEntry<float>(FovKey, out float floatFov))
        {
            Fov = floatFov;
        }
    }
}
