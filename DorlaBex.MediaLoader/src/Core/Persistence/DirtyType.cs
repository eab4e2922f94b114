/*
 * Change kinds for tracked items; Insert is an alias that shares Add's value.
 */
namespace DorlaBex.MediaLoader.Core.Persistence
{
    public enum DirtyType
    {
        Add,

        Insert = Add,

        Remove,

        Update,
    }
}
