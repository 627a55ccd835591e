namespace RENRILIO.Model.Shared
{
    using System;
    using System.Data.Entity.Core;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.Objects.DataClasses;

    /// <summary>
    /// Self-Tracking-Erweiterungen für die Contexte (BDEEntities, MData_VollIte_Entities).
    /// </summary>
    public static class ObjectContextExtensions
    {
        /// <summary>
        /// Stores the key values of every single reference of a loaded entity in its change tracker
        /// as original values, named "Navigation.KeyMember", through the tracker's own recording.
        /// </summary>
        public static void StoreReferenceKeyValues(this ObjectContext context, IObjectWithChangeTracker entity)
        {
            ObjectStateEntry entry;
            // Entities that are not attached have no references to read.
            if (!context.ObjectStateManager.TryGetObjectStateEntry(entity, out entry))
                return;

            EntityType entityType = (EntityType)entry.EntitySet.ElementType;
            foreach (NavigationProperty navigationProperty in entityType.NavigationProperties)
            {
                // Collections have no key of their own; only references are stored.
                EntityReference reference = entry.RelationshipManager.GetRelatedEnd(navigationProperty.RelationshipType.FullName, navigationProperty.ToEndMember.Name) as EntityReference;
                if (reference == null || reference.EntityKey == null || reference.EntityKey.EntityKeyValues == null)
                    continue;

                foreach (EntityKeyMember keyMember in reference.EntityKey.EntityKeyValues)
                    entity.ChangeTracker.RecordOriginalValue(navigationProperty.Name + "." + keyMember.Key, keyMember.Value);
            }
        }
    }
}
