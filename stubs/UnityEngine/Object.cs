// Stand-in for the engine's object model (UnityEngine.Object, GameObject, Component, Transform, MonoBehaviour): objects live in Engine's scene.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
#pragma warning disable 660, 661
    public class Object
    {
        public string name;

        internal bool m_destroyed;

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.m_destroyed;
        }

        /// <summary>
        /// Plain reference equality here, unlike Unity, whose == also treats a destroyed object as
        /// equal to null; only the bool conversion sees destruction.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !ReferenceEquals(a, b);
        }

        /// <summary>
        /// Copies a GameObject with copies of its components; the copy joins the scene.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            // Only a GameObject is accepted in this stub, and any other object throws
            // InvalidCastException, unlike Unity, which also clones a component together with its
            // GameObject.
            GameObject source = (GameObject)original;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.m_components.Clear();
            foreach (Component component in source.m_components) {
                copy.Attach(component.Copy());
            }
            return copy;
        }

        /// <summary>
        /// The object goes at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.m_destroy.Add(obj);
        }
    }
#pragma warning restore 660, 661

    public class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        Transform m_transform;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.m_objects.Add(this);
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        internal void Attach(Component component)
        {
            component.m_gameObject = this;
            m_components.Add(component);
            if (component is Transform) {
                m_transform = (Transform)component;
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in m_components) {
                if (component is T) {
                    return (T)component;
                }
            }
            return null;
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Send(methodName, new object[0]);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Send(methodName, new object[] { value });
        }

        /// <summary>
        /// Calls the method of that name, private ones too, on every component that has it.
        /// </summary>
        void Send(string methodName, object[] args)
        {
            foreach (Component component in m_components.ToArray()) {
                Engine.Call(component, methodName, args);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public Renderer renderer
        {
            get { return m_gameObject.GetComponent<Renderer>(); }
        }

        public T GetComponent<T>() where T : Component
        {
            return m_gameObject.GetComponent<T>();
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            m_gameObject.SendMessage(methodName, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            m_gameObject.SendMessage(methodName, value, options);
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1.0f, 1.0f, 1.0f);

        public void Translate(Vector3 translation)
        {
            position = position + translation;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool m_awoken;
        internal bool m_started;

        public static void print(object message)
        {
            // Writes to standard error in this stub, unlike Unity, where print goes to Debug.Log
            // and the engine's log.
            System.Console.Error.WriteLine(message);
        }

        /// <summary>
        /// Runs the routine at once to its first yield; Engine resumes it in later frames.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }

        internal override Component Copy()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy();
            copy.m_awoken = false;
            copy.m_started = false;
            return copy;
        }
    }
}
