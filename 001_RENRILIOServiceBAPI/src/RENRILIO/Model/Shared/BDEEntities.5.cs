namespace RENRILIO.Model.Shared
{
    public partial class BDEEntities : ITEContext, IEntityValidation
    {
    }
}
