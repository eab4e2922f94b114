/*
 * Immutable message carrying the caption, text and target URI that UriDialogViewModel shows when
 * it receives one.
 */
using System;

namespace DorlaBex.MediaLoader.ViewModels
{
	public sealed class UriDialogMessage
	{
		public string DialogCaption { get; private set; }
		public string Message { get; private set; }
		public Uri MessageUri { get; private set; }

		public UriDialogMessage(string dialogCaption, string message, Uri messageUri)
		{
			DialogCaption = dialogCaption;
			Message = message;
			MessageUri = messageUri;
		}
	}
}
