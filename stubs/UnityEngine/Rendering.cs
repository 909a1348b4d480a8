// Stand-in for the engine's rendering types (Renderer, Material, Texture, Texture2D, Font, GUIText, Camera): no drawing, only what a frame shows.
namespace UnityEngine
{
    /// <summary>
    /// Only Clamp is defined here; Unity's TextureWrapMode also has Repeat and other modes.
    /// </summary>
    public enum TextureWrapMode { Clamp }

    public class Texture : Object
    {
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
    }

    public class Font : Object
    {
    }

    public class Material
    {
        public Texture mainTexture;
        public Vector2 mainTextureScale = new Vector2(1.0f, 1.0f);
        public Vector2 mainTextureOffset;

        internal Material Copy()
        {
            return (Material)MemberwiseClone();
        }
    }

    public class Renderer : Component
    {
        public Material[] materials = new Material[0];

        internal override Component Copy()
        {
            Renderer copy = (Renderer)base.Copy();
            copy.materials = new Material[materials.Length];
            for (int i = 0; i < materials.Length; i++) {
                copy.materials[i] = materials[i].Copy();
            }
            return copy;
        }
    }

    public class GUIText : Component
    {
        public string text = "";
        public int fontSize;
    }

    /// <summary>
    /// An orthographic camera looking along +z.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 5.0f;

        public static Camera main
        {
            get
            {
                // Gives the Camera of the first object that has one, whatever its tag or enabled
                // state, unlike Unity, where Camera.main gives the first enabled camera tagged
                // MainCamera.
                foreach (GameObject obj in Engine.m_objects) {
                    Camera camera = obj.GetComponent<Camera>();
                    if (camera) {
                        return camera;
                    }
                }
                return null;
            }
        }

        float HalfWidth
        {
            get { return orthographicSize * Screen.width / Screen.height; }
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x * 2.0f - 1.0f) * HalfWidth, eye.y + (position.y * 2.0f - 1.0f) * orthographicSize, eye.z + position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, 0.0f));
            return new Ray(origin, new Vector3(0.0f, 0.0f, 1.0f));
        }

        /// <summary>
        /// Screen pixels of a world point, origin bottom-left.
        /// </summary>
        internal Vector2 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector2(((position.x - eye.x) / HalfWidth + 1.0f) / 2.0f * Screen.width, ((position.y - eye.y) / orthographicSize + 1.0f) / 2.0f * Screen.height);
        }
    }
}
