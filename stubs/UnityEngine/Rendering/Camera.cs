// Stand-in for the Unity engine (not Unity's code): Camera, with its settings kept and the real perspective projection between the world and the screen (Screen.width/height). Nothing is drawn.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    [Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public class Camera : Behaviour
    {
        float _fieldOfView = 60f, _near = 0.3f, _far = 1000f;
        bool _useOcclusionCulling = true;
        int _cullingMask = -1;
        CameraClearFlags _clearFlags = CameraClearFlags.Skybox;
        Color _backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        DepthTextureMode _depthTextureMode = DepthTextureMode.None;

        public float fieldOfView { get { return _fieldOfView; } set { _fieldOfView = value; } }
        public float nearClipPlane { get { return _near; } set { _near = value; } }
        public float farClipPlane { get { return _far; } set { _far = value; } }
        public int cullingMask { get { return _cullingMask; } set { _cullingMask = value; } }
        public CameraClearFlags clearFlags { get { return _clearFlags; } set { _clearFlags = value; } }
        public Color backgroundColor { get { return _backgroundColor; } set { _backgroundColor = value; } }
        public DepthTextureMode depthTextureMode { get { return _depthTextureMode; } set { _depthTextureMode = value; } }
        public bool useOcclusionCulling { get { return _useOcclusionCulling; } set { _useOcclusionCulling = value; } }

        static float Aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Runtime.SceneObjects())
                    if (go.activeInHierarchy && go.CompareTag("MainCamera"))
                        foreach (Camera cam in go.GetComponents<Camera>())
                            if (cam.enabled) return cam;
                return null;
            }
        }

        float TanHalfFov { get { return MathF.Tan(_fieldOfView * 0.5f * MathF.PI / 180f); } }

        /// <summary>The point in camera space (x right, y up, z forward; the camera's scale plays no part).</summary>
        Vector3 ToCamera(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }

        Vector3 FromCamera(Vector3 local) { return transform.position + transform.rotation * local; }

        /// <summary>Viewport x, y (0..1 across the view) and the depth in world units in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = ToCamera(position);
            float h = p.z * TanHalfFov, w = h * Aspect;
            return new Vector3(0.5f + 0.5f * p.x / w, 0.5f + 0.5f * p.y / h, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        /// <summary>The world point at the screen pixel (x, y) and the depth z in front of the camera.</summary>
        Vector3 ScreenToWorld(Vector3 position)
        {
            float h = TanHalfFov * position.z, w = h * Aspect;
            position = new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
            return FromCamera(new Vector3((position.x * 2f - 1f) * w, (position.y * 2f - 1f) * h, position.z));
        }

        /// <summary>The ray from the near plane through the pixel.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorld(new Vector3(position.x, position.y, _near));
            Vector3 far = ScreenToWorld(new Vector3(position.x, position.y, _near + 1f));
            return new Ray(near, far - near);
        }
    }
}
