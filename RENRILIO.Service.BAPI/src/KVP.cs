/*
 * Holds a name and an integer ID as one serializable object.
 */
using System;
using System.Data.SqlClient;
using RENRILIO.Model.Shared;

namespace RENRILIO.Service.BAPI
{
    [Serializable]
    public class KVP
    {
        public string Name;
        public int ID;
    }
}
