/*
 * Configures InstanceCacheBase for separation rules by passing its constructor two callbacks: one
 * that returns a rule's SeparationRuleId as its key, and one that refreshes an existing rule
 * instance from a source instance.
 */
using System;
using MediaLoader.Model;
using DorlaBex.MediaLoader.Contracts;

namespace DorlaBex.MediaLoader.Core
{
	internal sealed class SeparationRuleCache : InstanceCacheBase<ISeparationRuleReadOnly>
	{
		#region Constructors (1) 

		public SeparationRuleCache()
			: base(ReadPrimaryKey, RefreshFromInstance)
		{
		}

		#endregion Constructors 

		#region Methods (2) 

		// Private Methods (2) 

		private static Guid ReadPrimaryKey(ISeparationRuleReadOnly item)
		{
			return item.SeparationRuleId;
		}

		/// <summary>
		/// Requires the cached instance to be a SeparationRuleReadOnly; any other implementation
		/// makes the as-cast return null, and the call then throws NullReferenceException.
		/// </summary>
		private static void RefreshFromInstance(ISeparationRuleReadOnly existingInstance, ISeparationRuleReadOnly sourceInstance)
		{
			(existingInstance as SeparationRuleReadOnly).RefreshFromInstance(sourceInstance);
		}

		#endregion Methods 
	}
}
