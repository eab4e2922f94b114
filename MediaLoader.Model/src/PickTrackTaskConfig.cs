using System;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
	[DataContract]
	public class PickTrackTaskConfig : TaskConfig, ITaskConfig
	{
		#region properties

		/// <summary>
		/// This is computed on each read from PlaylistFilterName and RuleDescription and is not
		/// stored.
		/// </summary>
		[DataMember]
		public override string Summary
		{
			get
			{
				return this.Summarize();
			}
		}

		/// <summary>
		/// Gets or sets the playlist filter id.  This is the playlist which MediaLoader will query on the remote server to pull the next item from.
		/// </summary>
		/// <value>The playlist filter id.</value>
		[DataMember]
		public Guid PlaylistFilterId
		{
			get; set;
		}

		[DataMember]
		public string PlaylistFilterName
		{
			get; set;
		}

		[DataMember]
		public Guid RuleId
		{
			get; set;
		}

		[DataMember]
		public string RuleDescription
		{
			get; set;
		}

		[DataMember]
		public int LogicId
		{
			get; set;
		}

		[DataMember]
		public bool QueueTop
		{
			get; set;
		}

		#endregion

		#region methods

		/// <summary>
		/// A null name or rule shows as an empty pair of quotes, e.g. "Pick track from '' using
		/// 'Newest'".
		/// </summary>
		private String Summarize()
		{
			string summary = string.Empty;
			summary = string.Format(CultureInfo.CurrentCulture, "Pick track from '{0}' using '{1}'", this.PlaylistFilterName, this.RuleDescription);
			return summary;
		}

		#endregion
	}
}
