/*
 * Two property attributes: one stores a string from its constructor, and the other carries no data
 * and serves only as a marker.
 */
using UnityEngine;

namespace UnityEngine.PostProcessing
{
	public sealed class TrackballAttribute : PropertyAttribute
	{
		public readonly string method;

		public TrackballAttribute(string method)
		{
			this.method = method;
		}
	}

	public sealed class TrackballGroupAttribute : PropertyAttribute
	{
		public TrackballGroupAttribute()
		{
		}
	}
}
