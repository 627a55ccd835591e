/*
 * Lets an entity report primary key changes as records per property name, plus an EntityKey.
 */
using System.Collections.Generic;
namespace RENRILIO.Model.Shared
{
    public interface IPrimaryKeyUpdated
    {
        bool IsPrimaryKeyUpdated();
        Dictionary<string, PrimaryKeyChangeInfo> PrimaryKeyChangeInfos { get; set; }
        System.Data.Entity.Core.EntityKey UniqueKey { get; set; }
    }
}
