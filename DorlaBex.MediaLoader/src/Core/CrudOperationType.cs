/*
 * Names the insert, update or delete operation performed on an item.
 */
namespace DorlaBex.MediaLoader.Core
{
    public enum CrudOperationType
    {
        Insert,

        Update,

        Delete
    }
}
