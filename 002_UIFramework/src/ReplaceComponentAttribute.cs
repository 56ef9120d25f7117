/*
 * Attribute that records in ReplaceType the component type the marked class replaces.
 */
using System;
using UnityEngine;

namespace UIFramework
{
	public class ReplaceComponentAttribute : Attribute
	{
		public Type ReplaceType { get; private set; }
		public ReplaceComponentAttribute(Type replaceType)
		{
			ReplaceType = replaceType;
		}
	}
}
