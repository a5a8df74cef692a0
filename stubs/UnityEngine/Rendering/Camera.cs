// Stand-in for UnityEngine.Camera (Unity engine): a pinhole camera over the whole screen; nothing is rendered.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private int m_CullingMask = -1;
        [SerializeField] private bool m_Orthographic;
        private const float OrthographicSize = 5f;

        // The first enabled camera tagged "MainCamera", else any enabled camera.
        public static Camera main
        {
            get
            {
                var all = FindObjectsOfType<Camera>().Where(c => c.enabled).ToList();
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }

        // The camera now rendering: none, since nothing renders.
        public static Camera current { get { return null; } }

        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }

        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }

        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }

        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }

        // Half the view's height at distance z in front of the camera.
        private float HalfHeight(float z) { return m_Orthographic ? OrthographicSize : Mathf.Tan(m_FieldOfView * Mathf.Deg2Rad / 2) * z; }

        // z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var v = ScreenToViewportPoint(p);
            var h = HalfHeight(p.z);
            var local = new Vector3((v.x * 2 - 1) * h * aspect, (v.y * 2 - 1) * h, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var h = HalfHeight(local.z);
            return ViewportToScreenPoint(new Vector3((local.x / (h * aspect) + 1) / 2, (local.y / h + 1) / 2, local.z));
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            var origin = ScreenToWorldPoint(new Vector3(p.x, p.y, m_NearClipPlane));
            return new Ray(origin, m_Orthographic ? transform.forward : origin - transform.position);
        }
    }
}
