using RENRILIO.Utilities.ServiceContractLib;

namespace RENRILIO.Model.Shared
{
    public partial class BDEEntities : ITEContext, IEntityValidation
    {
    }
}
