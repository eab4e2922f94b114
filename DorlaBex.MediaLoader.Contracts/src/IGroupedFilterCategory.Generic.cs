namespace DorlaBex.MediaLoader.Contracts
{
    /// <summary>
    /// Typed form of the grouped category, giving its values and the items for each value.
    /// </summary>
    public interface IGroupedFilterCategory<TType> : IGroupedFilterCategory, ICategoryReadOnly
    {
        System.Collections.Generic.IEnumerable<TType> GroupByValues { get; }

        /// <summary>Not meant for changing the collection, only for lookup</summary>
        System.Collections.Generic.IEnumerable<IMediaItemReadOnly> GetItemsForGroupByValue(TType groupByValue);
    }
}
