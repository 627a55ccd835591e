using System.ServiceModel;

namespace RENRILIO.Service.BAPI 
{
    /// <summary>
    /// Sessions are allowed but not required, so clients may bind with or without them.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IBAPIService
    {
        /// <summary>
        /// Operationsvertrag zur Anbindung an die BAPI
        /// </summary>
        [OperationContract]
        void Dummy();
    }
}
