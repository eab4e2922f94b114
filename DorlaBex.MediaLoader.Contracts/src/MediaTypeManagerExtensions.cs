/*
 * Filters a manager's media types down to those whose id appears in a given set.
 */
using DorlaBex.Callezo.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorlaBex.MediaLoader.Contracts
{
	public static class MediaTypeManagerExtensions
	{
		public static IEnumerable<IMediaType> Retrieve(this IMediaTypeManager mediaTypeManager, IEnumerable<Guid> mediaTypeIds)
		{
			var ex = ErrorGenerator.NullException(mediaTypeManager, "mediaTypeManager")
				?? ErrorGenerator.NullException(mediaTypeIds, "mediaTypeIds");
			if (ex != null)
				throw ex;

			// The arguments are checked now, but matching runs only when the result is enumerated,
			// and output order follows MediaTypes. For example, ids {A, A, Z} against types [A, B]
			// yield just A.
			return mediaTypeManager.MediaTypes
				.Where(x => mediaTypeIds.Any(y => (y == x.MediaTypeId)));
		}
	}
}
