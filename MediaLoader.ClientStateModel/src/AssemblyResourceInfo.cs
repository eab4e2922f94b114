/*
 * Finds the assembly that holds these types and builds the manifest resource name of its embedded
 * NHibernate configuration file, caching both in static fields on first read.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace MediaLoader.ClientStateModel
{
	public static class AssemblyResourceInfo
	{
		static Assembly clientStateModelAssembly;
		const string CLIENT_STATE_CONFIGURATION_FILENAME = "clientstate.cfg.xml";
		static string resourceName;

		public static Assembly ClientStateModelAssembly
		{
			get
			{
				if (clientStateModelAssembly == null)
				{
					clientStateModelAssembly = Assembly.GetAssembly(typeof(AssemblyResourceInfo));
				}

				return clientStateModelAssembly;
			}
		}

		public static string NHibernateConfigResourceName
		{
			get
			{
				if (resourceName == null)
				{
					// Keeps the text before the first comma of the assembly's full name, so a full
					// name such as "MediaLoader.ClientStateModel, Version=…" yields
					// "MediaLoader.ClientStateModel.clientstate.cfg.xml".
					resourceName = string.Format(
						CultureInfo.InvariantCulture,
						"{0}.{1}",
						ClientStateModelAssembly.FullName.Substring(0, ClientStateModelAssembly.FullName.IndexOf(',')), // just the name without the version, etc. - used for namespace
						CLIENT_STATE_CONFIGURATION_FILENAME);
				}
				return resourceName;
			}
		}

	}
}
