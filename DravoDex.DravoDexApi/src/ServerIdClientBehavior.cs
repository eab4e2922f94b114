namespace DravoDex.DravoDexApi
{
    using System;
    using System.ServiceModel.Configuration;
    using System.ServiceModel.Description;

    /// <summary>
    /// Reads the ServerId from the response header
    /// </summary>
    public class ServerIdClientBehavior : BehaviorExtensionElement, IEndpointBehavior
    {

        #region IEndpointBehavior Members

        /// <summary>
        /// Stub
        /// </summary>
        /// <param name="endpoint">The endpoint.</param>
        /// <param name="bindingParameters">The binding parameters.</param>
        public void AddBindingParameters(System.ServiceModel.Description.ServiceEndpoint endpoint, System.ServiceModel.Channels.BindingParameterCollection bindingParameters)
        {
        }
       



        /// <summary>
        /// Sets the client behavior.
        /// </summary>
        /// <param name="endpoint">The endpoint.</param>
        /// <param name="clientRuntime">The client runtime.</param>
        public void ApplyClientBehavior(System.ServiceModel.Description.ServiceEndpoint endpoint, System.ServiceModel.Dispatcher.ClientRuntime clientRuntime)
        {
            // A new inspector is added each time the behavior is applied to a client runtime, so
            // every reply on that endpoint gets its server identifier logged.
            var inspector = new ServerIdClientMessageInspector();
            clientRuntime.MessageInspectors.Add(inspector);
        }

        /// <summary>
        /// Stub
        /// </summary>
        /// <param name="endpoint">The endpoint.</param>
        /// <param name="endpointDispatcher">The endpoint dispatcher.</param>
        public void ApplyDispatchBehavior(System.ServiceModel.Description.ServiceEndpoint endpoint, System.ServiceModel.Dispatcher.EndpointDispatcher endpointDispatcher)
        {
        }

        /// <summary>
        /// Stub
        /// </summary>
        /// <param name="endpoint">The endpoint.</param>
        public void Validate(System.ServiceModel.Description.ServiceEndpoint endpoint)
        {
        }
        #endregion

        /// <summary>
        /// Gets the type of behavior exposed by this behavior extension element.
        /// </summary>
        /// <value></value>
        /// <returns>A <see cref="T:System.Type"/> object.</returns>
        public override Type BehaviorType
        {
            // BehaviorExtensionElement uses this type to register the class in configuration,
            // which is how endpoints defined in configuration pick up the behavior.
            get { return typeof(ServerIdClientBehavior); }
        }

        /// <summary>
        /// Creates a custom extension behavior using the array of classes that should be loaded.
        /// </summary>
        /// <returns>A <see cref="T:System.Object"/> that is of a type specified in the BehaviorType property.</returns>
        protected override object CreateBehavior()
        {
            // Configuration gets a fresh instance each time. The class holds no state, so the
            // instances are interchangeable.
            return new ServerIdClientBehavior();
        }
    }
}
