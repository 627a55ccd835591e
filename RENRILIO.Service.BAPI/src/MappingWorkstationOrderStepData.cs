/*
 * Fills the "OrderStep" table of a caller-supplied DataSet with order steps that are assigned, or
 * not yet assigned, to a workstation. It also adds or removes one such assignment. Both fill
 * methods pass that table to a private reader that runs SQL over a new BAPIConnection and appends
 * rows to it, then merge it back and return the DataSet, or log and return null. Assignment
 * changes load the workstation and order step through the injected BAPIService, change the
 * workstation's Arbeitsgang collection and save it through the same service. Removals must first
 * pass the context's validation.
 */
using RENRILIO.Model.Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using RENRILIO.Service.BAPI.Utilities;

namespace RENRILIO.Service.BAPI
{
    public class MappingWorkstationOrderStepData : IDisposable
    {
        #region Constructor
        private BDEEntities _context = null;
        private BAPIService _bapiService = null;
        public MappingWorkstationOrderStepData(BDEEntities context, BAPIService bapiService)
        {
            _context = context;
            _bapiService = bapiService;
        }
        #endregion

        #region OrderStep Structure
        public DataSet fillOrderStepStructureForWorkstation(DataSet orderStepStructure, Int16 vttermNum)
        {
            try
            {
                // The DataSet must contain a table named "OrderStep"; if it does not, the
                // resulting exception is logged and null is returned.
                DataTable orderStepSourceTable = this.fillOrderStepsForWorkstation(orderStepStructure.Tables["OrderStep"], vttermNum);
                orderStepStructure.Tables["OrderStep"].Merge(orderStepSourceTable);
                return orderStepStructure;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Arbeitsplatz mit VTTermNum = " + Convert.ToString(vttermNum) + "Laden der Arbeitsgangliste fehlgeschlagen. - ", ex);
                return null;
            }
        }
        private DataTable fillOrderStepsForWorkstation(DataTable orderSteps, Int16 vttermNum)
        {
            try
            {
                // Lists the steps assigned to the workstation and marks as Standard the one equal
                // to the workstation's own ORDERSTEP. For example, with assigned steps 10 and 20
                // and a workstation ORDERSTEP of 20, Standard comes out as 0 and 1. Assignments
                // without an Arbeitsgang row are dropped by the inner join. Without an ORDER BY,
                // the row order is left to the database.
                String strSQL = "SELECT zwa.OrderStep, a.STEPNAME, case when zwa.OrderStep = w.ORDERSTEP then 1 else 0 end AS Standard " +
                                "FROM Zuordnung_Workstation_Arbeitsgang AS zwa " +
                                "JOIN WORKSTATION AS w ON zwa.VTTermNum = w.VTTERMNUM " +

                                "JOIN Arbeitsgang AS a " +
                                "ON zwa.OrderStep = a.ORDERSTEP " +

                                "WHERE zwa.VTTermNum = " + Convert.ToString(vttermNum);
                using (BAPIConnection conn = new BAPIConnection())
                {
                    SqlDataReader dr = conn.executeSQLReader(strSQL);

                    while (dr.Read())
                    {
                        DataRow _newRow = orderSteps.NewRow();

                        // Columns 0 and 1 both take the order step number as text.
                        _newRow[0] = DBNull.Value.Equals(dr["OrderStep"]) ? "0" : Convert.ToString(dr["OrderStep"]);
                        _newRow[1] = DBNull.Value.Equals(dr["OrderStep"]) ? "0" : Convert.ToString(dr["OrderStep"]);
                        _newRow[2] = DBNull.Value.Equals(dr["STEPNAME"]) ? "" : Convert.ToString(dr["STEPNAME"]);
                        // Standard is true only when it is non-NULL and 1.
                        _newRow[3] = !DBNull.Value.Equals(dr["Standard"]) && Convert.ToBoolean(dr["Standard"]);
                        // Column 4 is always "0" for rows built here.
                        _newRow[4] = "0";

                        //Arbeitsgang zur Grundtabelle hinzufügen
                        orderSteps.Rows.Add(_newRow);
                    }
                }

                return orderSteps;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region OrderStep Except Structure
        /// <summary>
        /// Lists the order steps not yet assigned to the workstation; with a null vttermNum, every
        /// order step is listed.
        /// </summary>
        public DataSet fillExceptOrderStepStructureForWorkstation(DataSet orderStepExceptStructure, Int16? vttermNum)
        {
            try
            {
                DataTable orderStepSourceTable = this.fillExceptOrderStepsForWorkstation(orderStepExceptStructure.Tables["OrderStep"], vttermNum);
                orderStepExceptStructure.Tables["OrderStep"].Merge(orderStepSourceTable);
                return orderStepExceptStructure;
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Arbeitsplatz mit VTTermNum = " + (vttermNum == null ? "" : Convert.ToString(vttermNum)) + "Laden der Auswahlarbeitsgangliste fehlgeschlagen. - ", ex);
                return null;
            }
        }
        private DataTable fillExceptOrderStepsForWorkstation(DataTable orderSteps, Int16? vttermNum)
        {
            try
            {
                String strSQL = "SELECT ORDERSTEP, STEPNAME FROM Arbeitsgang ";
                if (vttermNum != null)
                {
                    // The filter is appended only when a workstation is given, so the unfiltered
                    // query ends at the table name.
                    strSQL += "WHERE ORDERSTEP NOT IN (SELECT ORDERSTEP FROM Zuordnung_Workstation_Arbeitsgang WHERE VTTermNum = " + Convert.ToString(vttermNum) + ")";
                }
                using (BAPIConnection conn = new BAPIConnection())
                {
                    SqlDataReader dr = conn.executeSQLReader(strSQL);

                    while (dr.Read())
                    {
                        DataRow _newRow = orderSteps.NewRow();

                        // "OrderStep" finds the selected ORDERSTEP through the reader's
                        // case-insensitive fallback. Only columns 0 to 2 are set, and the other
                        // columns keep their defaults.
                        _newRow[0] = DBNull.Value.Equals(dr["OrderStep"]) ? "0" : Convert.ToString(dr["OrderStep"]);
                        _newRow[1] = DBNull.Value.Equals(dr["OrderStep"]) ? "0" : Convert.ToString(dr["OrderStep"]);
                        _newRow[2] = DBNull.Value.Equals(dr["STEPNAME"]) ? "" : Convert.ToString(dr["STEPNAME"]);

                        //Arbeitsgang zur Grundtabelle hinzufügen
                        orderSteps.Rows.Add(_newRow);
                    }
                }

                return orderSteps;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region OrderStep Mapping

        /// <summary>
        /// Adds an order step to, or removes it from, a workstation's assigned steps and saves the
        /// workstation.
        /// </summary>
        public UpdateResponse updateMappingWorkStationOrderStep(Int16 vttermNum, Int32 orderStepID, MappingState mappingState)
        {
            try
            {
                BDEWORKSTATION workstation = _bapiService.getWorkstation(vttermNum);
                Arbeitsgang orderStep = _bapiService.getOrderStep(orderStepID);

                // A MappingState other than ADD or REMOVE changes nothing, but the workstation is
                // still passed on to be saved.
                switch (mappingState)
                {
                    case MappingState.ADD:
                        workstation.Arbeitsgang.Add(orderStep);
                        workstation.MarkAsModified();
                        break;
                    case MappingState.REMOVE:
                        // A removal is checked before the collection changes. A failed check
                        // throws a ValidationException carrying the result, which the catch below
                        // logs and turns into the response, so the removal is not saved.
                        RENRILIO.Model.Shared.ValidationResult vr = _context.validateForMappingWorkstationOrderStep(workstation, orderStep);
                        if (!vr.IsValidated)
                        {
                            throw new RENRILIO.Model.Shared.ValidationException
                            {
                                Validation = vr
                            };
                        }
                        workstation.Arbeitsgang.Remove(orderStep);
                        workstation.MarkAsModified();
                        break;
                }

                // Callers get the service's update response. On any exception they get a response
                // built from that exception instead of a thrown error.
                return _bapiService.UpdateEntityBDE(new UpdateObject(workstation), true);
            }
            catch (Exception ex)
            {
                ServiceLog.Logging.Error("Arbeitsplatz mit VTTermNum = " + Convert.ToString(vttermNum) + ": Aktualisierung des Arbeitsgangs mit OrderStep = " + Convert.ToString(orderStepID) + " fehlgeschlagen. - ", ex);
                return _bapiService.CreateUpdateResponseByException(ex);
            }
        }
        #endregion

        /// <summary>
        /// Empty: neither the context nor the service passed to the constructor is disposed here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
