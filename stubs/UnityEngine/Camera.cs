// A stand-in for the Unity engine's Camera: an orthographic view centred on the camera's position, mapping
// screen pixels to world units and back (rotation ignored). Camera.main is the first active MainCamera.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // World units per screen pixel: the view is 2 * orthographicSize high across Screen.height pixels.
        float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float k = UnitsPerPixel;
            return new Vector3(c.x + (position.x - Screen.width * 0.5f) * k, c.y + (position.y - Screen.height * 0.5f) * k, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float k = UnitsPerPixel;
            return new Vector3((position.x - c.x) / k + Screen.width * 0.5f, (position.y - c.y) / k + Screen.height * 0.5f, position.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
            return new Ray(p, Vector3.forward);
        }
    }
}
