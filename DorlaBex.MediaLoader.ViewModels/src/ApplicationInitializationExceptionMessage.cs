/*
 * Wraps an exception as a messenger message; the property is set only in the constructor.
 */
using System;

namespace DorlaBex.MediaLoader.ViewModels
{
    public sealed class ApplicationInitializationExceptionMessage
    {
        public Exception InitializationException { get; private set; }

        public ApplicationInitializationExceptionMessage(Exception initializationException)
        {
            InitializationException = initializationException;
        }
    }
}
