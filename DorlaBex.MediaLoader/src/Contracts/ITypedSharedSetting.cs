namespace DorlaBex.MediaLoader.Contracts
{
    #region Using Directives

    using System;

    #endregion

    /// <summary>
    /// A shared setting read and written as a typed value; Changed reports each new value.
    /// </summary>
    internal interface ITypedSharedSetting<T>
    {
        event EventHandler<SharedSettingChangedEventArgs<T>> Changed;

        Guid SharedSettingId { get; }

        string Name { get; }

        T Value { get; set; }
    }
}
