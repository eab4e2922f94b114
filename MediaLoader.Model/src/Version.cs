/*
 * Exposes the schema version as the fixed string "21".
 */
namespace MediaLoader.Model
{
    public static class Version
    {
        public static string SchemaVersion { get { return "21"; } }
    }
}
