using NHibernate.Id;
using NHibernate.Mapping;

namespace DravoDex.Shared.Utilities
{
    /// <summary>
    /// Changes a configuration's in-memory mappings before the session factory or schema is built.
    /// </summary>
    public static class NHMappingHelper
    {
        /// <summary>
        /// Makes the class's id generator keep the Guid set on the entity, so entities with fixed
        /// Guids are stored under them.
        /// </summary>
        /// <param name="classMapping">The class mapping.</param>
        public static void SetGeneraterStrategy(PersistentClass classMapping)
        {
            ((SimpleValue)classMapping.Identifier).IdentifierGeneratorStrategy = typeof(Assigned).AssemblyQualifiedName;
        }

        /// <summary>
        /// Adds a foreign key from a column of the mapping's table to a column of the referenced
        /// entity's table.
        /// </summary>
        /// <param name="classMapping">The mapping whose table gets the key.</param>
        /// <param name="keyName">The name of the key.</param>
        /// <param name="columnName">The referencing column.</param>
        /// <param name="referencedClassMapping">The mapping of the referenced entity.</param>
        /// <param name="referencedColumnName">The referenced column.</param>
        /// <returns>The foreign key.</returns>
        public static ForeignKey AddForeignKey(PersistentClass classMapping, string keyName, string columnName, PersistentClass referencedClassMapping, string referencedColumnName)
        {
            var column = classMapping.Table.GetColumn(new Column(columnName)) ?? new Column(columnName);
            var referencedColumn = referencedClassMapping.Table.GetColumn(new Column(referencedColumnName)) ?? new Column(referencedColumnName);

            return classMapping.Table.CreateForeignKey(keyName, new[] { column }, referencedClassMapping.EntityName, new[] { referencedColumn });
        }
    }
}
