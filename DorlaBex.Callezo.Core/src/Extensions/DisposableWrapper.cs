using System;
using System.ServiceModel;

namespace DorlaBex.Callezo.DataStructureExtensions
{
	/// <summary>
	/// Holds an object for a using block and releases it at the end: a WCF client or channel is
	/// closed, or aborted when it is faulted or closing fails; anything else disposable is disposed.
	/// </summary>
	/// <typeparam name="T">The type the wrapped object is used as.</typeparam>
	public sealed class DisposableWrapper<T> : IDisposable
		where T : class
	{
		public DisposableWrapper(T proxy)
		{
			Proxy = proxy;
		}

		/// <summary>
		/// The wrapped object.
		/// </summary>
		public T Proxy { get; private set; }

		public void Dispose()
		{
			var communicationObject = Proxy as ICommunicationObject;
			if (communicationObject != null)
			{
				if (communicationObject.State == CommunicationState.Faulted)
				{
					communicationObject.Abort();
					return;
				}

				try
				{
					communicationObject.Close();
				}
				catch (CommunicationException)
				{
					communicationObject.Abort();
				}
				catch (TimeoutException)
				{
					communicationObject.Abort();
				}
			}
			else
			{
				var disposable = Proxy as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
	}
}
