/*
 * Task configuration for clearing the queue; its serialized Summary comes from a static helper
 * that returns one fixed sentence.
 */
using System.Runtime.Serialization;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
	[DataContract]
	public class ClearQueueTaskConfig : TaskConfig, ITaskConfig
	{
		#region properties

		[DataMember]
		public override string Summary
		{
			get
			{
				return Summarize();
			}
		}

		#endregion

		#region methods

		private static string Summarize()
		{
			return "Remove all items in the Queue";
		}

		#endregion
	}
}
