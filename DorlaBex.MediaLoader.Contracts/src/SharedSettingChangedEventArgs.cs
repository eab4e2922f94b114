/*
 * Carries one value of type T to event handlers; there is no null check, so null is accepted.
 */
using System;

namespace DorlaBex.MediaLoader.Contracts
{
	public class SharedSettingChangedEventArgs<T> : EventArgs
	{
		public T Value { get; private set; }

		public SharedSettingChangedEventArgs(T value)
		{
			Value = value;
		}
	}
}
