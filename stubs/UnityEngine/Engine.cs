// A stand-in for the Unity engine: the frame loop that the start calls once a frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameStep = 1f / 60f;

        internal static List<GameObject> Objects = new List<GameObject>();
        internal static List<Component> Components = new List<Component>();
        internal static List<GameObject> DestroyQueue = new List<GameObject>();
        static int FrameCount;

        /// <summary>
        /// Empties the scene and the registered assets and sets the clock back to zero.
        /// </summary>
        public static void Reset()
        {
            Objects.Clear();
            Components.Clear();
            DestroyQueue.Clear();
            Resources.Assets.Clear();
            FrameCount = 0;
            Time.time = 0f;
            Random.seed = 0;
            Input.SetFrame(new Touch[0], false, false, Vector3.zero);
            TouchScreenKeyboard.visible = false;
        }

        /// <summary>
        /// The root objects of the scene, in creation order.
        /// </summary>
        public static List<GameObject> Roots()
        {
            List<GameObject> Found = new List<GameObject>();
            foreach (GameObject Obj in Objects)
            {
                if (Obj.transform.parent == null && !Obj.IsAsset)
                    Found.Add(Obj);
            }
            return Found;
        }

        /// <summary>
        /// Start once before a behaviour's first Update, then Update on all, the Animators, LateUpdate,
        /// and the objects destroyed during the frame leave the scene.
        /// </summary>
        public static void Frame()
        {
            Time.time = FrameCount * FrameStep;
            List<Component> Snapshot = new List<Component>(Components);

            foreach (Component Part in Snapshot)
            {
                MonoBehaviour Script = Part as MonoBehaviour;
                if (Script != null && !Script.Started && IsRunning(Script))
                {
                    Script.Started = true;
                    Script.Call("Start");
                }
            }

            foreach (Component Part in Snapshot)
            {
                MonoBehaviour Script = Part as MonoBehaviour;
                if (Script != null && Script.Started && IsRunning(Script))
                    Script.Call("Update");
            }

            foreach (Component Part in Snapshot)
            {
                Animator Anim = Part as Animator;
                if (Anim != null && IsRunning(Anim))
                    Anim.Step();
            }

            foreach (Component Part in Snapshot)
            {
                MonoBehaviour Script = Part as MonoBehaviour;
                if (Script != null && Script.Started && IsRunning(Script))
                    Script.Call("LateUpdate");
            }

            foreach (GameObject Obj in DestroyQueue)
                Remove(Obj);
            DestroyQueue.Clear();

            FrameCount++;
        }

        internal static bool IsRunning(Behaviour Part)
        {
            return Part.enabled && Part.gameObject.activeInHierarchy;
        }

        static void Remove(GameObject Obj)
        {
            while (Obj.transform.childCount > 0)
                Remove(Obj.transform.GetChild(0).gameObject);
            Obj.Destroyed = true;
            Obj.transform.SetParentLocal(null);
            Objects.Remove(Obj);
            foreach (Component Part in Obj.Components)
                Components.Remove(Part);
        }
    }
}
