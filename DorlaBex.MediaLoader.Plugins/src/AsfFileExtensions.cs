using System.Linq;

using TagLib.Asf;

namespace DorlaBex.MediaLoader.Plugins
{
	/// <summary>
	/// DRM facts of an ASF (Windows Media) file read from its header with TagLib#.
	/// </summary>
	internal static class AsfFileExtensions
	{
		/// <summary>
		/// The ASF Content Encryption Object and Extended Content Encryption Object.
		/// </summary>
		private static readonly System.Guid[] encryptionObjects =
		{
			new System.Guid("2211B3FB-BD23-11D2-B4B7-00AA006D69C3"),
			new System.Guid("298AE614-2622-4C17-B935-DAE07EE9289C")
		};

		/// <summary>
		/// Determines whether the file's header holds a content encryption object.
		/// </summary>
		/// <param name="file">The ASF file.</param>
		/// <returns><c>true</c> if the file is DRM protected; otherwise, <c>false</c>.</returns>
		internal static bool IsDrmProtected(this File file)
		{
			file.Mode = TagLib.File.AccessMode.Read;
			try
			{
				var header = new HeaderObject(file, 0);
				return header.Children.Any(x => encryptionObjects.Contains(x.Guid));
			}
			finally
			{
				file.Mode = TagLib.File.AccessMode.Closed;
			}
		}
	}
}
