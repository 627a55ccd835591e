using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Data.Entity.Core;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System;
using System.ServiceModel.Activation;
using System.Data;
using System.Data.SqlClient;

using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using System.Windows.Forms;

namespace RENRILIO.Service.BAPI
{
    #region <Update-Object>

    /// <summary>
    /// Represents the data for updating database. Contains the used datatype (table) as well as a flag giving the state of the object
    /// </summary>
    [DataContract(IsReference = true), KnownType("GetKnownTypes")]
    public class UpdateObject
    {
        /// <summary>
        /// Contains the object representing the datatype in which the object should be written to the database.
        /// </summary>
        [DataMember]
        public object Data;

        /// <summary>
        /// Helper method that returns the list of known types to the DataContractSerializer
        /// </summary>
        /// <returns>Return the array of known types to the DataContractSerializer</returns>
        public static Type[] GetKnownTypes()
        {
            // Add any types to include here.
            Type type = typeof(Typ);
            // Every type in the model assembly that implements IObjectWithChangeTracker is
            // registered, so new tracked entities become serializable in Data with no change here.
            List<Type> knownTypes = type.Assembly.GetTypes().Where(t => t.GetInterfaces().Contains(typeof(IObjectWithChangeTracker))).ToList();
            // Data is typed as object, so every concrete type sent through it must appear in this
            // list or serialization fails.
            knownTypes.Add(typeof(DataTable));
            knownTypes.Add(typeof(MaintenanceTaskListInfo));

            // Entity keys are added so that tracked entities carrying their keys can be
            // serialized.
            knownTypes.Add(typeof(System.Data.Entity.Core.EntityKey));
            knownTypes.Add(typeof(System.Data.Entity.Core.EntityKeyMember));
            return knownTypes.ToArray();
        }

        public UpdateObject()
        {

        }

        public UpdateObject(object Data)
        {
            this.Data = Data;
        }
    }

    /// <summary>
    /// Contains the response from the server after data are written to server
    /// </summary>
    [DataContract(IsReference = true)]
    [KnownType(typeof(List<ValidationError>))]
    public class UpdateResponse
    {
        /// <summary>
        /// Set by the Server:
        /// If the data were written to the database the UpdateObject contains the 
        /// updated objects from the database that maybe also changed before 
        /// ScreenLing retrieves the response. e.g. updated new ids set by the database
        /// </summary>
        [DataMember]
        public UpdateObject UpdatedData = null;
        /// <summary>
        /// Set by the server:
        /// The result of the update, called by getPdeData or writePdeData the result is Success or nothing
        /// When Called by writeAdministrationData, the result contains informations, if errors occured during the
        /// (sometimes) multiple writes
        /// </summary>
        [DataMember]
        public bool Successful = false;
        /// <summary>
        /// Set by the Server:
        ///  Contains the ValidationErrors thrown during the update process of writing data or getting it.
        /// </summary>
        [DataMember]
        public List<ValidationError> ErrorMessages = new List<ValidationError>();

        public UpdateResponse()
        {

        }

        /// <summary>
        /// singleError is always added, even when it is null, so the list then holds a null entry.
        /// </summary>
        public UpdateResponse(bool successful, UpdateObject updatedData, ValidationError singleError = null)
        {
            this.Successful = successful;
            this.UpdatedData = updatedData;
            this.ErrorMessages.Add(singleError);
        }

    }
    [DataContract(IsReference = true)]
    [KnownType(typeof(List<ValidationError>))]
    public class UpdateResponseList
    {
        /// <summary>
        /// Set by the Server:
        /// If the data were written to the database the UpdateObject contains the 
        /// updated objects from the database that maybe also changed before 
        /// ScreenLing retrieves the response. e.g. updated new ids set by the database
        /// </summary>
        [DataMember]
        public List<UpdateResponse> UpdatedDataList = null;
        /// <summary>
        /// Set by the server:
        /// The result of the update, called by getPdeData or writePdeData the result is Success or nothing
        /// When Called by writeAdministrationData, the result contains informations, if errors occured during the
        /// (sometimes) multiple writes
        /// </summary>
        [DataMember]
        public bool Successful = true;
        /// <summary>
        /// Set by the Server:
        ///  Contains the ValidationErrors thrown during the update process of writing data or getting it.
        /// </summary>
        [DataMember]
        public List<ValidationError> ErrorMessages = null;

        public UpdateResponseList()
        {
            UpdatedDataList = new List<UpdateResponse>();
            ErrorMessages = new List<ValidationError>();
        }

        /// <summary>
        /// The lists are taken as they are passed; passing null leaves the fields null, unlike the
        /// parameterless constructor.
        /// </summary>
        public UpdateResponseList(bool successful, List<UpdateResponse> updatedDataList, List<ValidationError> errorMessages)
        {
            this.Successful = successful;
            this.UpdatedDataList = updatedDataList;
            this.ErrorMessages = errorMessages;
        }

    }
    /// <summary>
    /// Represents the data for updating database. Contains the used datatype (table) as well as a flag giving the state of the object
    /// and realtionship between the two Update objects is also given.
    /// </summary>
    [DataContract(IsReference = true), KnownType("GetKnownTypes")]
    public class RelationshipObject
    {
        /// <summary>
        /// Contains the source object representing the datatype in which the object should be written to the database.
        /// </summary>
        [DataMember]
        public UpdateObject source;

        /// <summary>
        /// Contains the objectToAdd object representing the datatype in which the object should be written to the database.
        /// </summary>
        [DataMember]
        public UpdateObject objectToAdd;

        /// <summary>
        /// Contains the relationName within the datatype (table) as well as a flag giving the state of the object
        /// </summary>
        [DataMember]
        public String relationName;

        /// <summary>
        /// Contains the relationship state within the datatype (table) as well as a flag giving the state of the object
        /// </summary>
        [DataMember]
        public MappingState relationState;

        /// <summary>
        /// Helper method that returns the list of known types to the DataContractSerializer
        /// </summary>
        /// <returns>Return the array of known types to the DataContractSerializer</returns>
        public static Type[] GetKnownTypes()
        {
            // Add any types to include here.
            Type type = typeof(Typ);
            // This list does not include MaintenanceTaskListInfo or the EntityKey types, unlike
            // UpdateObject.GetKnownTypes.
            List<Type> knownTypes = type.Assembly.GetTypes().Where(t => t.GetInterfaces().Contains(typeof(IObjectWithChangeTracker))).ToList();
            knownTypes.Add(typeof(DataTable));
            return knownTypes.ToArray();
        }

        public RelationshipObject()
        {
        }

        /// <summary>
        /// A new relationship always starts in MappingState.ADD; use setRelationState to change it.
        /// </summary>
        public RelationshipObject(UpdateObject source, UpdateObject objectToAdd, String relationName)
        {
            this.source = source;
            this.objectToAdd = objectToAdd;
            this.relationName = relationName;
            this.relationState = MappingState.ADD;
        }

        public void setRelationState(MappingState relationState)
        {
            this.relationState = relationState;
        }
    }

    #endregion <Update-Object>
}
