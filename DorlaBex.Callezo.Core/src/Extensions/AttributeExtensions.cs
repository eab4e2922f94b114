using System;

namespace DorlaBex.Callezo.DataStructureExtensions
{
	/// <summary>
	/// Looks up attributes on the class of an object.
	/// </summary>
	public static class AttributeExtensions
	{
		/// <summary>
		/// True when the object's class, or a class it derives from, carries the attribute.
		/// </summary>
		public static bool HasAttribute<TAttribute>(this object value) where TAttribute : Attribute
		{
			return value != null && value.GetType().IsDefined(typeof(TAttribute), true);
		}
	}
}
