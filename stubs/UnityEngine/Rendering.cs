// A stand-in for the Unity engine: an orthographic camera, renderers, colliders and the raycast. Nothing is drawn.
namespace UnityEngine
{
    public class Material : Object
    {
        public Material(string Name)
        {
            name = Name;
        }

        public void SetFloat(string Property, float Value)
        {
        }
    }

    public class Sprite : Object
    {
        public Sprite(string Name)
        {
            name = Name;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string Name, string Text)
        {
            name = Name;
            text = Text;
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// The box stands around the object's world position; rotation and scale do not change it.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);
    }

    // The camera looks along +z, so a ray needs only its origin.
    public struct Ray
    {
        public Vector3 origin;

        public Ray(Vector3 Origin)
        {
            origin = Origin;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// The ray hits the nearest live box in front of it that holds its x and y.
        /// </summary>
        public static bool Raycast(Ray CastRay, out RaycastHit Hit)
        {
            Hit = new RaycastHit();
            float Nearest = float.MaxValue;
            foreach (Component Part in Engine.Components)
            {
                BoxCollider Box = Part as BoxCollider;
                if (Box == null || !Box.enabled || !Box.gameObject.activeInHierarchy)
                    continue;

                Vector3 Center = Box.transform.position + Box.center;
                if (System.Math.Abs(CastRay.origin.x - Center.x) <= Box.size.x / 2f &&
                    System.Math.Abs(CastRay.origin.y - Center.y) <= Box.size.y / 2f &&
                    Center.z >= CastRay.origin.z && Center.z < Nearest)
                {
                    Nearest = Center.z;
                    Hit.collider = Box;
                }
            }
            return Hit.collider != null;
        }
    }

    /// <summary>
    /// An orthographic camera looking along +z.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Component Part in Engine.Components)
                {
                    Camera Found = Part as Camera;
                    if (Found != null && Engine.IsRunning(Found))
                        return Found;
                }
                return null;
            }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 Position)
        {
            Vector3 Eye = transform.position;
            float X = Eye.x + (Position.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect;
            float Y = Eye.y + (Position.y / Screen.height - 0.5f) * 2f * orthographicSize;
            return new Vector3(X, Y, Eye.z + Position.z);
        }

        public Ray ScreenPointToRay(Vector3 Position)
        {
            Vector3 Origin = ScreenToWorldPoint(new Vector3(Position.x, Position.y, 0f));
            return new Ray(Origin);
        }
    }
}
