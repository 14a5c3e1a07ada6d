// Stand-in for Unity's Sprite, SpriteRenderer and Animator: nothing is drawn or animated; the Animator records the
// triggers and bools it is given so the example's screen can show them, and forgets them when its object is deactivated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        /// <summary>The last trigger set, for display.</summary>
        public string lastTrigger { get; private set; }

        // An Animator whose object is inactive plays nothing and keeps nothing it is given, as in Unity.
        public void SetTrigger(string name) { if (isActiveAndEnabled) lastTrigger = name; }

        public void SetBool(string name, bool value) { if (isActiveAndEnabled) _bools[name] = value; }

        public IEnumerable<KeyValuePair<string, bool>> bools { get { return _bools; } }

        /// <summary>Back to the default state, as Unity does when the Animator's object is deactivated.</summary>
        internal void Rebind()
        {
            lastTrigger = null;
            _bools.Clear();
        }
    }
}
