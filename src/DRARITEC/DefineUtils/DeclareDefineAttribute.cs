/*
 * An assembly-level, repeatable attribute that records a define symbol name and an optional
 * description, both read-only after construction.
 */
using System;

namespace DRARITEC.DefineUtils
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public class DeclareDefineAttribute : Attribute
	{
		public DeclareDefineAttribute(string define, string description = "")
		{
			Define = define;
			Description = description;
		}

		public string Define { get; private set; }
		public string Description { get; private set; }
	}
}
