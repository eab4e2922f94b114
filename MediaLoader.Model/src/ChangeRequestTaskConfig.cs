/*
 * Task configuration whose Summary is a serialized data member that always returns the same fixed
 * label for change request settings.
 */
using System.Globalization;
using System.Runtime.Serialization;
using DorlaBex.MediaLoader.Contracts;

namespace MediaLoader.Model
{
	[DataContract]
	public class ChangeRequestTaskConfig :TaskConfig, ITaskConfig
	{
		#region properties

		[DataMember]
		public override string Summary
		{
			get
			{
				return string.Format(CultureInfo.CurrentCulture, "Change Request Settings Task");
			}
		}

		#endregion
	}
}
