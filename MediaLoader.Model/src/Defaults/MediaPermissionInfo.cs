/*
 * Pairs a name with a MediaPermissions value and a set flag; the constructor fills all three, and
 * only subclasses can change them afterwards.
 */
using System;

namespace MediaLoader.Model.Defaults
{
	public class MediaPermissionInfo
	{
		#region properties

		public string Name { get; protected set; }

		public MediaPermissions Permission { get; protected set; }

		public Boolean IsSet { get; protected set; }

		#endregion

		public MediaPermissionInfo(string name, MediaPermissions permission, bool isSet)
		{
			this.Name = name;
			this.Permission = permission;
			this.IsSet = isSet;
		}
	}
}
