/*
 * Holds one upload entry: its media item id, file path and try count.
 */
using System;

namespace MediaLoader.ClientStateModel
{
	public class UploadItem
	{
		public virtual Guid MediaItemId { get; set; }
		public virtual string FilePath { get; set; }
		public virtual int UploadTryCount { get; set; }
	}
}
