// Stand-in for Unity's script attributes (UnityEngine) that the scripts use: SerializeField and
// ExecuteInEditMode. They only mark; the engine reads SerializeField when copying objects.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
