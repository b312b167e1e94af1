// Stand-in for the Unity engine's Camera: an orthographic camera that maps screen pixels to the
// world and back; it draws nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled)
                        return c;
                }
                return null;
            }
        }

        /// <summary>
        /// This always maps as an orthographic camera facing along +z, ignoring both the
        /// orthographic flag and the camera's rotation, unlike Unity, which uses both.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                centre.y + (position.y - Screen.height / 2f) * unitsPerPixel, centre.z + position.z);
        }

        /// <summary>The ray from the camera through a screen point, straight into the scene.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(position);
            return new Ray(origin, transform.rotation * Vector3.forward);
        }

        /// <summary>
        /// This has the same orthographic, unrotated mapping as ScreenToWorldPoint, so it is only
        /// its inverse for a camera that is not rotated.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = Screen.height / (2f * orthographicSize);
            Vector3 centre = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - centre.x) * pixelsPerUnit,
                Screen.height / 2f + (position.y - centre.y) * pixelsPerUnit, position.z - centre.z);
        }
    }
}

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }
}
