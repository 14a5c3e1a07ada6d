/*
 * Property attribute holding a string set in its constructor and a writable dirty flag for
 * whatever code reads it.
 */
using UnityEngine;

namespace UnityEngine.PostProcessing
{
    public sealed class GetSetAttribute : PropertyAttribute
    {
        public readonly string name;
        public bool dirty;
        
        public GetSetAttribute(string name)
        {
            this.name = name;
        }
    }
}
