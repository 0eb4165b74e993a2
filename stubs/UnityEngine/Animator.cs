// A stand-in for the Unity engine: an Animator driven by a small state machine that the scene gives it.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        string State;

        internal AnimatorStateInfo(string StateName)
        {
            State = StateName;
        }

        public bool IsName(string Name)
        {
            return State == Name;
        }
    }

    public class Animator : Behaviour
    {
        class Transition
        {
            public string From;
            public string To;
            public string Condition;
        }

        string State = string.Empty;
        Dictionary<string, bool> Bools = new Dictionary<string, bool>();
        List<Transition> Transitions = new List<Transition>();

        public string CurrentState
        {
            get { return State; }
        }

        /// <summary>
        /// Sets the state the machine starts in.
        /// </summary>
        public void SetDefaultState(string StateName)
        {
            State = StateName;
        }

        /// <summary>
        /// A transition is taken when its bool is true, or at once when it has no condition; the first
        /// added wins.
        /// </summary>
        public void AddTransition(string From, string To, string Condition)
        {
            Transitions.Add(new Transition { From = From, To = To, Condition = Condition });
        }

        public void SetBool(string Name, bool Value)
        {
            Bools[Name] = Value;
        }

        public void Play(string StateName, int Layer, float NormalizedTime)
        {
            State = StateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int Layer)
        {
            return new AnimatorStateInfo(State);
        }

        // At most one transition a frame.
        internal void Step()
        {
            foreach (Transition Next in Transitions)
            {
                bool Value;
                if (Next.From == State && (Next.Condition == null || (Bools.TryGetValue(Next.Condition, out Value) && Value)))
                {
                    State = Next.To;
                    return;
                }
            }
        }

        internal override Component CloneComponent()
        {
            Animator Copy = (Animator)base.CloneComponent();
            Copy.Bools = new Dictionary<string, bool>(Bools);
            return Copy;
        }
    }
}
