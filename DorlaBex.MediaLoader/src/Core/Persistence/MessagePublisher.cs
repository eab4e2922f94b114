/*
 * Dispatches in-process messages to callbacks registered under a string id and a payload type.
 * Register, Publish and Unregister all build the same key from the type argument and the id, so a
 * message reaches only callbacks registered with exactly the same T and id. The Type overloads use
 * the type's ToString as the id. The subscriber dictionary is guarded by locking on it, and
 * callbacks run outside that lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorlaBex.MediaLoader.Core.Persistence
{
    public class MessagePublisher
    {
        readonly IDictionary<string, List<ActionInfo>> Subscribers =
            new Dictionary<string, List<ActionInfo>>();

        public void Publish<T>(string messageId, T eventToPublish)
        {
            // For example, Publish<int>("Saved", 5) uses the key "System.Int32-Saved"; a callback
            // registered as Action<object> under "Saved" has a different key and is not called.
            var key = BuildKey<T>(messageId);
            List<ActionInfo> subscribers;
            lock (Subscribers)
            {
                // With no list for the key nothing is published; a list emptied by Unregister
                // stays in the dictionary and simply yields no calls.
                if (!Subscribers.TryGetValue(key, out subscribers))
                    return;
                subscribers = subscribers.ToList();
            }

            // Runs outside the lock over a copy of the list, so a concurrent Register or
            // Unregister on the same key does not affect the enumeration.
            foreach (ActionInfo info in subscribers)
            {
                info.Action(eventToPublish);
            }

        }

        public void Publish<T>(Type typeInfo, T eventToPublish)
        {
            Publish<T>(typeInfo.ToString(), eventToPublish);
        }

        public void Register<T>(string messageId,Action<T> action)
        {
            lock (Subscribers)
            {
                var key = BuildKey<T>(messageId);
                if (!Subscribers.TryGetValue(key, out var subscribers))
                {
                    Subscribers[key] = subscribers = new List<ActionInfo>();
                }

                // The wrapper casts the boxed payload back to T, while the original delegate is
                // kept as Reference so Unregister can find it by delegate equality.
                void DefaultAction(object o) { action((T)o); }

                subscribers.Add(new ActionInfo(DefaultAction, action));
            }
        }

        public void Register<T>(Type typeInfo, Action<T> action)
        {
            Register<T>(typeInfo.ToString(), action);
        }

        void Unregister<T>(string messageId, Action<T> action)
        {
            var key = BuildKey<T>(messageId);
            lock (Subscribers)
            {
                if (!Subscribers.TryGetValue(key, out var subscribers))
                {
                    return;
                }

                // Only the first matching entry is removed, so an action registered twice stays
                // subscribed once.
                var subscriber = subscribers
                    .Where(x => (Action<T>)x.Reference == action)
                    .FirstOrDefault();
                if (subscriber != null)
                {
                    subscribers.Remove(subscriber);
                }
            }
        }

        public void Unregister<T>(Type typeInfo, Action<T> action)
        {
            Unregister<T>(typeInfo.ToString(), action);
        }

        static string BuildKey<T>(string messageId)
        {
            return typeof(T) + "-" + messageId;
        }

        internal class ActionInfo
        {
            public Action<object> Action { get; private set; }
            public object Reference { get; private set; }

            public ActionInfo(Action<object> action, object reference)
            {
                this.Action = action;
                this.Reference = reference;
            }
        }
    }
}
