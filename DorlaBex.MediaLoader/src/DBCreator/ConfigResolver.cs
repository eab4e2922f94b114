/*
 * Builds NHibernate configurations and expands the connection string before returning them:
 * |LocalDatabaseFile| becomes a database file path and |LocalApplicationData| becomes the user's
 * application data folder. The parameterless overload builds the file path under application data
 * and creates its folder if needed. The other overloads take the path from the caller, and one of
 * them reads the configuration from a resource in a given assembly.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using NHibernate.Cfg;
using Environment = System.Environment;

namespace DorlaBex.MediaLoader.DBCreator
{
	public sealed class ConfigResolver
	{
		/// <summary>
		/// Private constructor, so the class is used only through its static methods.
		/// </summary>
		private ConfigResolver()
		{
		}

		private static string GenerateLocalDatabaseFilePath()
		{
			string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Briretec\dravodex\localDebug");

			// Only the folder is created here, including any missing parents; the .sdf file itself
			// is not created.
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			return Path.Combine(path, @"MediaLoader.sdf");
		}

		private static string ExpandConnectionString(string connectionString, string localDatabaseFile)
		{
			StringBuilder builder = new StringBuilder(connectionString);

			// Replace swaps every occurrence, so a connection string without these markers comes
			// back unchanged.
			builder = builder.Replace(@"|LocalDatabaseFile|", localDatabaseFile);
			builder = builder.Replace(@"|LocalApplicationData|", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));

			return builder.ToString();
		}

		public static Configuration Configure()
		{
			return Configure(GenerateLocalDatabaseFilePath());
		}

		public static Configuration Configure(string localDatabaseFile)
		{
			Configuration cfg = new Configuration();

			// The configuration must be loaded first, so that the connection string exists in
			// Properties before it is rewritten.
			cfg.Configure();
			cfg.Properties[@"connection.connection_string"] =
				ExpandConnectionString(cfg.Properties[@"connection.connection_string"], localDatabaseFile);

			return cfg;
		}

		public static Configuration Configure(string localDatabaseFile, Assembly assembly, string resourceName)
		{
			Configuration cfg = new Configuration();

			cfg.Configure(assembly, resourceName);
			cfg.Properties[@"connection.connection_string"] =
				ExpandConnectionString(cfg.Properties[@"connection.connection_string"], localDatabaseFile);

			return cfg;
		}
	}
}
