namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// Marks the entities of the resource and maintenance context (MData_VollIte_Entities).
    /// </summary>
    public interface IRMEntity
    {
    }
}
