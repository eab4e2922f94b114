/*
 * Holds the session factory, message publisher, async command manager and sync request needed to
 * create UnitOfWork instances. It checks them once in its constructor, and each NewUnitOfWork call
 * passes the same four to a new UnitOfWork together with that call's expected and ignored types.
 */
using System;
using System.Collections.Generic;
using NHibernate;
using DorlaBex.Callezo.Core;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core.Persistence
{
    internal sealed class UnitOfWorkFactory
    {
        private readonly IAsyncCommandManager _commandManager;
        private readonly ISessionFactory _sessionFactory;
        private readonly MessagePublisher _messagePublisher;
        private readonly ISyncRequest _syncRequest;

        public UnitOfWorkFactory(IAsyncCommandManager commandManager, ISessionFactory sessionFactory,
                                 MessagePublisher messagePublisher, ISyncRequest syncRequest)
        {
            // The ?? chain returns the exception for the first null argument in parameter order,
            // so only that one is reported.
            var ex = commandManager.NullException("commandManager") ??
                     sessionFactory.NullException("sessionFactory") ??
                     messagePublisher.NullException("messagePublisher") ??
                     syncRequest.NullException("syncRequest");

            if (ex != null) throw ex;

            _commandManager = commandManager;
            _sessionFactory = sessionFactory;
            _messagePublisher = messagePublisher;
            _syncRequest = syncRequest;
        }

        /// <summary>
        /// ignoredTypes is optional and is passed as null when omitted; expectedTypes must not be
        /// null.
        /// </summary>
        public UnitOfWork NewUnitOfWork(IEnumerable<Type> expectedTypes, IEnumerable<Type> ignoredTypes = null)
        {
            var ex = expectedTypes.NullException("expectedTypes");
            if (ex != null) throw ex;
            return new UnitOfWork(_sessionFactory, _messagePublisher, _commandManager, expectedTypes, _syncRequest, ignoredTypes);
        }
    }
}
