/*
 * Extension methods that give Entity Framework DbSets the InsertOnSubmit/DeleteOnSubmit call
 * names. Each one only adds or removes through the set, so nothing reaches the database until the
 * context saves its changes.
 */
using System.Collections.Generic;
using System.Data.Entity;

namespace BellaVan.CodeFirst
{
    /// <summary>
    /// Helpers that reproduce the DataContext call style (InsertOnSubmit /
    /// DeleteOnSubmit) on top of Entity Framework DbSets.
    /// </summary>
    public static class DataContextCompatibility
    {
        public static void InsertOnSubmit<T>(this DbSet<T> set, T entity) where T : class
        {
            set.Add(entity);
        }

        public static void InsertAllOnSubmit<T>(this DbSet<T> set, IEnumerable<T> entities) where T : class
        {
            foreach (T e in entities)
                set.Add(e);
        }

        public static void DeleteOnSubmit<T>(this DbSet<T> set, T entity) where T : class
        {
            set.Remove(entity);
        }

        public static void DeleteAllOnSubmit<T>(this DbSet<T> set, IEnumerable<T> entities) where T : class
        {
            // Copies the entities into a list first, so the loop never enumerates a collection
            // that Remove may change underneath it.
            foreach (T e in new List<T>(entities))
                set.Remove(e);
        }
    }
}
