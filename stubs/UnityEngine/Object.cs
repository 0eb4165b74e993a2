// A stand-in for the Unity engine: the scene's objects, their components and transforms.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string Name = string.Empty;

        public virtual string name
        {
            get { return Name; }
            set { Name = value; }
        }

        /// <summary>
        /// Copies a prefab with all its children and components into the scene. References that point
        /// inside the prefab are pointed at the matching part of the copy.
        /// </summary>
        public static Object Instantiate(Object Original)
        {
            GameObject Source = Original as GameObject;
            // Anything that is not a GameObject comes back as the same instance, whereas Unity
            // returns a new copy, and for a component a copy of its whole object.
            if (Source == null)
                return Original;

            Dictionary<object, object> Map = new Dictionary<object, object>();
            GameObject Copy = Source.CloneTree(null, Map);
            Copy.name = Source.name + "(Clone)";

            foreach (object Part in Map.Values)
            {
                Component CopiedComponent = Part as Component;
                if (CopiedComponent == null)
                    continue;

                // Walks the component's own fields and those of its base classes up to Component.
                for (Type T = CopiedComponent.GetType(); T != typeof(Component); T = T.BaseType)
                {
                    foreach (FieldInfo Field in T.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object Value = Field.GetValue(CopiedComponent);
                        // Only fields that hold a reference directly are redirected, so references
                        // inside arrays or lists keep pointing at the prefab, whereas Unity remaps
                        // references held in serialized arrays too.
                        if (Value != null && Map.ContainsKey(Value))
                            Field.SetValue(CopiedComponent, Map[Value]);
                    }
                }
            }

            return Copy;
        }

        /// <summary>
        /// The object and its children leave the scene at the end of the frame.
        /// </summary>
        public static void Destroy(Object Obj)
        {
            GameObject Target = Obj as GameObject;
            // A component passed here is ignored, whereas Unity's Destroy removes that component
            // from its object.
            if (Target != null)
                Engine.DestroyQueue.Add(Target);
        }
    }

    public class Component : Object
    {
        internal GameObject Owner;

        public GameObject gameObject
        {
            get { return Owner; }
        }

        public Transform transform
        {
            get { return Owner.transform; }
        }

        public override string name
        {
            get { return Owner.name; }
            set { Owner.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return Owner.GetComponent<T>();
        }

        /// <summary>
        /// Every field is copied, private ones included, while Unity's Instantiate carries over
        /// only serialized fields and leaves the others at their defaults.
        /// </summary>
        internal virtual Component CloneComponent()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// The engine finds Start, Update and LateUpdate by name, as they are private in the scripts.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        static Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool Started;

        internal void Call(string MethodName)
        {
            MethodInfo Method;
            (Type, string) Key = (GetType(), MethodName);
            if (!Methods.TryGetValue(Key, out Method))
            {
                Method = GetType().GetMethod(MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                Methods[Key] = Method;
            }
            if (Method != null)
                Method.Invoke(this, null);
        }
    }

    public sealed class GameObject : Object
    {
        bool Active = true;
        internal bool Destroyed;
        internal bool IsAsset;
        internal List<Component> Components = new List<Component>();

        public Transform transform { get; private set; }

        public GameObject(string Name)
        {
            name = Name;
            transform = new Transform();
            transform.Owner = this;
            Components.Add(transform);
            Engine.Objects.Add(this);
        }

        public bool activeSelf
        {
            get { return Active; }
        }

        /// <summary>
        /// An object is live when it and all its parents are active and it stands in the scene.
        /// </summary>
        public bool activeInHierarchy
        {
            get
            {
                if (!Active || Destroyed || IsAsset)
                    return false;
                return transform.parent == null || transform.parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool Value)
        {
            Active = Value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake is not called here, whereas Unity runs Awake and OnEnable on a new script at
            // once when its object is active.
            T NewComponent = new T();
            NewComponent.Owner = this;
            Components.Add(NewComponent);
            Engine.Components.Add(NewComponent);
            return NewComponent;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component Part in Components)
            {
                if (Part is T)
                    return (T)Part;
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> Found = new List<T>();
            foreach (Component Part in Components)
            {
                if (Part is T)
                    Found.Add((T)Part);
            }
            return Found.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T Found = GetComponent<T>();
            // Inactive children are searched as well, whereas Unity's GetComponentInChildren
            // without includeInactive skips them.
            for (int i = 0; Found == null && i < transform.childCount; i++)
                Found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            return Found;
        }

        /// <summary>
        /// A path's first part names an active root and the rest walks children whatever their state,
        /// as Transform.Find; a plain name finds a live object.
        /// </summary>
        public static GameObject Find(string Name)
        {
            string[] Parts = Name.Split('/');
            if (Parts.Length == 1)
            {
                foreach (GameObject Obj in Engine.Objects)
                {
                    if (Obj.name == Name && Obj.activeInHierarchy)
                        return Obj;
                }
                return null;
            }

            Transform Current = null;
            foreach (GameObject Obj in Engine.Objects)
            {
                if (Obj.name == Parts[0] && Obj.transform.parent == null && Obj.activeInHierarchy)
                {
                    Current = Obj.transform;
                    break;
                }
            }

            for (int p = 1; p < Parts.Length && Current != null; p++)
            {
                Transform Next = null;
                for (int i = 0; i < Current.childCount && Next == null; i++)
                {
                    if (Current.GetChild(i).name == Parts[p])
                        Next = Current.GetChild(i);
                }
                Current = Next;
            }

            return Current == null ? null : Current.gameObject;
        }

        internal GameObject CloneTree(Transform Parent, Dictionary<object, object> Map)
        {
            GameObject Copy = new GameObject(name);
            Map[this] = Copy;
            Copy.Active = Active;
            Copy.transform.LocalPosition = transform.LocalPosition;
            Copy.transform.localScale = transform.localScale;
            Copy.transform.eulerAngles = transform.eulerAngles;
            Copy.transform.SetParentLocal(Parent);
            Map[transform] = Copy.transform;

            foreach (Component Part in Components)
            {
                if (Part is Transform)
                    continue;
                Component CopiedPart = Part.CloneComponent();
                CopiedPart.Owner = Copy;
                Copy.Components.Add(CopiedPart);
                Engine.Components.Add(CopiedPart);
                Map[Part] = CopiedPart;
            }

            for (int i = 0; i < transform.childCount; i++)
                transform.GetChild(i).gameObject.CloneTree(Copy.transform, Map);

            return Copy;
        }
    }

    /// <summary>
    /// Positions add up through the parents; rotation and scale do not move children.
    /// </summary>
    public class Transform : Component
    {
        internal Vector3 LocalPosition;
        Transform Parent;
        List<Transform> Children = new List<Transform>();

        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Vector3 eulerAngles;

        public Vector3 localPosition
        {
            get { return LocalPosition; }
            set { LocalPosition = value; }
        }

        public Vector3 position
        {
            get { return Parent == null ? LocalPosition : Parent.position + LocalPosition; }
            set { LocalPosition = Parent == null ? value : value - Parent.position; }
        }

        /// <summary>
        /// Setting the parent keeps the world position, as Unity does.
        /// </summary>
        public Transform parent
        {
            get { return Parent; }
            set
            {
                Vector3 World = position;
                SetParentLocal(value);
                position = World;
            }
        }

        public int childCount
        {
            get { return Children.Count; }
        }

        public Transform GetChild(int Index)
        {
            return Children[Index];
        }

        internal void SetParentLocal(Transform NewParent)
        {
            if (Parent != null)
                Parent.Children.Remove(this);
            Parent = NewParent;
            if (Parent != null)
                Parent.Children.Add(this);
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped, while Unity keeps it in the attribute's header field.
        /// </summary>
        public HeaderAttribute(string Header)
        {
        }
    }
}
