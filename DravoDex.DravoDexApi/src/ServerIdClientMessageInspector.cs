namespace DravoDex.DravoDexApi
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Dispatcher;

    /// <summary>
    /// Message inspector to read the ServerId from the Http Header
    /// </summary>
    public class ServerIdClientMessageInspector : IClientMessageInspector
    {

        /// <summary>
        /// Enables inspection or modification of a message after a reply message is received but prior to passing it back to the client application.
        /// </summary>
        /// <param name="reply">The message to be transformed into types and handed back to the client application.</param>
        /// <param name="correlationState">Correlation state data.</param>
        public void AfterReceiveReply(ref System.ServiceModel.Channels.Message reply, object correlationState)
        {
            string methodName;
            string serverId;
            if (reply != null)
            {
                // Nothing is logged if the header read is reported as failed. A null reply is
                // skipped before any header is read.
                if (ReadHeader(ref reply, out serverId, out methodName))
                {
                    Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "ServerId: {0}, Method: {1}", serverId, methodName));
                }
            }
        }

        /// <summary>
        /// Enables inspection or modification of a message before a request message is sent to a service.
        /// </summary>
        /// <param name="request">The message to be sent to the service.</param>
        /// <param name="channel">The client channel.</param>
        /// <returns>The object that is returned as the correlationState argument of the <see cref="M:System.ServiceModel.Dispatcher.IClientMessageInspector.AfterReceiveReply(System.ServiceModel.Channels.Message@,System.Object)"/> method. This is null if no correlation state is used.</returns>
        public object BeforeSendRequest(ref System.ServiceModel.Channels.Message request, System.ServiceModel.IClientChannel channel)
        {
            // No correlation state is needed, because the reply is inspected on its own.
            return null;
        }

        /// <summary>
        /// Reads the header.
        /// </summary>
        /// <param name="reply">The reply.</param>
        /// <param name="serverId">The server id.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <returns>boolean indicating success</returns>
        public static bool ReadHeader(ref System.ServiceModel.Channels.Message reply, out string serverId, out string methodName)
        {

            bool result = false;

            // The outputs start empty, so callers still get values when the read fails.
            serverId = string.Empty;
            methodName = string.Empty;

            try
            {
                // This assumes an HTTP response property is present. A missing header gives null,
                // and the call still counts as a success.
                serverId = (reply.Properties["httpResponse"] as HttpResponseMessageProperty).Headers["ServerId"];
                methodName = (reply.Properties["httpResponse"] as HttpResponseMessageProperty).Headers["MethodName"];
                result = true;
            }
            catch (ObjectDisposedException ode)
            {
                Trace.WriteLine(ode.Message);
            }

            return result;
        }
    }
}
