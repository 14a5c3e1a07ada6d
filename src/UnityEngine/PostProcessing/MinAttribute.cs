/*
 * Property attribute storing one float value, set once by its constructor.
 */
using UnityEngine;

namespace UnityEngine.PostProcessing
{
    public sealed class MinAttribute : PropertyAttribute
    {
        public readonly float min;

        public MinAttribute(float min)
        {
            this.min = min;
        }
    }
}
