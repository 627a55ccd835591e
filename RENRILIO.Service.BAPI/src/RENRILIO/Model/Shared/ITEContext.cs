/*
 * Extends the Entity Framework ObjectContext with helpers that work from its metadata and its
 * state manager. getEntitySetName maps an entity's runtime class name to its conceptual entity set
 * name. That set name is then looked up in store space to get the table name or the key members.
 * getItem and getItemWithNavigationProperties find a tracked entity by its current key, then by
 * the UniqueKey of an IPrimaryKeyUpdated entity. reloadNavigationProperties uses reflection to run
 * a key-filtered query with Include paths that pulls related entities into the context. reload and
 * refreshEntityWithOldKey drop pending changes by refreshing from the store.
 */
namespace RENRILIO.Model.Shared {
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Linq;
    
    /// <summary>
    /// Derived contexts are expected to expose one ObjectSet property named exactly like each
    /// entity class, because reloadNavigationPropertiesGeneric looks the set up by that name.
    /// </summary>
    public abstract class ITEContext : System.Data.Entity.Core.Objects.ObjectContext
    {
        public ITEContext(string connectionString, string containerName)
            : base(connectionString, containerName)
        {
        }
        
        public ITEContext(System.Data.Entity.Core.EntityClient.EntityConnection connection, string containerName) : 
                base(connection, containerName)
        {
        }
        /// <summary>
        /// Drops every pending change in the context. Added entities are deleted, which removes
        /// them from the context. Modified and deleted entities are overwritten with store values.
        /// AcceptAllChanges then leaves the remaining entries Unchanged, so a later SaveChanges
        /// sends nothing for them.
        /// </summary>
        public void reload()
        {
            try
            {
                // Relationship entries have no Entity, so the null checks in these loops skip them
                // and keep only entity entries.
                foreach (var entry in ObjectStateManager.GetObjectStateEntries(System.Data.Entity.EntityState.Added))
                {
                    if (entry.Entity != null)
                        DeleteObject(entry.Entity);
                }
                foreach (var entry in ObjectStateManager.GetObjectStateEntries(System.Data.Entity.EntityState.Modified))
                {
                    if (entry.Entity != null)
                        Refresh(System.Data.Entity.Core.Objects.RefreshMode.StoreWins, entry.Entity);
                }
                foreach (var entry in ObjectStateManager.GetObjectStateEntries(System.Data.Entity.EntityState.Deleted))
                {
                    if (entry.Entity != null)
                        Refresh(System.Data.Entity.Core.Objects.RefreshMode.StoreWins, entry.Entity);
                }
                // Runs after the refreshes, so entries the refresh did not reset are also marked
                // Unchanged.
                AcceptAllChanges();
            }
            catch
            {
                throw;
            }
        }
        public string getTableName(IObjectWithChangeTracker entity)
        {
            // The conceptual set name from getEntitySetName must also exist in store space, or
            // getEntitySet throws.
            var entitySet = getEntitySet(entity);
            // For example, schema "dbo" and set name "Orders" give "[dbo].[Orders]"; a set mapped to a table of
            // another name (Table in the SSDL) gives that table.
            return string.Format("[{0}].[{1}]", entitySet.MetadataProperties["Schema"].Value, entitySet.MetadataProperties["Table"].Value ?? entitySet.MetadataProperties["Name"].Value);
        }
        /// <summary>
        /// Searches every store-space (SSDL) container for a set with the same name as the
        /// conceptual set. An ArgumentException that carries the set name is thrown when none
        /// matches.
        /// </summary>
        private System.Data.Entity.Core.Metadata.Edm.EntitySetBase getEntitySet(IObjectWithChangeTracker entity)
        {
            string entityMetaName = getEntitySetName(entity);
            var entitySets = this.MetadataWorkspace
                .GetItemCollection(System.Data.Entity.Core.Metadata.Edm.DataSpace.SSpace)
                .GetItems<System.Data.Entity.Core.Metadata.Edm.EntityContainer>()
                .SelectMany(c => c.BaseEntitySets.Where(e => e.Name == entityMetaName));
            var entitySet = entitySets.FirstOrDefault();
            if (entitySet == null)
                throw new ArgumentException("Entity type not found in GetEntitySet", entityMetaName);
            return entitySet;
        }
        /// <summary>
        /// Matches on the runtime class name only. For example, an instance of class Order in a set
        /// Orders gives "Orders". If two sets share the element type, the first one wins, and First
        /// throws InvalidOperationException when none matches.
        /// </summary>
        public string getEntitySetName(IObjectWithChangeTracker entity)
        {
            string className = entity.GetType().Name;
            var container =
                    this.MetadataWorkspace.GetEntityContainer(
                        this.DefaultContainerName, System.Data.Entity.Core.Metadata.Edm.DataSpace.CSpace);
            return container.BaseEntitySets
                .Where(meta => ((System.Data.Entity.Core.Metadata.Edm.EdmType)meta.ElementType).Name == className)
                .Select(meta => meta.Name).First();
        }
        /// <summary>
        /// Looks for a store-space EntityType whose name equals the set name, not the class name.
        /// For example, set "Orders" needs a store type named "Orders". Single throws if there are
        /// none or several. The result is a new list holding the key members.
        /// </summary>
        public System.Collections.Generic.List<System.Data.Entity.Core.Metadata.Edm.EdmMember> getKeyMembers(IObjectWithChangeTracker entity)
        {
            string entityMetaName = getEntitySetName(entity);
            var metaItems = this.MetadataWorkspace.GetItems(System.Data.Entity.Core.Metadata.Edm.DataSpace.SSpace);
            var edmItems = metaItems.Where(s => ((System.Data.Entity.Core.Metadata.Edm.MetadataItem)s).BuiltInTypeKind == System.Data.Entity.Core.Metadata.Edm.BuiltInTypeKind.EntityType).Select(s => s as System.Data.Entity.Core.Metadata.Edm.EntityType);
            var edmType = edmItems.Single(m => ((System.Data.Entity.Core.Metadata.Edm.EdmType)m).Name == entityMetaName);
            return new System.Collections.Generic.List<System.Data.Entity.Core.Metadata.Edm.EdmMember>(((System.Data.Entity.Core.Metadata.Edm.EntityTypeBase)edmType).KeyMembers);
        }
        /// <summary>
        /// The entity tracked under the old UniqueKey gets its store values back, and reload then
        /// also discards every other pending change in this context.
        /// </summary>
        public void refreshEntityWithOldKey(RENRILIO.Model.Shared.IPrimaryKeyUpdated pk)
        {
            object originalEntity;
            if (this.TryGetObjectByKey(pk.UniqueKey, out originalEntity))
            {
                this.Refresh(System.Data.Entity.Core.Objects.RefreshMode.StoreWins, originalEntity);
            }
            this.reload();
        }

        /// <summary>
        /// Liest Entity aus Db und sucht ggf. die aktuelle der aktuellen
        /// </summary>
        public IObjectWithChangeTracker getItem(string setName, IObjectWithChangeTracker entity)
        {
            // TryGetObjectByKey checks the state manager first and otherwise queries the database.
            // The first attempt uses the key values the entity holds now.
            var key = this.CreateEntityKey(setName, entity);
            object trackedEntity;
            if (this.TryGetObjectByKey(key, out trackedEntity))
            {
                return (IObjectWithChangeTracker)trackedEntity;
            }
            // When the primary key has been changed, the entity is still stored under its old key,
            // which UniqueKey holds, so that key is tried second.
            IPrimaryKeyUpdated pkUpdated = entity as IPrimaryKeyUpdated;
            if (pkUpdated != null && pkUpdated.IsPrimaryKeyUpdated())
            {
                key = pkUpdated.UniqueKey;
                if (this.TryGetObjectByKey(key, out trackedEntity))
                {
                    return (IObjectWithChangeTracker)trackedEntity;
                }
            }
            // The message shows the last key tried, which is the old key when the fallback ran.
            throw new System.Collections.Generic.KeyNotFoundException(
                "Entity mit Key " + getEntityKeyString(key) + " nicht gefunden.");
        }
        /// <summary>
        /// Same lookup as getItem. On a hit, the passed entity's navigation properties are also
        /// reloaded before the tracked instance is returned.
        /// </summary>
        public IObjectWithChangeTracker getItemWithNavigationProperties(string setName, IObjectWithChangeTracker entity)
        {
            var key = this.CreateEntityKey(setName, entity);
            object trackedEntity;
            if (this.TryGetObjectByKey(key, out trackedEntity))
            {
                this.reloadNavigationProperties(entity as IPrimaryKeyUpdated);
                return (IObjectWithChangeTracker)trackedEntity;
            }
            IPrimaryKeyUpdated pkUpdated = entity as IPrimaryKeyUpdated;
            if (pkUpdated != null && pkUpdated.IsPrimaryKeyUpdated())
            {
                key = pkUpdated.UniqueKey;
                if (this.TryGetObjectByKey(key, out trackedEntity))
                {
                    this.reloadNavigationProperties(entity as IPrimaryKeyUpdated);
                    return (IObjectWithChangeTracker)trackedEntity;
                }
            }
            throw new System.Collections.Generic.KeyNotFoundException(
                "Entity mit Key " + getEntityKeyString(key) + " nicht gefunden.");
        }
        /// <summary>
        /// For example, set "Orders" with key Id=5 gives "Orders;Id=5;", with a trailing separator
        /// after every key value.
        /// </summary>
        private string getEntityKeyString(System.Data.Entity.Core.EntityKey key)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append(key.EntitySetName);
            stringBuilder.Append(";");
            foreach (var value in key.EntityKeyValues)
            {
                stringBuilder.Append(value.Key);
                stringBuilder.Append("=");
                stringBuilder.Append(value.Value.ToString());
                stringBuilder.Append(";");
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns false and leaves the context unchanged when there is no entity or its key has
        /// not changed. Otherwise PrimaryKeyUpdater applies the key change against this context and
        /// the method returns true.
        /// </summary>
        public bool updatePrimaryKeyChanges(RENRILIO.Model.Shared.IPrimaryKeyUpdated pk)
        {
            if (pk == null || !pk.IsPrimaryKeyUpdated())
                return false;
            RENRILIO.Service.BAPI.Utilities.PrimaryKeyUpdater updater = new Service.BAPI.Utilities.PrimaryKeyUpdater(this);
            updater.Update(pk);

            return true;
        }


        /// <summary>
        /// Nur für Entkoppelte Objekte verwendbar (mit Nichtentkoppelten wird nicht automatisch neu geladen)
        /// </summary>
        public void reloadNavigationProperties(RENRILIO.Model.Shared.IPrimaryKeyUpdated pk)
        {
            // The generic method needs the concrete entity type for ObjectSet<T>, so it is closed
            // over pk's runtime type by reflection and then invoked.
            var method = typeof(ITEContext).GetMethod("reloadNavigationPropertiesGeneric");
            var genericMethod = method.MakeGenericMethod(new System.Type[]{
                    pk.GetType()
                });
            genericMethod.Invoke(this, new object[] { pk });
        }

        /// <summary>
        /// Nur für Entkoppelte Objekte verwendbar (mit Nichtentkoppelten wird nicht automatisch neu geladen)
        /// </summary>
        /// <param name="pk">Entkoppeltes Objekt</param>
        public void reloadNavigationPropertiesGeneric<T>(RENRILIO.Model.Shared.IPrimaryKeyUpdated pk) where T : class
        {
            try
            {
                //Wenn keine Navigationen gefunden werden -> abbruch! es gibt nichts neu zu laden
                System.Collections.Generic.List<string> propertiesForReload = getPropertiesForReload(pk);
                // With no set reference properties there is nothing to include, so no query is
                // run.
                if (propertiesForReload.Count == 0)
                {
                    return;
                }

                // The set property is found by the entity class name and read as ObjectSet<T>.
                System.Reflection.PropertyInfo propInfo = this.GetType().GetProperty(pk.GetType().Name);
                var objSet = propInfo.GetValue(this, null);

                // Resolving the tracked instance first lets a changed primary key be found under
                // its old UniqueKey.
                var item = this.getItem(getEntitySetName(pk as IObjectWithChangeTracker) ,pk as IObjectWithChangeTracker);

                var query = getQueryOnlyEntity(objSet as System.Data.Entity.Core.Objects.ObjectSet<T>, item as IPrimaryKeyUpdated);

                // Each name from getPropertiesForReload becomes an Include path, so the related
                // entities load with the row.
                foreach (var val in propertiesForReload)
                    query = query.Include(val);

                // Running the query is what materializes the included related entities into this
                // context.
                var dbEntity = query.FirstOrDefault();
            }
            catch
            {

            }

        }

        /// <summary>
        /// Reads every public property of the runtime type and keeps the names whose current value
        /// implements IPrimaryKeyUpdated, which are the set single-entity references. Null
        /// references are skipped, and so are collections unless the collection itself implements
        /// the interface.
        /// </summary>
        private static System.Collections.Generic.List<string> getPropertiesForReload(IPrimaryKeyUpdated pk)
        {
            var propertiesForReload = new System.Collections.Generic.List<string>();
            System.Type type = pk.GetType();
            var propertiesInfo = type.GetProperties();
            foreach (var property in propertiesInfo)
            {
                var val = property.GetValue(pk, null);
                if ((val as IPrimaryKeyUpdated) != null)
                {
                    propertiesForReload.Add(property.Name);
                }
            }
            return propertiesForReload;
        }

        protected System.Data.Entity.Core.Objects.ObjectQuery<T> getQueryOnlyEntity<T>(System.Data.Entity.Core.Objects.ObjectSet<T> objectset, RENRILIO.Model.Shared.IPrimaryKeyUpdated entity) where T : class
        {
            if (entity == null || entity.UniqueKey == null || entity.UniqueKey.EntityKeyValues == null)
            {
                return objectset;
            }

            var where = new System.Text.StringBuilder();

            var parameters = new System.Collections.Generic.List<System.Data.Entity.Core.Objects.ObjectParameter>();
            var i = 0;
            foreach (var keyVal in entity.UniqueKey.EntityKeyValues)
            {
                if (i > 0)
                {
                    where.Append(" and ");
                }
                where.Append("it." + keyVal.Key + " = " + "@a" + i);
                // The key names are written into the query text, and the values are passed as
                // ObjectParameters named to match @a0, @a1 and so on.
                parameters.Add(new System.Data.Entity.Core.Objects.ObjectParameter("a" + i, keyVal.Value));
                i++;
            }
            return objectset.Where(where.ToString(), parameters.ToArray());
        }

        protected System.Data.Entity.Core.Objects.ObjectQuery<T> getQueryWithoutEntity<T>(System.Data.Entity.Core.Objects.ObjectSet<T> objectset, RENRILIO.Model.Shared.IPrimaryKeyUpdated entity) where T : class
        {
            if (entity == null || entity.UniqueKey == null || entity.UniqueKey.EntityKeyValues == null)
            {
                return objectset;
            }

            var where = new System.Text.StringBuilder();

            var parameters = new System.Collections.Generic.List<System.Data.Entity.Core.Objects.ObjectParameter>();
            for (int i = 0; i < entity.UniqueKey.EntityKeyValues.Count(); ++i)
            {
                if (i == 0)
                {
                    where.Append(" NOT ( ");
                }
                else
                {
                    where.Append(" AND ");
                }
                where.Append("it." + entity.UniqueKey.EntityKeyValues[i].Key + " = " + "@a" + i);
                parameters.Add(new System.Data.Entity.Core.Objects.ObjectParameter("a" + i, entity.UniqueKey.EntityKeyValues[i].Value));
                // The parenthesis is closed after the last key pair so that NOT negates the whole
                // conjunction and not only the first comparison.
                if (i == entity.UniqueKey.EntityKeyValues.Count() - 1)
                {
                    where.Append(" )");
                }
            }
            return objectset.Where(where.ToString(), parameters.ToArray());
        }
    }
}
