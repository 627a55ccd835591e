/*
 * Relays entity changes through two static events, one for RM entities and one for BDE entities; a
 * publisher passes the sending BAPIService and the changed entity, and each subscriber of the
 * matching event receives both.
 */
using System;

using RENRILIO.Model.Shared;



namespace RENRILIO.Service.BAPI
{    
    public class ContextSynchronizer
    {
        public static event syncEventHandler RMEntityModified;
        public static event syncEventHandler BDEEntityModified;

        public static void publishRMEntityModified(BAPIService sender, Object entity)
        {
            // With no subscribers the event is null, so publishing then does nothing.
            if (RMEntityModified != null)
            {
                RMEntityModified(sender, entity);
            }
        }

        public static void publishBDEEntityModified(BAPIService sender, Object entity)
        {
            if (BDEEntityModified != null)
            {
                BDEEntityModified(sender, entity);
            }
        }

    }
}
