// Stand-in for Unity's SerializeField attribute (see README): Instantiate copies fields that carry it.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
