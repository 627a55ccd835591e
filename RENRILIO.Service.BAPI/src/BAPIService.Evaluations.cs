/*
 * Exposes service operations of a partial WCF service class that read evaluations, resource lists
 * and maintenance data, mostly by handing the contexts contextRM and contextBDE to short-lived
 * data helpers disposed by using blocks. The private constructor records the client session and
 * endpoint, builds both Entity Framework contexts from application settings and subscribes to
 * ContextSynchronizer's modification events. The channel Closing and Faulted handlers undo this by
 * dropping the contexts and unsubscribing. Entities modified by other service instances arrive
 * through those events and are queued per context. sync_modifiedEntities drains such a queue and
 * refreshes each entity the given context still tracks. Nested constant classes hold status and
 * type IDs, plus column positions and codes for the evaluation tables.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Data;
using System.ServiceModel;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Diagnostics;
using RENRILIO.Service.BAPI.Utilities;
using RENRILIO.Model.Shared;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Core.EntityClient;
using ServiceLog;
using System.ServiceModel.Channels;
using System.Data.Entity.Core.Objects;
using System.Windows.Forms;
using System.Data.Entity.Core.Metadata.Edm;

namespace RENRILIO.Service.BAPI
{
	public partial class BAPIService : IBAPIServiceBDE, IBAPIServiceRM, IBAPIService
	{
		//BEGIN_20180629

		public List<RENRILIO.Model.Shared.Mapping_DefOrderStep_Ressource> getArticleOrderStepResources(string articleID, int orderStepID, int callNumber, int rootResourceID)
		{
			// The helper is built per call and disposed by the using block, even when the query
			// throws; it receives both contextRM and this service instance.
			using (var data = new MappingArticleOrderStepResourceData(contextRM, this))
			{
				return data.getArticleOrderStepResources(articleID, orderStepID, callNumber, rootResourceID);
			}
		}

		/// <summary>
		/// Removes mappings matched by all four keys through the same per-call helper; there is no
		/// try/catch, so failures reach the caller as exceptions.
		/// </summary>
		public void deleteAllArticleOrderStepResources(string articleID, int orderStepID, int callNumber, int rootResourceID)
		{
			using (var data = new MappingArticleOrderStepResourceData(contextRM, this))
			{
				data.deleteAllArticleOrderStepResources(articleID, orderStepID, callNumber, rootResourceID);
			}
		}

		public bool useResourceMappingForDefOrderStep(string articleID, short orderStepID, short callNumber)
		{
			// Rebuilds contextBDE from settings before every call, so this query does not read
			// through entities cached by an earlier context. If rebuilding fails, the error is
			// only logged and contextBDE keeps whatever value the failed step left.
			this.SetUpEfContextBDE();
			// BEGIN_20181025
			using (var data = new ArticleData(contextBDE))
			{
				return data.useResourceMappingForDefOrderStep(articleID, orderStepID, callNumber);
			}
			// END_20181025
		}

		public List<int> getActiveResourcesForDefOrderStep(string articleID, short orderStepID, short callNumber)
		{
			// Unlike useResourceMappingForDefOrderStep, this method does not rebuild contextBDE,
			// so it reads through that context as it currently stands.
			using (var dataMapping = new MappingArticleOrderStepResourceData(contextRM, this))
			{
				// BEGIN_20181025
				using (var data = new ArticleData(contextBDE))
				{
					// Resolves the order step in the BDE context first; the RM mapping helper then
					// reads the active resources for that step, so this call needs both contexts.
					RENRILIO.Model.Shared.DefOrderStep defOrderStep = data.getMostSuitableDefOrderStep(articleID, orderStepID, callNumber);
					return dataMapping.getActiveResourcesForDefOrderStep(defOrderStep);
				}
				// END_20181025
			}
		}
		//END_20180629

		public DataTable fillMainResourceTableForSearch(DataTable mainResourceTable)
		{
			// ResourceData fills the caller's table and returns it; there is no try/catch, so
			// errors reach the caller.
			using (var data = new ResourceData(contextRM))
			{
				return data.fillMainResourceTableForSearch(mainResourceTable);
			}
		}

		//BEGIN_20130523
		public DateTime? GetLastChangesDate(int resourceID)
		{
			// This helper is given both contextRM and this service; the result is nullable and is
			// passed through unchanged.
			using (var data = new ReservationSentencesProductionData(this.contextRM, this))
			{
				return data.getLastChangesDate(resourceID);
			}
		}
		//END_20130523

		#region Auswertung Aktueller Status
		public UpdateResponse GetActualStateEvaluation(System.Data.DataTable evaluationTable, int resourceID, int categoryID)                    // categoryID ist (noch) nicht im Interface
		{
			try
			{
				// A resourceID of zero or below skips the evaluation and returns the caller's
				// table unchanged, still marked as a success. Any exception is logged and turned
				// into an error response rather than thrown.
				if (resourceID > 0)
				{
                    evaluationTable=this.createActualResourceStateEvaluation(evaluationTable, resourceID);
				}
				return new UpdateResponse(true, new UpdateObject(evaluationTable), null);
			}
			catch (Exception excep)
			{
				ServiceLog.Logging.Error("Laden der Aktuellen Status Auswertung fehlgeschlagen. - ", excep);
				return this.CreateUpdateResponseByException(excep);
			}
		}

		/// <summary>
		/// Runs the same evaluation as GetActualStateEvaluation but returns the bare table. On
		/// failure the error is only logged and the table reference passed in is returned.
		/// </summary>
		public System.Data.DataTable fillActualStateEvaluationTableForResource(System.Data.DataTable actualStateEvaluationTable, int resourceID)
		{
			try
			{
				if (resourceID > 0)
				{
				actualStateEvaluationTable = this.createActualResourceStateEvaluation(actualStateEvaluationTable, resourceID);
				}
				return actualStateEvaluationTable;
			}
			catch (Exception excep)
			{
				ServiceLog.Logging.Error("Laden der Aktuellen Status Auswertung fehlgeschlagen. - ", excep);
				return actualStateEvaluationTable;
			}
		}

        public DataSet fillActualResourceEvaluationStructure(System.Data.DataSet evaluationStructure, int resourceID)
        {
            try
            {
                if (resourceID > 0)
                {
                        // ActualResourceStateEvaluation receives this service and fills the whole
                        // DataSet for one resource; it is disposed before the set is returned.
                        using (var data = new ActualResourceStateEvaluation(this))
                        {
							evaluationStructure = data.fillActualResourceEvaluationStructureForResource(evaluationStructure, resourceID);
                        }
                }
                return evaluationStructure;
            }
            catch (Exception excep)
            {
                ServiceLog.Logging.Error("Laden der Aktuellen Status Auswertung fehlgeschlagen. - ", excep);
                return evaluationStructure;
            }
        }
		#endregion

		#region Auswertung Lebenslaufkarten
		public UpdateResponse GetLifetimeCardEvaluation(System.Data.DataTable evaluationTable, int resourceID, Boolean loadSubResources)
		{
			try
			{
				// loadSubResources is passed straight through, so the caller decides whether sub
				// resources enter the lifetime card.
				if (resourceID > 0)
				{
					evaluationTable = this.createLifetimeCardEvaluation(evaluationTable, resourceID, loadSubResources);
				}
				return new UpdateResponse(true, new UpdateObject(evaluationTable), null);
			}
			catch (Exception excep)
			{
				ServiceLog.Logging.Error("Laden der Lebenslaufkarten Auswertung fehlgeschlagen. - ", excep);
				return this.CreateUpdateResponseByException(excep);
			}
		}

		/// <summary>
		/// Mirrors GetLifetimeCardEvaluation without the UpdateResponse wrapper; errors are logged
		/// and the table reference passed in is returned.
		/// </summary>
		public System.Data.DataTable fillLifetimeCardEvaluationTable(System.Data.DataTable lifetimeCardEvaluationTable, int resourceID, Boolean loadSubResources)
		{
			try
			{
				if (resourceID > 0)
				{
				lifetimeCardEvaluationTable = this.createLifetimeCardEvaluation(lifetimeCardEvaluationTable, resourceID, loadSubResources);
				}
				return lifetimeCardEvaluationTable;
			}
			catch (Exception excep)
			{
				ServiceLog.Logging.Error("Laden der Lebenslaufkarten Auswertung fehlgeschlagen. - ", excep);
				return lifetimeCardEvaluationTable;
			}
		}
		#endregion

		#region Auswertung Buchungssatz Produktion
		public UpdateResponse GetReservationSentencesEvaluation(System.Data.DataTable evaluationTable, int resourceID)
		{
			try
			{
				if (resourceID > 0)
				{
					// Same guard and error handling as the other Get methods: no work for IDs of
					// zero or below, and exceptions become an error response.
					evaluationTable = this.createReservationSentencesEvaluation(evaluationTable, resourceID);
				}
				return new UpdateResponse(true, new UpdateObject(evaluationTable), null);
			}
			catch (Exception excep)
			{
				ServiceLog.Logging.Error("Laden der Buchungssatz Produktion Auswertung fehlgeschlagen. - ", excep);
				return this.CreateUpdateResponseByException(excep);
			}
		}

		public System.Data.DataTable fillReservationSentencesEvaluationTableForResource(System.Data.DataTable reservationSentencesEvaluationTable, int resourceID)
		{
			try
			{
				if (resourceID > 0)
				{
				// On a thrown exception this assignment is skipped, so the catch returns the
				// reference that came in.
				reservationSentencesEvaluationTable = this.createReservationSentencesEvaluation(reservationSentencesEvaluationTable, resourceID);
				}
				return reservationSentencesEvaluationTable;
			}
			catch (Exception excep)
			{
				ServiceLog.Logging.Error("Laden der Buchungssatz Produktion Auswertung fehlgeschlagen. - ", excep);
				return reservationSentencesEvaluationTable;
			}
		}
		#endregion

		#region Auswertung Ersatzteile
		public UpdateResponse GetSparePartEvaluation(System.Data.DataTable evaluationTable, int resourceID, Boolean loadSubResources, Boolean includeSummary)
		{
			try
			{
				if (resourceID > 0)
				{
					// Both flags are forwarded to createSparePartEvaluation, which decides whether
					// sub resources and a summary are included.
					evaluationTable = this.createSparePartEvaluation(evaluationTable, resourceID, loadSubResources, includeSummary);
				}
				return new UpdateResponse(true, new UpdateObject(evaluationTable), null);
			}
			catch (Exception excep)
			{
				ServiceLog.Logging.Error("Laden der Ersatzteil Auswertung fehlgeschlagen. - ", excep);
				return this.CreateUpdateResponseByException(excep);
			}
		}

		public System.Data.DataTable fillSparePartEvaluationTableForResource(System.Data.DataTable sparePartEvaluationTable, int resourceID, Boolean loadSubResources, Boolean includeSummary)
		{
			try
			{
				if (resourceID > 0)
				{
				// Same evaluation as GetSparePartEvaluation; only the failure path differs,
				// logging and returning the table passed in.
				sparePartEvaluationTable = this.createSparePartEvaluation(sparePartEvaluationTable, resourceID, loadSubResources, includeSummary);
				}
				return sparePartEvaluationTable;
			}
			catch (Exception excep)
			{
				ServiceLog.Logging.Error("Laden der Ersatzteil Auswertung fehlgeschlagen. - ", excep);
				return sparePartEvaluationTable;
			}
		}
		#endregion

        public List<ResourceInfo> GetResourceInfoList(string szResourceName)
        {
            try
            {
                // The name is resolved to an ID first. A null or empty name, or one that
                // GetResourceIDByName maps to zero or below, yields an empty list instead of an
                // error.
                if (!string.IsNullOrEmpty(szResourceName))
                {
                    int nResourceID = GetResourceIDByName(szResourceName);
                    if (nResourceID > 0)
                    {
                        return this.CreateActualResourceInfoList(null, nResourceID);
                    }
                }
                return new List<ResourceInfo>();
            }
            catch (Exception excep)
            {
                // Errors are logged and answered with an empty list as well.
                Logging.Error("Laden der Ressourceinfoliste fehlgeschlagen. - ", excep);
                return new List<ResourceInfo>();
            }
        }

        public List<ResourceInfo> GetAllResourceMaintenanceStates()
        {
            // Declared outside the try so the finally block can close it after a partial read or
            // an exception.
            SqlDataReader reader = null;
            List<ResourceInfo> resourceInfoList = new List<ResourceInfo>();
            try
            {
                // The derived table counts, per resource, the maintenance orders that have a
                // resource and whose status is not 4, 7 or 10 (CLOSED, CREATED and UNEDITED in
                // MaintenanceTaskState). The LEFT JOIN keeps resources without such orders and
                // gives them a NULL count.
                String strSQL = "SELECT r.ID, r.Name, ia.CountMaintenances " +
                                "FROM [RM].Ressource AS r " +
                                "LEFT JOIN " +
                                "(SELECT ID_Ressource, COUNT(ID) AS CountMaintenances " +
                                "FROM [RM.WARTUNG].Instandhaltungsauftrag " +
                                "WHERE ID_InstandhaltungsauftragsStatus <> 4 AND ID_InstandhaltungsauftragsStatus <> 7 AND ID_InstandhaltungsauftragsStatus <> 10 AND ID_Ressource IS NOT NULL " +
                                "GROUP BY ID_Ressource) " +
                                " AS ia ON ia.ID_Ressource = r.ID";
                using (var connection = new BAPIConnection())
                {
                    reader = connection.executeSQLReader(strSQL);
                    while (reader.Read() == true)
                    {
                        ResourceInfo item = new ResourceInfo();
                        // NULL columns fall back to "0" and an empty name instead of failing the
                        // conversion.
                        item.ID = DBNull.Value.Equals(reader["ID"]) ? "0" : Convert.ToString(reader["ID"]);
                        item.ResourceName = DBNull.Value.Equals(reader["Name"]) ? "" : Convert.ToString(reader["Name"]);
                        // Maps the count to a flag: NULL gives 0, a count of 3 gives 1 and a count
                        // of 0 gives 0. MaintenanceApplied is therefore true only when at least
                        // one counted order exists.
                        item.MaintenanceApplied = (DBNull.Value.Equals(reader["CountMaintenances"]) ? 0 : Convert.ToInt32(reader["CountMaintenances"]) > 0 ? 1 : 0) == 1;

                        resourceInfoList.Add(item);
                    }
                }
            }
            catch (Exception excep)
            {
                Logging.Error("Laden aller Instandhaltungsstatus fehlgeschlagen. - ", excep);
                // Rows read before the failure are discarded, so the caller receives either the
                // full list or an empty one.
                resourceInfoList = new List<ResourceInfo>();
            }
            finally
            {
                // Runs on every path, including when executeSQLReader succeeded but a later read
                // threw.
                if (reader != null)
                    reader.Close();
            }
            return resourceInfoList;
        }

        //BEGIN_20121210
        public List<ChosenResourceSetup> getChosenResouceSetups(int ID)
        {
            List<ChosenResourceSetup> chosenResouceSetups = new List<ChosenResourceSetup>();
            try
            {
                // The Count query runs first, and the list is loaded only when at least one setup
                // exists for the group; otherwise the empty list created above is returned.
                if (this.contextRM.ChosenResourceSetup.Where(crs => crs.ResourceGroupID == ID).Count() > 0)
                {                    
                    // Include loads each setup's Ressource navigation property in the same query,
                    // so it is populated without further lazy loading.
                    chosenResouceSetups = this.contextRM.ChosenResourceSetup.Where(crs => crs.ResourceGroupID == ID).Include(crs => crs.Ressource).ToList();
                }
            }
            catch (Exception excep)
            {
                // Errors are logged and the empty list is returned, because the assignment above
                // happens only after ToList succeeds.
                Logging.Error("getChosenResouceSetups fehlgeschlagen ", excep);
            }
            return chosenResouceSetups;
        }
        //END_20121210

		//BEGIN_20121109
		private string _Session = "";
		/// <summary>
		/// Filled with the endpoint address and port by SetClientInformation. In this file, like
		/// _Session, it is only read for log output.
		/// </summary>
		private string _ClientAddress = "";
		//END_20121109

		//BEGIN_20130523
		private BAPIService()
		{
			// Application.ProductVersion from Windows Forms supplies the version text for the log.
			Logging.Info("BAPIService Version: " + Application.ProductVersion);

			// The constructor must run inside a WCF operation, because SetClientInformation and
			// the channel subscriptions below read OperationContext.Current without a null check.
			this.SetClientInformation();
			ServiceLog.Logging.Info("Service gestartet am : " + DateTime.Now);
			this.PrintClientInformation();

			// contextRM is built before contextBDE. Both use the same provider connection string
			// from settings but different model metadata.
			this.SetUpEfContext(); //BEGIN_20121106
			this.SetUpEfContextBDE();

			// These subscriptions let changes raised by other instances reach this instance's
			// queues; Channel_Closing and Channel_Faulted remove them again.
			ContextSynchronizer.RMEntityModified += new syncEventHandler(sync_RMEntityModified);
			ContextSynchronizer.BDEEntityModified += new syncEventHandler(sync_BDEEntityModified);
            //BEGIN_20130913
            OperationContext.Current.Channel.Closing += new EventHandler(Channel_Closing);
            OperationContext.Current.Channel.Faulted += new EventHandler(Channel_Faulted);
            //END_20130913
		}

        /// <summary>
        /// Drops both contexts and unsubscribes. Removing works with a freshly created delegate,
        /// because delegates compare equal when they share the same target and method. GC.Collect
        /// then forces an immediate collection.
        /// </summary>
        private void Channel_Faulted(object sender, EventArgs e)
        {
            ServiceLog.Logging.Info("Channel Faulted");
            this.PrintClientInformation();
            this.contextRM = null;
            this.contextBDE = null;
            ContextSynchronizer.RMEntityModified -= new syncEventHandler(sync_RMEntityModified);
            ContextSynchronizer.BDEEntityModified -= new syncEventHandler(sync_BDEEntityModified);
            GC.Collect();
        }

        /// <summary>
        /// Performs the same cleanup as Channel_Faulted for a normal close. Once the contexts are
        /// null, a later sync_modifiedEntities call given one of them dequeues nothing.
        /// </summary>
        private void Channel_Closing(object sender, EventArgs e)
        {
            ServiceLog.Logging.Info("Channel closing");
            this.PrintClientInformation();
            this.contextRM = null;
            this.contextBDE = null;
            ContextSynchronizer.RMEntityModified -= new syncEventHandler(sync_RMEntityModified);
            ContextSynchronizer.BDEEntityModified -= new syncEventHandler(sync_BDEEntityModified);
            GC.Collect();
        }

        private void SetClientInformation()
        {
            // OperationContext.Current is dereferenced without a check, so this must run during an
            // operation.
            this._Session = OperationContext.Current.SessionId;

            MessageProperties messageProperties = OperationContext.Current.IncomingMessageProperties;
            // Reads the caller's endpoint from the incoming message properties; the stored text
            // has the form address:port.
            RemoteEndpointMessageProperty endpointProperty = messageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
            this._ClientAddress = endpointProperty.Address + ":" + endpointProperty.Port;
        }

        private void PrintClientInformation()
        {
            ServiceLog.Logging.Info("Session ID: " + this._Session);
            ServiceLog.Logging.Info("IP-Adresse des Clients: " + this._ClientAddress);
        }

        /// <summary>
        /// Only logs the end time and the client information. It runs on the finalizer thread at a
        /// time chosen by the garbage collector, so the logged time is when the object was
        /// finalized, not when the channel closed.
        /// </summary>
        ~BAPIService()
        {
            ServiceLog.Logging.Info("Service beendet am : " + DateTime.Now);
            this.PrintClientInformation();
        }
		//END_20130523

		//BEGIN_20121106
		private void SetUpEfContext()
		{
            try
            {
                // The EF connection string combines the model metadata from settings, the
                // SqlClient provider and the plain database connection string.
                System.Data.Entity.Core.EntityClient.EntityConnectionStringBuilder entityBuilder = new System.Data.Entity.Core.EntityClient.EntityConnectionStringBuilder();
                entityBuilder.Metadata = global::RENRILIO.Service.BAPI.Properties.Settings.Default.MetadataRM;
                entityBuilder.Provider = "System.Data.SqlClient";
                entityBuilder.ProviderConnectionString = global::RENRILIO.Service.BAPI.Properties.Settings.Default.ConnectionString;
                // If building the context throws, the error is logged with its stack trace and
                // contextRM keeps its previous value.
                this.contextRM = new MData_VollIte_Entities(entityBuilder.ToString());
            }
            catch (Exception excep)
            {
                string msg = excep.Message + " " + excep.StackTrace;
                ServiceLog.Logging.Error(msg);
            }
		}

        private void SetUpEfContextBDE()
        {
            try
            {
                System.Data.Entity.Core.EntityClient.EntityConnectionStringBuilder entityBuilder = new System.Data.Entity.Core.EntityClient.EntityConnectionStringBuilder();
                entityBuilder.Metadata = global::RENRILIO.Service.BAPI.Properties.Settings.Default.MetadataBDE;
                entityBuilder.Provider = "System.Data.SqlClient";
                entityBuilder.ProviderConnectionString = global::RENRILIO.Service.BAPI.Properties.Settings.Default.ConnectionString;
                this.contextBDE = new BDEEntities(entityBuilder.ToString());
 				// Runs a real query right after construction, so a bad connection or bad metadata
 				// fails here inside the try rather than at the first service call. By this point
 				// contextBDE has already been assigned.
 				List<CounterClasses> ccls = this.contextBDE.CounterClasses.Select(cc => cc).ToList();       
            }
            catch (Exception excep)
            {
                string msg = excep.Message + " " + excep.StackTrace;
                
                System.Data.Entity.Core.EntityClient.EntityConnectionStringBuilder entityBuilder = new System.Data.Entity.Core.EntityClient.EntityConnectionStringBuilder();
                entityBuilder.Metadata = global::RENRILIO.Service.BAPI.Properties.Settings.Default.MetadataBDE;
                entityBuilder.Provider = "System.Data.SqlClient";
                entityBuilder.ProviderConnectionString = global::RENRILIO.Service.BAPI.Properties.Settings.Default.ConnectionString;

                string mds = entityBuilder.ToString();
                string[] myStringParts = mds.Split(';');
                string partOne = myStringParts[2];
                string partTwo = myStringParts[3];
                partOne = partOne.Split('=')[2];
                partTwo = partTwo.Split('=')[1];
                ServiceLog.Logging.Error(msg);
            }
        }
		//END_20121106

		//BEGIN_20130924
		//fix error 404 during load of WSDL
		public void Dummy()
		{

		}
		//END_20130924

		//BEGIN_20130523
		void sync_BDEEntityModified(object sender, object entity)
		{
			// Changes raised by this same instance are ignored; only entities from other instances
			// are queued.
			if (sender == this)
				return;

			//BEGIN_20130704
			_modifiedBDE.Enqueue(entity);
			//END_20130704
		}

		/// <summary>
		/// Entities are queued rather than refreshed at once, because the event can be raised
		/// during another instance's call. The queue is drained later through sync_modifiedEntities
		/// with this instance's context.
		/// </summary>
		void sync_RMEntityModified(object sender, object entity)
		{
			if (sender == this)
				return;

			//BEGIN_20130704
			_modifiedRM.Enqueue(entity);

			//END_20130704
		}

		private void sync_modifiedEntities(ObjectContext ctx, ConcurrentQueue<object> modified)
		{
			object entity;
			// The loop stops when the queue is empty or when ctx is null; with a null context,
			// entries stay queued.
			while (ctx != null && modified.TryDequeue(out entity))
				sync_contextChange(ctx, entity);
		}

		private void sync_contextChange(ObjectContext ctx, object entity)
		{
			// Any failure here is swallowed by the empty catch, so one entity that cannot be
			// resolved does not stop the drain loop in sync_modifiedEntities.
			try
			{
				// Reads the conceptual-model container, so the entity's set can be looked up by
				// type name.
				EntityContainer container = ctx.MetadataWorkspace.GetEntityContainer(ctx.DefaultContainerName, DataSpace.CSpace);

				string className = entity.GetType().Name;
				// Matches the CLR class name against each entity set's element type name and takes
				// the first match. If the type has no set, First throws and that entity is
				// skipped.
				string entitySetName = container.BaseEntitySets.Where(meta => meta.ElementType.Name == className).Select(meta => meta.Name).First();

				// Builds the key from the entity's key values, so the lookup finds this context's
				// own tracked copy rather than the object that was passed in.
				EntityKey key = ctx.CreateEntityKey(entitySetName, entity);

				ObjectStateEntry stateEntry = null;

				if (ctx.ObjectStateManager.TryGetObjectStateEntry(key, out stateEntry))
				{
					if (stateEntry.State != System.Data.Entity.EntityState.Detached)
					{
						// StoreWins reloads the tracked copy from the database and overwrites its
						// current values, including unsaved local changes. Detached entries are
						// skipped because only tracked entities can be refreshed.
						ctx.Refresh(RefreshMode.StoreWins, stateEntry.Entity);
					}
				}
			}
			catch
			{
			}
		}
		//END_20130523	

        //BEGIN_20180302
        public double getCurrentIntervalValue(int maintenanceTaskID)
        {
            // A per-call MaintenanceTaskData on contextRM; there is no try/catch, so errors reach
            // the caller.
            using (var data = new MaintenanceTaskData(contextRM))
            {
                return data.getCurrentIntervalValue(maintenanceTaskID);
            }
        }

        public RENRILIO.Model.Shared.Instandhaltungsauftrag getPreviousMaintenanceTask(int maintenanceTaskID)
        {
            using (var data = new MaintenanceTaskData(contextRM))
            {
                return data.getPreviousMaintenanceTask(maintenanceTaskID);
            }
        }

        // ID-Werte von des Statuses Instandhaltungsauftrag
        public class MaintenanceTaskState
        {
            /// <summary>
            /// CLOSED, CREATED and UNEDITED are the three status IDs that the query in
            /// GetAllResourceMaintenanceStates leaves out of its open-order count.
            /// </summary>
            public const int CLOSED = 4;
            public const int IN_USE = 5;
            public const int FREE = 6;

            public const int CREATED = 7;
            public const int PREVIEW = 8;
            public const int ACTIVE = 9;

            public const int UNEDITED = 10;
        }
        // ID-Werte von Wartungsarten
        public class MachineCareType
        {
            public const int COUNT_INTERVAL = 1;
            public const int TIME_INTERVAL = 3;
            public const int RUNTIME = 8;
        }
        // END_20180302

        // ID-Werte von Instandhaltungsauftragsarten
        public class MaintenanceTaskType
        {
            public const int REPAIR = 1;
            public const int MACHINE_CARE = 2;
        }

        /// <summary>
        /// Holds a row's number and ID as strings, together with the number of sub rows that belong
        /// to it; the fields are set only by the constructor.
        /// </summary>
        private class RowDefinition
        {
            public RowDefinition(string szRowNumber, string szID, int nCountSubRows)
            {
                this.szRowNumber = szRowNumber;
                this.szID = szID;
                this.nCountSubRows = nCountSubRows;
            }

            public string szRowNumber;
            public string szID;
            public int nCountSubRows;
        }

        private class RSColumnNames
        {
            /// <summary>
            /// Column positions for the reservation sentences table, 0 to 11 in order. They are
            /// static readonly, so they are read at run time instead of being compiled into
            /// callers.
            /// </summary>
            public static readonly int ROW_NUMBER = 0;
            public static readonly int ID = 1;
            public static readonly int PARENT_ID = 2;
            public static readonly int MACHINE = 3;
            public static readonly int START_DATE = 4;
            public static readonly int END_DATE = 5;
            public static readonly int RIGGING_TIME = 6;
            public static readonly int PRODUCTION_TIME = 7;
            public static readonly int FALIURE_TIME = 8;
            public static readonly int FAILURE_TIME_TOOL = 9;
            public static readonly int TOTAL_PIECES = 10;
            public static readonly int TOTAL_CYCLES = 11;
        }

        private class ASColumnNames
        {
            /// <summary>
            /// Column positions for the actual state table: 6 to 11 hold totals and remaining
            /// values, and 12 holds the maintenance flag.
            /// </summary>
            public static readonly int ROW_NUMBER = 0;
            public static readonly int ID = 1;
            public static readonly int PARENT_ID = 2;
            public static readonly int RESOURCE = 3;
            public static readonly int STATE = 4;
            public static readonly int ACTUAL_PLACE = 5;

            public static readonly int TOTAL_PIECES = 6;
            public static readonly int TOTAL_CYCLES = 7;
            public static readonly int TOTAL_RUNTIME = 8;
            public static readonly int REMAINING_PIECES = 9;
            public static readonly int REMAINING_CYCLES = 10;
            public static readonly int REMAINING_RUNTIME = 11;
            public static readonly int MAINTENANCE_APPLIED = 12;
        }

        private class LTCColumnNames
        {
            /// <summary>
            /// Lifetime card column positions 0 to 24: 15 to 19 hold maintenance task data and 20
            /// to 24 hold tool making data.
            /// </summary>
            public static readonly int ROW_NUMBER = 0;
            public static readonly int SORT = 1;
            public static readonly int SORT_INDEX = 2;
            public static readonly int ID = 3;
            public static readonly int PARENT_ID = 4;
            public static readonly int SUBRESOURCE = 5;
            public static readonly int RESOURCE_DATE = 6;
            public static readonly int RESOURCE_NAME = 7;
            public static readonly int RESOURCE_ORDERNUM = 8;
            public static readonly int RESOURCE_STATE = 9;
            public static readonly int RESOURCE_PLANNING_PIECES = 10;
            public static readonly int RESOURCE_TOTAL_PIECES = 11;
            public static readonly int RESOURCE_TOTAL_CYCLES = 12;
            public static readonly int RESOURCE_TOTAL_RUNTIME = 13;
            public static readonly int RESOURCE_SHORTCUT = 14;

            public static readonly int MAINTENANCE_TASK_NAME = 15;
            public static readonly int MAINTENANCE_TASK_COMMENT = 16;
            public static readonly int MAINTENANCE_TASK_VALUE = 17;
            public static readonly int MAINTENANCE_TASK_CONTROL = 18;
            public static readonly int MAINTENANCE_TASK_USER = 19;

            public static readonly int TOOL_MAKING_STATE = 20;
            public static readonly int TOOL_MAKING_COMMENT = 21;
            public static readonly int TOOL_MAKING_SPARE_PARTS = 22;
            public static readonly int TOOL_MAKING_MATERIAL = 23;
            public static readonly int TOOL_MAKING_USER = 24;
        }

        private class LTCIDValues
        {
            /// <summary>
            /// Each value is a distinct single letter, so one character tells the row kinds apart.
            /// </summary>
            public const string MAINTENANCE_TASK = "W";
            public const string MAINTENANCE_ACTION = "M";
            public const string STATE_CHANGE = "S";
            public const string SPARE_PART = "E";

            public const string RESOURCE_SUMMARY = "R";

            //BEGIN_20121107
            public const string ORDER_CHANGE = "O";
            //END_20121107
        }

        private class LTCSortIndex
        {
            /// <summary>
            /// SUMMARY_ROW is 99, well above the other indexes 1 to 5, so an ascending sort by this
            /// index places summary rows after every other row.
            /// </summary>
            public static readonly int STATUS = 1;            
            public static readonly int PRODUCTION = 2;
            public static readonly int BREAKREASON_TOOL = 3;
            public static readonly int MAINTENANCE = 4;
            public static readonly int MAINTENANCE_ACTION = 5;
            public static readonly int SUMMARY_ROW = 99;
        }

        private class OrderInfoColumnNames
        {
            /// <summary>
            /// The values are camelCase field names; END_FIELD's value is finish rather than end.
            /// </summary>
            public const string START_FIELD = "start";
            public const string END_FIELD = "finish";
            public const string PIECE_FIELD = "pieces";
            public const string CYCLE_FIELD = "cycles";
            public const string ORDER_FIELD = "orderNumber";
            public const string PIECE_STEP_FIELD = "pieceStep";
            public const string PRODUCTION_TIME_FIELD = "productionTime";
            public const string RESOURCE_NAME_FIELD = "resourceName";
            public const string TOTAL_PIECES_FIELD = "totalPieces";
            public const string TOTAL_CYCLES_FIELD = "totalCycles";
        }

        private class ResourceStateIDs
        {
            /// <summary>
            /// These resource state IDs are separate from MaintenanceTaskState, where FREE is 6
            /// rather than 1.
            /// </summary>
            public const int FREE = 1;
            public const int BUSY = 2;
        }

        private class SPColumnNames
        {
            /// <summary>
            /// Spare part column positions 0 to 14: 4 to 9 describe the resource and 10 to 14 the
            /// spare part entry.
            /// </summary>
            public static readonly int ROW_NUMBER = 0;
            public static readonly int SORT = 1;
            public static readonly int ID = 2;
            public static readonly int PARENT_ID = 3;

            public static readonly int RESOURCE_DATE = 4;
            public static readonly int RESOURCE_NAME = 5;
            public static readonly int RESOURCE_SHORTCUT = 6;
            public static readonly int RESOURCE_TOTAL_PIECES = 7;
            public static readonly int RESOURCE_TOTAL_CYCLES = 8;
            public static readonly int RESOURCE_TOTAL_RUNTIME = 9;

            public static readonly int SPARE_PART_PIECES = 10;
            public static readonly int SPARE_PART_NUMBER = 11;
            public static readonly int SPARE_PART_NAME = 12;
            public static readonly int SPARE_PART_ACTION = 13;
            public static readonly int SPARE_PART_USER = 14;        
        }
    }
}
