// Stand-in for the Unity engine (UnityEngine): Animator driven by states a scene builder defines (length, loop,
// next state, transitions on parameters, events sent with SendMessage, a child moved along a line), AnimatorStateInfo and
// AnimationClip.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    /// <summary>A state of the controller: plays for length seconds, loops or goes on to next (or holds) at its end.</summary>
    [Serializable]
    public class AnimatorState
    {
        public string name;
        public float length = 1f;
        public bool loop;
        public string next;
        public List<AnimatorEvent> events;
        public List<AnimatorTransition> transitions;
        /// <summary>A clip's position curve, plainly: the child at this path (from the Animator) moves linearly from moveFrom to moveTo (local positions) over the state.</summary>
        public string movePath;
        public Vector3 moveFrom, moveTo;
    }

    /// <summary>An animation event: at time (seconds into the state) the function is sent to the Animator's object.</summary>
    [Serializable]
    public class AnimatorEvent
    {
        public float time;
        public string function;
        public string stringParameter;
        public int intParameter;
        public float floatParameter;
    }

    /// <summary>Goes to state to when the parameter equals value (bools count as 1); with atEnd only when a cycle ends.</summary>
    [Serializable]
    public class AnimatorTransition
    {
        public string to;
        public string parameter;
        public float value;
        public bool atEnd;
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;

        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool loop { get; internal set; }
        public float speed { get; internal set; }
        public bool IsName(string name) => name == m_Name || name == Animator.LayerName + "." + m_Name;
    }

    public class Animator : Behaviour
    {
        internal const string LayerName = "Base Layer";

        public List<AnimatorState> states;
        readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();
        AnimatorState m_State;
        float m_Time;          // seconds into the current state
        bool m_Fresh;          // events at time 0 still due

        public float speed { get; set; } = 1f;

        void OnEnable() => Enter(states?.FirstOrDefault(), 0f);

        AnimatorState Find(string name)
        {
            if (name != null && name.StartsWith(LayerName + ".")) name = name.Substring(LayerName.Length + 1);
            return states?.FirstOrDefault(s => s.name == name);
        }

        void Enter(AnimatorState state, float normalizedTime)
        {
            m_State = state;
            m_Time = state == null ? 0f : normalizedTime * state.length;
            m_Fresh = true;
        }

        /// <summary>Switches to the state; without a time a state already playing goes on, another starts at 0.</summary>
        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);

        public void Play(string stateName, int layer, float normalizedTime)
        {
            AnimatorState state = Find(stateName);
            if (state == null) { Debug.LogWarning("Animator.GotoState: State could not be found"); return; }
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (state == m_State) return;
                normalizedTime = 0f;
            }
            Enter(state, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo
        {
            m_Name = m_State?.name,
            length = m_State?.length ?? 0f,
            loop = m_State?.loop ?? false,
            speed = speed,
            normalizedTime = m_State == null || m_State.length <= 0f ? 0f : m_Time / m_State.length,
        };

        public void SetInteger(string name, int value) => m_Params[name] = value;
        public void SetFloat(string name, float value) => m_Params[name] = value;
        public float GetFloat(string name) => m_Params.TryGetValue(name, out float v) ? v : 0f;
        public void SetBool(string name, bool value) => m_Params[name] = value ? 1f : 0f;
        public bool GetBool(string name) => GetFloat(name) != 0f;
        public void StopPlayback() { }

        void Update()
        {
            if (m_State == null) return;
            AnimatorState state = m_State;
            float length = Mathf.Max(state.length, 1e-4f);
            float from = m_Fresh ? -1e-6f : m_Time, to = m_Time + Time.deltaTime * speed;
            m_Fresh = false;
            m_Time = to;
            Transform moved = string.IsNullOrEmpty(state.movePath) ? null : transform.Find(state.movePath);
            if (moved != null) moved.localPosition = Vector3.Lerp(state.moveFrom, state.moveTo, Mathf.Clamp01(to / length));
            foreach (AnimatorEvent e in state.events ?? new List<AnimatorEvent>())
            {
                if (string.IsNullOrEmpty(e.function)) continue;
                for (float t = e.time; t <= to; t += length)
                {
                    if (t > from) Fire(e);
                    if (m_State != state) return;
                    if (!state.loop) break;
                }
            }
            bool cycleEnded = state.loop ? Mathf.Floor(to / length) > Mathf.Floor(Mathf.Max(from, 0f) / length) : from < length && to >= length;
            foreach (AnimatorTransition tr in state.transitions ?? new List<AnimatorTransition>())
            {
                if (tr.atEnd && !cycleEnded || !Holds(tr)) continue;
                Enter(Find(tr.to), 0f);
                return;
            }
            if (!state.loop && cycleEnded && !string.IsNullOrEmpty(state.next)) Enter(Find(state.next), 0f);
        }

        bool Holds(AnimatorTransition tr)
        {
            if (string.IsNullOrEmpty(tr.parameter)) return true;
            return Mathf.Approximately(GetFloat(tr.parameter), tr.value);
        }

        /// <summary>Sends the event's function with the parameter that the receiving method takes (int, float or string).</summary>
        void Fire(AnimatorEvent e)
        {
            object value = null;
            foreach (Component c in gameObject.m_Components.ToArray())
            {
                var m = c is MonoBehaviour ? Host.FindMethod(c.GetType(), e.function) : null;
                var ps = m?.GetParameters();
                if (ps == null || ps.Length != 1) continue;
                Type t = ps[0].ParameterType;
                value = t == typeof(int) ? e.intParameter : t == typeof(float) ? e.floatParameter : t == typeof(string) ? e.stringParameter : (object)null;
                break;
            }
            gameObject.SendMessage(e.function, value, SendMessageOptions.DontRequireReceiver);
        }
    }
}
