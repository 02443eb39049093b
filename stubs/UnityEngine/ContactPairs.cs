// Stand-in for the Unity engine (UnityEngine, 3D and 2D physics): contact pairs, their trigger/collision messages, ignored pairs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>The pairs one physics world finds touching, keyed by the two colliders' instance ids; cleared on Host.Resetting.</summary>
    internal sealed class ContactPairs<TCollider, TVector> where TCollider : Component
    {
        internal sealed class Contact
        {
            public TCollider a, b;
            public bool trigger;
            public TVector normal, point, velA, velB;
        }

        readonly string m_Suffix;
        readonly Func<TCollider, Component> m_Body;
        readonly Func<TCollider, bool> m_StillThere;
        readonly Func<Contact, bool, object> m_Collision;
        readonly HashSet<(int, int)> m_Ignored = new HashSet<(int, int)>();
        Dictionary<(int, int), Contact> m_Pairs = new Dictionary<(int, int), Contact>(), m_Now = new Dictionary<(int, int), Contact>();

        /// <summary>Message names end in suffix and reach each collider's body too; a gone pair gets Exit only when stillThere
        /// holds for both colliders; collision makes the OnCollision* argument for receiver a (true) or b (false).</summary>
        internal ContactPairs(string suffix, Func<TCollider, Component> body, Func<TCollider, bool> stillThere, Func<Contact, bool, object> collision)
        {
            m_Suffix = suffix; m_Body = body; m_StillThere = stillThere; m_Collision = collision;
            Host.Resetting += () => { m_Ignored.Clear(); m_Pairs.Clear(); };
        }

        static (int, int) Key(TCollider a, TCollider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        internal bool Ignored(TCollider a, TCollider b) => m_Ignored.Contains(Key(a, b));

        internal void Ignore(TCollider a, TCollider b, bool ignore)
        {
            if (ignore) m_Ignored.Add(Key(a, b));
            else m_Ignored.Remove(Key(a, b));
        }

        /// <summary>A pair touching in this step.</summary>
        internal Contact Add(TCollider a, TCollider b, bool trigger, TVector normal, TVector point, TVector velA, TVector velB)
            => m_Now[Key(a, b)] = new Contact { a = a, b = b, trigger = trigger, normal = normal, point = point, velA = velA, velB = velB };

        /// <summary>After the step: Enter/Stay for current pairs (a trigger/collision switch sends Exit first), Exit for pairs gone.</summary>
        internal void Dispatch()
        {
            var prev = m_Pairs;
            m_Pairs = m_Now;
            m_Now = new Dictionary<(int, int), Contact>();
            foreach (var kv in m_Pairs)
            {
                bool had = prev.TryGetValue(kv.Key, out Contact old);
                if (had && old.trigger != kv.Value.trigger) { Send(old, "Exit"); had = false; }
                Send(kv.Value, had ? "Stay" : "Enter");
            }
            foreach (var kv in prev)
                if (!m_Pairs.ContainsKey(kv.Key) && m_StillThere(kv.Value.a) && m_StillThere(kv.Value.b)) Send(kv.Value, "Exit");
        }

        void Send(Contact c, string phase)
        {
            if (c.trigger)
            {
                Deliver(c.a, "OnTrigger" + phase + m_Suffix, c.b);
                Deliver(c.b, "OnTrigger" + phase + m_Suffix, c.a);
                return;
            }
            Deliver(c.a, "OnCollision" + phase + m_Suffix, m_Collision(c, true));
            Deliver(c.b, "OnCollision" + phase + m_Suffix, m_Collision(c, false));
        }

        /// <summary>To the collider's object and, when it is another object, to its rigidbody's object.</summary>
        void Deliver(TCollider self, string method, object arg)
        {
            GameObject go = self.gameObject;
            if (go == null) return;
            Host.SendToScripts(go, method, arg);
            Component body = m_Body(self);
            if (body != null && body.gameObject != go) Host.SendToScripts(body.gameObject, method, arg);
        }
    }
}
