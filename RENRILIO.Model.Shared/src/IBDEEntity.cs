namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// Marks the entities of the BDE context (BDEEntities).
    /// </summary>
    public interface IBDEEntity
    {
    }
}
