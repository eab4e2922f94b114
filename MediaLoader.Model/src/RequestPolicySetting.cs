/*
 * Holds a request policy as plain data: whether requests are allowed, vote counts over a window
 * and per day, a vote delay and the queue action. Each value is settable and marked as a data
 * member under its property name.
 */
using System.Runtime.Serialization;

namespace MediaLoader.Model
{
    [DataContract]
    public class RequestPolicySetting
    {
        /// <summary>
        /// Lets callers and serializers build the object first and fill the properties afterwards.
        /// </summary>
        public RequestPolicySetting()
        {
        }

        public RequestPolicySetting(bool allowRequests, int voteCount, int voteCountWindow, int voteCountDailyLimit, int voteDelay, RequestAction queueAction)
        {
            AllowRequests = allowRequests;
            VoteCount = voteCount;
            VoteCountWindow = voteCountWindow;
            VoteCountDailyLimit = voteCountDailyLimit;
            VoteDelay = voteDelay;
            QueueAction = queueAction;
        }

        [DataMember]
        public bool AllowRequests { get; set; }

        [DataMember]
        public int VoteCount { get; set; }

        [DataMember]
        public int VoteCountWindow { get; set; }

        [DataMember]
        public int VoteCountDailyLimit { get; set; }

        [DataMember]
        public int VoteDelay { get; set; }

        [DataMember]
        public RequestAction QueueAction { get; set; }
    }
}
