/*
 * Builds a tree of accounting records (orders, order steps, workstations, charge consumptions and
 * users) into a DataTable the caller passes in, and also reads, creates and exports those records.
 * Tree building runs SQL through BAPIConnection and adds one row per node. Each row holds its own
 * key in StructureID and its parent's key in IDPara, and insertRow accepts a row only when its
 * parent is already present exactly once, so the five add-steps must run in their fixed order. The
 * user list, the workstation list and the multi-user flag are reloaded at the start of each fill
 * and used for display names and filtering. Record lookups go through the entity context, while
 * creating and exporting records is handed to COM objects created by ProgID.
 */
using RENRILIO.Model.Shared;
using RENRILIO.Service.BAPI.Utilities;
using ServiceLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
namespace RENRILIO.Service.BAPI
{
    /// <summary>
    /// The entity context and BAPI service come from the caller; Dispose does not release them.
    /// </summary>
    public class AccountingRecordData : IDisposable
    {
        #region Constants

        /// <summary>
        /// Passed to Init_DB_Connection before every COM call in generateAccountingRecords,
        /// exportAccountingRecords and exportErrorAccountingRecords.
        /// </summary>
        private const string CONNECTION_STRING = "Provider=MSDASQL;Persist Security Info=False;User ID=<user>;Password=<password>;Data Source= MDataSQL;Connect Timeout=15";

        #endregion

        #region Variablen, Konstrukor

        private BDEEntities _context = null;
        private BAPIService _bapiService = null;
        /// <summary>
        /// Replaced with a full copy of the Benutzer set at the start of each fill; getUserName
        /// searches this in-memory copy, so names reflect the database at that moment.
        /// </summary>
        private List<Benutzer> _users = new List<Benutzer>();
        /// <summary>
        /// Reloaded from WORKSTATION on each fill and searched by getWorkstationName.
        /// </summary>
        private List<BDEWORKSTATION> _workstations = new List<BDEWORKSTATION>();
        /// <summary>
        /// Set on each fill from parameter MoreUser/Aktive; when true, workstation and
        /// charge-consumption rows with a terminal number of 0 or less are left out.
        /// </summary>
        private bool _useMultiUser = false;
        public AccountingRecordData(BDEEntities context, BAPIService bapiService)
        {
            _context = context;
            _bapiService = bapiService;

            // The lists stay empty and the flag stays false until
            // fillAccountingRecordChoiceTreeForOrder loads them, so the helpers that read them
            // give correct results only within that call.
            _users = new List<Benutzer>();
            _workstations = new List<BDEWORKSTATION>();
            _useMultiUser = false;
        }

        #endregion

        /// <summary>
        /// Adds tree rows for the order numbers in orderID and returns the same table. Several
        /// numbers are separated by "','", the format getOrdersForUserAsString produces. The table
        /// must already have the columns ID, StructureID, ParentStructureID, IDPara, StructureText,
        /// OrderNum, OrderStep, CallNum, VTTermNum and UserID. A negative userID removes the user
        /// filter. On any failure the error is logged and null is returned, and rows added before
        /// the failure stay in the table.
        /// </summary>
        public DataTable fillAccountingRecordChoiceTreeForOrder(DataTable dataTable, string orderID, int userID)
        {
            try
            {
                _users = _context.Benutzer.Select(u => u).ToList();
                _workstations = _context.WORKSTATION.Select(ws => ws).ToList();

                // Only the exact string "1" turns multi-user mode on; any other value, including
                // the default "0", leaves it off.
                _useMultiUser = _bapiService.getParameterValue("MoreUser", "Aktive", "0") == "1" ? true : false;
                // The order matters because each step's rows name a parent key that an earlier
                // step must have added, or insertRow drops them. Orders come first, then steps
                // under orders and workstations under steps, and finally charge consumptions and
                // users under workstations.
                addOrderRows(dataTable, orderID);
                addOrderStepRows(dataTable, orderID);
                addWorkstationRows(dataTable, orderID, userID);
                addChargeConsumptionRows(dataTable, orderID);
                addUserRows(dataTable, orderID, userID);
                return dataTable;
            }
            catch (Exception ex)
            {
                Logging.Error("Laden des Buchungssatz-Baumes fehlgeschlagen. - ", ex);
                return null;
            }
        }

        #region Order-Methoden

        /// <summary>
        /// Die gefundenen Order werden der DataTable als neue DataRow hinzugefügt.
        /// </summary>
        /// <param name="dataTable">ein DataTable-Objekt</param>
        /// <param name="orderID">der  Order</param>
        private void addOrderRows(DataTable dataTable, string orderID)
        {
            // DISTINCT gives one row per order number. Order rows are roots and are added without
            // going through insertRow.
            string orderSQL = @"SELECT DISTINCT ORDERNUM FROM PLANDATA WHERE ORDERNUM IN (" + toOrderNumList(orderID) + ")";
            using (BAPIConnection bapiConnection = new BAPIConnection())
            {
                SqlDataReader orderReader = bapiConnection.executeSQLReader(orderSQL);
                while (orderReader.Read())
                    createAndAddOrderRow(dataTable, orderReader);
            }

        }

        /// <summary>
        /// Die durch "','" getrennten Auftragsnummern werden als Liste von SQL-Zeichenkettenliteralen zurückgeliefert.
        /// </summary>
        /// <param name="orderID">die Auftragsnummern</param>
        /// <returns></returns>
        private static string toOrderNumList(string orderID)
        {
            // Example: "A1','B2" splits into A1 and B2 and returns "'A1','B2'". A number O'K
            // becomes 'O''K' because each single quote is doubled. Null or empty input yields
            // "''", which matches only an empty ORDERNUM.
            string[] orderNums = (orderID ?? String.Empty).Split(new string[] { "','" }, StringSplitOptions.None);
            return "'" + String.Join("','", orderNums.Select(o => o.Replace("'", "''"))) + "'";
        }

        /// <summary>
        /// Die Zeile wird erstellt und dann zum Datatable hinzugefügt.
        /// </summary>
        /// <param name="dataTable">ein DataTable-Objekt</param>
        /// <param name="reader">ein Reader, um die Daten des SQL-Query zu holen</param>
        private void createAndAddOrderRow(DataTable dataTable, SqlDataReader reader)
        {
            DataRow newRow = dataTable.NewRow();
            // ID is the row count before the add, so IDs run 0, 1, 2 in insertion order as long as
            // no rows are removed.
            newRow["ID"] = dataTable.Rows.Count;
            // For roots, StructureID and ParentStructureID are both "O#" plus the number and
            // IDPara is empty. Example: ORDERNUM 4711 gives "O#4711".
            newRow["StructureID"] = reader["ORDERNUM"].Equals(DBNull.Value) ? String.Empty : "O#" + Convert.ToString(reader["ORDERNUM"]);
            newRow["ParentStructureID"] = reader["ORDERNUM"].Equals(DBNull.Value) ? String.Empty : "O#" + Convert.ToString(reader["ORDERNUM"]);
            newRow["IDPara"] = String.Empty;
            newRow["StructureText"] = reader["ORDERNUM"].Equals(DBNull.Value) ? String.Empty : Convert.ToString(reader["ORDERNUM"]);
            newRow["OrderNum"] = reader["ORDERNUM"].Equals(DBNull.Value) ? String.Empty : Convert.ToString(reader["ORDERNUM"]);

            // Because order rows bypass insertRow, filling a table that already holds the same
            // order adds a second root with the same key. insertRow's exactly-one parent test then
            // fails for every child of that order.
            dataTable.Rows.Add(newRow);
        }

        #endregion

        #region OrderStep-Methoden

        /// <summary>
        /// Die gefundenen Arbeitsgänge werden der DataTable als neue DataRow hinzugefügt.
        /// </summary>
        /// <param name="dataTable">ein DataTable-Objekt</param>
        /// <param name="orderID">die OrderID</param>
        private void addOrderStepRows(DataTable dataTable, string orderID)
        {
            // The join with Arbeitsgang supplies the step name; a plan row without a matching
            // Arbeitsgang entry produces no step row.
            string orderStepSQL = @"SELECT DISTINCT p.ORDERNUM, p.ORDERSTEP, p.CALLNUM, arg.STEPNAME FROM PLANDATA AS p JOIN Arbeitsgang AS arg ON p.OrderStep = arg.ORDERSTEP WHERE p.ORDERNUM IN (" + toOrderNumList(orderID) + ")";
            using (BAPIConnection bapiConnection = new BAPIConnection())
            {
                SqlDataReader orderStepReader = bapiConnection.executeSQLReader(orderStepSQL);
                while (orderStepReader.Read())
                    createAndAddOrderStepRow(dataTable, orderStepReader);
            }
        }

        /// <summary>
        /// Die Zeile wird erstellt und dann zum Datatable hinzugefügt.
        /// </summary>
        /// <param name="dataTable">ein DataTable-Objekt</param>
        /// <param name="reader">reader">ein Reader, um die Daten des SQL-Query zu holen</param>
        private void createAndAddOrderStepRow(DataTable dataTable, SqlDataReader reader)
        {
            // Example: ORDERSTEP 10, CALLNUM 2, ORDERNUM 4711 gives "OS#10#2#4711", whose parent
            // key is "O#4711".
            string orderStepID = "OS#" + getOrderStepID(reader);
            string orderID = reader["ORDERNUM"].Equals(DBNull.Value) ? String.Empty : "O#" + Convert.ToString(reader["ORDERNUM"]);
            DataRow newRow = dataTable.NewRow();
            newRow["ID"] = dataTable.Rows.Count;
            newRow["StructureID"] = orderStepID;
            newRow["ParentStructureID"] = orderStepID;
            newRow["IDPara"] = orderID;
            newRow["StructureText"] = getOrderStepString(reader);
            newRow["OrderNum"] = reader["ORDERNUM"].Equals(DBNull.Value) ? String.Empty : Convert.ToString(reader["ORDERNUM"]);
            newRow["OrderStep"] = reader["ORDERSTEP"].Equals(DBNull.Value) ? String.Empty : Convert.ToString(reader["ORDERSTEP"]);
            newRow["CallNum"] = reader["CALLNUM"].Equals(DBNull.Value) ? String.Empty : Convert.ToString(reader["CALLNUM"]);
            insertRow(dataTable, newRow);
        }

        /// <summary>
        /// Die eindeutige Arbeitsgangs-ID wird aus den übergebenen Daten zurückgeliefert.
        /// </summary>
        /// <param name="reader">ein Reader, um die Daten des SQL-Query zu holen</param>
        /// <returns></returns>
        private string getOrderStepID(SqlDataReader reader)
        {
            // Null columns become empty strings, so a step with a null CALLNUM yields "10##4711".
            // Every query feeding this helper must return columns named ORDERSTEP, CALLNUM and
            // ORDERNUM, which is why the BS and BS_USER queries alias CALLINDEX as ORDERSTEP.
            string orderStep = reader["ORDERSTEP"].Equals(DBNull.Value) ? String.Empty : Convert.ToString(reader["ORDERSTEP"]);
            string callNum = reader["CALLNUM"].Equals(DBNull.Value) ? String.Empty : Convert.ToString(reader["CALLNUM"]);
            string orderNum = reader["ORDERNUM"].Equals(DBNull.Value) ? String.Empty : Convert.ToString(reader["ORDERNUM"]);
            return orderStep + "#" + callNum + "#" + orderNum;
        }

        /// <summary>
        /// Die eindeutige Arbeitsgangs-Bezeichnung wird aus den übergebenen Daten zurückgeliefert.
        /// </summary>
        /// <param name="reader">ein Reader, um die Daten des SQL-Query zu holen</param>
        /// <returns></returns>
        private string getOrderStepString(SqlDataReader reader)
        {
            string orderStepString = reader["STEPNAME"].Equals(DBNull.Value) ? String.Empty : Convert.ToString(reader["STEPNAME"]);
            string callNum = reader["CALLNUM"].Equals(DBNull.Value) ? String.Empty : Convert.ToString(reader["CALLNUM"]);
            // Example: STEPNAME "Saw" and CALLNUM 2 give "Saw / 2"; a null step name gives " / 2".
            return orderStepString + " / " + callNum;
        }

        /// <summary>
        /// Die neue Zeile wird der Tabelle hinzugefügt, wenn die ID der übergeordneten Zeile eindeutig ist.
        /// </summary>
        /// <param name="dataTable">ein DataTable-Objekt</param>
        /// <param name="dataRow">eine Zeile</param>
        private void insertRow(DataTable dataTable, DataRow dataRow)
        {
            // uniqueParent is true when exactly one existing row has the new row's IDPara as its
            // StructureID. uniqueRow is true when the new row's own key is already present once,
            // because ParentStructureID always equals StructureID in the rows built here.
            bool uniqueParent = dataTable.AsEnumerable().Where(dt => dt.Field<string>("StructureID") == Convert.ToString(dataRow["IDPara"])).Count() == 1;
            bool uniqueRow = dataTable.AsEnumerable().Where(dt => dt.Field<string>("StructureID") == Convert.ToString(dataRow["ParentStructureID"])).Count() == 1;

            // The row is added only if its parent exists and its key does not yet exist. Several
            // source rows that map to the same key (for example, one workstation booked by several
            // users) therefore yield one node. A row whose parent is missing is skipped without
            // notice, and so are its later children.
            if (uniqueParent && !uniqueRow)
                dataTable.Rows.Add(dataRow);
        }

        #endregion
        
        #region Workstation-Methoden

        /// <summary>
        /// Die gefundenen Arbeitsplätze (Arbeitsplatz-Buchungen) werden der DataTable als neue DataRow hinzugefügt.
        /// </summary>
        /// <param name="dataTable">ein DataTable-Objekt</param>
        /// <param name="orderID">die OrderID</param>
        /// <param name="userID">die UserID</param>
        private void addWorkstationRows(DataTable dataTable, string orderID, int userID)
        {
            // A negative userID matches every USERID above -3. Any other value, including 0,
            // matches that exact USERID; for example, userID 5 gives "USERID = 5".
            string userIDString = userID < 0 ? "USERID > -3" : "USERID = " + Convert.ToString(userID);
            // Because USERID is part of the DISTINCT, a workstation appears once per user here;
            // insertRow collapses these rows because the workstation key leaves out the user.
            string querySQL = @"SELECT DISTINCT ORDERNUM, CALLINDEX AS ORDERSTEP, CALLNUM, VTTERMNUM, USERID FROM BS WHERE ORDERNUM IN (" + toOrderNumList(orderID) + ") AND " + userIDString;
            using (BAPIConnection bapiConnection = new BAPIConnection())
            {
                SqlDataReader queryReader = bapiConnection.executeSQLReader(querySQL);
                while (queryReader.Read())
                    createAndAddWorkstationRow(dataTable, queryReader);
            }
        }

        /// <summary>
        /// Die Zeile wird erstellt und dann zum Datatable hinzugefügt.
        /// </summary>
        /// <param name="dataTable">ein DataTable-Objekt</param>
        /// <param name="reader">reader">ein Reader, um die Daten des SQL-Query zu holen</param>
        private void createAndAddWorkstationRow(DataTable dataTable, SqlDataReader reader)
        {
            //  Ist der VTTermNum 0, handelt es sich um unfertige Buchungsätze, welche nicht angezeigt werden.
            // Ist der VTTermNum 0, handelt es sich um einen Benutzer der sich noch einloggen muss.
            short vttermNum = reader["VTTERMNUM"].Equals(DBNull.Value) ? Convert.ToInt16(0) : Convert.ToInt16(reader["VTTERMNUM"]);
            // The parent is the order-step key built from CALLINDEX (read as ORDERSTEP), so a
            // booking shows only if addOrderStepRows added a step with the same step, call number
            // and order.
            string orderStepID = "OS#" + getOrderStepID(reader);
            // Example: VTTERMNUM 3 with step key "10#2#4711" gives "WS#3#10#2#4711"; a null
            // VTTERMNUM is treated as 0, giving "WS#0#10#2#4711".
            string workstationID = "WS#" + Convert.ToString(vttermNum) + "#" + getOrderStepID(reader);

            // In multi-user mode, terminal numbers of 0 or less are skipped; otherwise every
            // terminal number, including 0, gets a row.
            if (vttermNum > 0 || !_useMultiUser)
            {
                DataRow newRow = dataTable.NewRow();
                newRow["ID"] = dataTable.Rows.Count;
                newRow["StructureID"] = workstationID;
                newRow["ParentStructureID"] = workstationID;
                newRow["IDPara"] = orderStepID;
                newRow["StructureText"] = getWorkstationName(vttermNum);
                newRow["OrderNum"] = reader["ORDERNUM"].Equals(DBNull.Value) ? String.Empty : Convert.ToString(reader["ORDERNUM"]);
                newRow["OrderStep"] = reader["ORDERSTEP"].Equals(DBNull.Value) ? String.Empty : Convert.ToString(reader["ORDERSTEP"]);
                newRow["CallNum"] = reader["CALLNUM"].Equals(DBNull.Value) ? String.Empty : Convert.ToString(reader["CALLNUM"]);
                newRow["VTTermNum"] = Convert.ToString(vttermNum);
                insertRow(dataTable, newRow);
            }
        }

        /// <summary>
        /// Für einen VTTermNum wird der Workstation-Name zurückgeliefert.
        /// </summary>
        /// <param name="vttermNum">der virtuelle Terminal Nummer</param>
        /// <returns></returns>
        private string getWorkstationName(short vttermNum)
        {
            var item = _workstations.Where(ws => ws.VTTERMNUM == vttermNum).FirstOrDefault();
            // An unknown terminal number is shown with the fixed text "KeineMaschine".
            return item != null ? item.STATIONNAME : "KeineMaschine";
        }

        #endregion
        
        #region ChargeConsumption-Methoden

        /// <summary>
        /// Die gefundenen Chargenverbräuche (Chargenverbrauchs-Buchungen) werden der DataTable als neue DataRow hinzugefügt.
        /// </summary>
        /// <param name="dataTable">ein DataTable-Objekt</param>
        /// <param name="orderID">die OrderID</param>
        private void addChargeConsumptionRows(DataTable dataTable, string orderID)
        {
            // There is no order filter, so all consumption bookings are read, and those of other
            // orders are discarded by insertRow because their workstation parent is absent. The
            // column is selected as VTTermNum but read as VTTERMNUM; SqlDataReader's name lookup
            // falls back to a case-insensitive match, so the read still finds it.
            string querySQL = @"SELECT DISTINCT ORDERNUM, ORDERSTEP, CALLNUM, VTTermNum FROM BS_Consumption";
            using (BAPIConnection bapiConnection = new BAPIConnection())
            {
                SqlDataReader queryReader = bapiConnection.executeSQLReader(querySQL);
                while (queryReader.Read())
                    createAndAddChargeConsumptionRow(dataTable, queryReader);
            }
        }

        /// <summary>
        /// Die Zeile wird erstellt und dann zum Datatable hinzugefügt.
        /// </summary>
        /// <param name="dataTable">ein DataTable-Objekt</param>
        /// <param name="reader">reader">ein Reader, um die Daten des SQL-Query zu holen</param>
        private void createAndAddChargeConsumptionRow(DataTable dataTable, SqlDataReader reader)
        {
            //  Ist der VTTermNum 0, handelt es sich um unfertige Buchungsätze, welche nicht angezeigt werden.
            // Ist der VTTermNum 0, handelt es sich um einen Benutzer der sich noch einloggen muss.
            short vttermNum = reader["VTTERMNUM"].Equals(DBNull.Value) ? Convert.ToInt16(0) : Convert.ToInt16(reader["VTTERMNUM"]);
            // The parent is the workstation key of the same terminal and step, so a consumption
            // node appears only under a workstation row that addWorkstationRows already added.
            // Example: "C#3#10#2#4711" under "WS#3#10#2#4711".
            string workstationID = "WS#" + Convert.ToString(vttermNum) + "#" + getOrderStepID(reader);
            string chargeConsumptionID = "C#" + Convert.ToString(vttermNum) + "#" + getOrderStepID(reader);

            if (vttermNum > 0 || !_useMultiUser)
            {
                DataRow newRow = dataTable.NewRow();
                newRow["ID"] = dataTable.Rows.Count;
                newRow["StructureID"] = chargeConsumptionID;
                newRow["ParentStructureID"] = chargeConsumptionID;
                newRow["IDPara"] = workstationID;
                // Every consumption node carries the same fixed text; the node's identity lies
                // only in its key.
                newRow["StructureText"] = "ChargeConsumption";
                newRow["OrderNum"] = reader["ORDERNUM"].Equals(DBNull.Value) ? String.Empty : Convert.ToString(reader["ORDERNUM"]);
                newRow["OrderStep"] = reader["ORDERSTEP"].Equals(DBNull.Value) ? String.Empty : Convert.ToString(reader["ORDERSTEP"]);
                newRow["CallNum"] = reader["CALLNUM"].Equals(DBNull.Value) ? String.Empty : Convert.ToString(reader["CALLNUM"]);
                newRow["VTTermNum"] = Convert.ToString(vttermNum);
                insertRow(dataTable, newRow);
            }
        }

        #endregion

        #region User-Methoden

        /// <summary>
        /// Die gefundenen Benutzer (Benutzer-Buchungen) werden der DataTable als neue DataRow hinzugefügt.
        /// </summary>
        /// <param name="dataTable">ein DataTable-Objekt</param>
        /// <param name="orderID">die OrderID</param>
        /// <param name="userID">die UserID</param>
        private void addUserRows(DataTable dataTable, string orderID, int userID)
        {
            // Same user filter as in addWorkstationRows: a negative userID matches all USERID
            // values above -3.
            string userIDString = userID < 0 ? "USERID > -3" : "USERID = " + Convert.ToString(userID);
            // BS_USER is read like BS, with CALLINDEX aliased as ORDERSTEP so getOrderStepID can
            // build the step part of the key.
            string querySQL = @"SELECT DISTINCT ORDERNUM, CALLINDEX AS ORDERSTEP, CALLNUM, VTTERMNUM, USERID FROM BS_USER " +
                @" WHERE ORDERNUM IN (" + toOrderNumList(orderID) + ") AND " + userIDString;
            using (BAPIConnection bapiConnection = new BAPIConnection())
            {
                SqlDataReader queryReader = bapiConnection.executeSQLReader(querySQL);
                while (queryReader.Read())
                    createAndAddUserRow(dataTable, queryReader);
            }

        }

        /// <summary>
        /// Die Zeile wird erstellt und dann zum Datatable hinzugefügt.
        /// </summary>
        /// <param name="dataTable">ein DataTable-Objekt</param>
        /// <param name="reader">reader">ein Reader, um die Daten des SQL-Query zu holen</param>
        private void createAndAddUserRow(DataTable dataTable, SqlDataReader reader)
        {
            // Ist der VTTermNum 0, handelt es sich um unfertige Buchungsätze, welche nicht angezeigt werden.
            short vttermNum = reader["VTTERMNUM"].Equals(DBNull.Value) ? Convert.ToInt16(0) : Convert.ToInt16(reader["VTTERMNUM"]);
            // A null USERID becomes 0, and rows whose user is 0 or negative are not shown.
            int userID = reader["USERID"].Equals(DBNull.Value) ? 0 : Convert.ToInt32(reader["USERID"]);
            string workstationID = "WS#" + Convert.ToString(vttermNum) + "#" + getOrderStepID(reader);
            // There is no multi-user check here, but a user on terminal 0 still needs a "WS#0#..."
            // parent, which exists only when multi-user mode is off.
            if (userID > 0)
            {
                DataRow newRow = dataTable.NewRow();
                newRow["ID"] = dataTable.Rows.Count;
                // Example: user 12 on terminal 3 for step key "10#2#4711" gives
                // "U#12#3#10#2#4711", placed under "WS#3#10#2#4711".
                newRow["StructureID"] = "U#" + Convert.ToString(userID) + "#" + Convert.ToString(vttermNum) + "#" + getOrderStepID(reader);
                newRow["ParentStructureID"] = "U#" + Convert.ToString(userID) + "#" + Convert.ToString(vttermNum) + "#" + getOrderStepID(reader);
                newRow["IDPara"] = workstationID;
                newRow["StructureText"] = getUserName(userID);
                newRow["OrderNum"] = reader["ORDERNUM"].Equals(DBNull.Value) ? String.Empty : Convert.ToString(reader["ORDERNUM"]);
                newRow["OrderStep"] = reader["ORDERSTEP"].Equals(DBNull.Value) ? String.Empty : Convert.ToString(reader["ORDERSTEP"]);
                newRow["CallNum"] = reader["CALLNUM"].Equals(DBNull.Value) ? String.Empty : Convert.ToString(reader["CALLNUM"]);
                newRow["VTTermNum"] = Convert.ToString(vttermNum);
                newRow["UserID"] = Convert.ToString(userID);
                insertRow(dataTable, newRow);
            }
        }

        /// <summary>
        /// Für einen USerID wird der User-Name zurückgeliefert.
        /// </summary>
        /// <param name="userID">die UserID</param>
        /// <returns></returns>
        private string getUserName(int userID)
        {
            var item = _users.Where(u => u.USERID == userID).FirstOrDefault();

            if (item != null)
            {
                string userFirstname = String.IsNullOrEmpty(item.USERFIRSTNAME) ? String.Empty : item.USERFIRSTNAME.Trim();
                // The trimmed first name decides whether ", " and the first name are appended, but
                // the appended value is the untrimmed field. Example: USERNAME "X" and
                // USERFIRSTNAME "Y" give "X, Y", and a blank first name gives "X". A user missing
                // from the cache is shown by number, for example "12".
                return item.USERNAME + (userFirstname != String.Empty ? ", " + item.USERFIRSTNAME : String.Empty);
            }
            else
                return Convert.ToString(userID);
        }

        #endregion

        public DataTable fillAccountingRecordChoiceTreeForUser(DataTable dataTable, int userID)
        {
            // An empty string means either no orders or a failed query. In that case the table is
            // returned unchanged and the caches are not reloaded. Otherwise the same userID is
            // passed on, so only this user's bookings appear below the steps.
            string orderIDs = getOrdersForUserAsString(userID);
            return orderIDs == String.Empty ? dataTable : fillAccountingRecordChoiceTreeForOrder(dataTable, orderIDs, userID);
        }

        /// <summary>
        /// Alle Auftragnummern für die Tabelle Buchungssätze und Buchungssätze Benutzer werden als ein String übergeben, welche die Auftragnummern getrennt von ","
        /// enthält.
        /// </summary>
        /// <param name="userID"> UserID des Benutzer</param>
        /// <returns>Auftragnummern</returns>
        private string getOrdersForUserAsString(int userID)
        {
            try
            {
                string orderIDs = String.Empty;
                // The UNION merges the order numbers from BS and BS_USER and removes duplicates
                // between the two tables.
                string query = @"(SELECT DISTINCT BS.ORDERNUM FROM BS WHERE BS.USERID = " + Convert.ToString(userID) +
                    @") UNION(SELECT DISTINCT BS_USER.ORDERNUM FROM BS_USER WHERE BS_USER.USERID =" + Convert.ToString(userID) + ")";

                using (BAPIConnection bapiConnection = new BAPIConnection())
                {
                    DataTable dataTable = bapiConnection.executeDataTable(query);
                    // The numbers are joined with "','" so toOrderNumList can split them back; for
                    // example, rows 4711 and 4712 give "4711','4712". A DBNull order number
                    // becomes an empty string.
                    orderIDs = String.Join("','", dataTable.Rows.OfType<DataRow>().Select(r => r[0].ToString()));
                }
                return orderIDs;
            }
            catch
            {
                // Any failure is swallowed without logging and turns into an empty result.
                return String.Empty;
            }
        }

        public List<BS> getWorkstationAccountingRecords(string orderID, int orderStepID, int callNumber, int vttermNum)
        {
            try
            {
                // orderStepID is compared with CALLINDEX and callNumber with callnum, and the
                // results are sorted by ID ascending. A failure is logged and gives an empty list,
                // so callers cannot tell a failure from no records.
                return _context.BS.Where(bs => bs.ORDERNUM == orderID && bs.CALLINDEX == orderStepID
                    && bs.callnum == callNumber && bs.VTTERMNUM == vttermNum).OrderBy(bs => bs.ID).ToList();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Arbeitsplatz-Buchungssätze für ORDERNUM = " + orderID + ", CALLINDEX = " + Convert.ToString(orderStepID) +
                    ", callnum = " + Convert.ToString(callNumber) + ", VTTERMNUM = " + Convert.ToString(vttermNum) + " fehlgeschlagen. - ", ex);

                return new List<BS>();
            }
        }

        public List<BS_User> getUserAccountingRecords(string orderID, int orderStepID, int callNumber, int vttermNum, int userID)
        {
            try
            {
                // Same matching as getWorkstationAccountingRecords, narrowed to one USERID. A
                // failure likewise gives an empty list.
                return _context.BS_User.Where(bs => bs.ORDERNUM == orderID && bs.CALLINDEX == orderStepID
                    && bs.callnum == callNumber && bs.VTTERMNUM == vttermNum && bs.USERID == userID).OrderBy(bs => bs.ID).ToList();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Benutzer-Buchungssätze für ORDERNUM = " + orderID + ", CALLINDEX = " + Convert.ToString(orderStepID) +
                    ", callnum = " + Convert.ToString(callNumber) + ", VTTERMNUM = " + Convert.ToString(vttermNum) + ", USERID = " + Convert.ToString(userID) +
                    " fehlgeschlagen. - ", ex);

                return new List<BS_User>();
            }
        }

        public List<BS_Consumption> getChargeConsumptionAccountingRecords(string orderID, int orderStepID, int callNumber, int vttermNum)
        {
            try
            {
                // Finds the PLANDATA row for this order, step, call number and terminal, and takes
                // its CALLINDEX as the value to match against ID_Plandata. With no matching row,
                // DefaultIfEmpty yields -1 and the next query looks for ID_Plandata -1. With
                // several matching rows, the first one the query returns is used.
                var planDataID = _context.PLANDATA.Where(p => p.ORDERNUM == orderID && p.OrderStep == orderStepID && p.CallNum == callNumber && p.VTTERMNUM == vttermNum).Select(p => p.CALLINDEX).DefaultIfEmpty(-1).FirstOrDefault();
                return _context.BS_Consumption.Where(bs => bs.ID_Plandata == planDataID).OrderBy(bs => bs.ID).ToList();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden der Charegenverbrauchs-Buchungssätze für ORDERNUM = " + orderID + ", CALLINDEX = " + Convert.ToString(orderStepID) +
                    ", callnum = " + Convert.ToString(callNumber) + ", VTTERMNUM = " + Convert.ToString(vttermNum) + " fehlgeschlagen. - ", ex);

                return new List<BS_Consumption>();
            }
        }
        
        public BS_User getUserAccountingRecord(BS entity)
        {
            try
            {
                // A positive BS_MDECounter links the two tables. Otherwise the link is
                // BS_User.BS_ID equal to BS.ID. Returns null when nothing matches, or after
                // logging a failure.
                if (entity.BS_MDECounter > 0)
                    return _context.BS_User.Where(bs => bs.BS_MDECounter == entity.BS_MDECounter).FirstOrDefault();
                else
                    return _context.BS_User.Where(bs => bs.BS_ID == entity.ID).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden des Benutzer-Buchungssatzes für BS_MDECounter = " + Convert.ToString(entity.BS_MDECounter) +
                    ", BS_ID = " + Convert.ToString(entity.ID) + ": fehlgeschlagen. - ", ex);

                return null;
            }
        }

        public BS getAccountingRecord(BS_User entity)
        {
            try
            {
                // Mirror of getUserAccountingRecord: a positive BS_MDECounter links the records,
                // otherwise BS.ID is matched against the user record's BS_ID.
                if (entity.BS_MDECounter > 0)
                    return _context.BS.Where(bs => bs.BS_MDECounter == entity.BS_MDECounter).FirstOrDefault();
                else
                    return _context.BS.Where(bs => bs.ID == entity.BS_ID).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Logging.Error("Laden des Buchungssatzes für BS_MDECounter = " + Convert.ToString(entity.BS_MDECounter) +
                    ", BS_ID = " + Convert.ToString(entity.BS_ID) + ": fehlgeschlagen. - ", ex);

                return null;
            }
        }


        //Erzeugt BS für angegebenen User oder alle User (wenn userID > 0, heißt Erzeugung für einzelnen User, sonst für alle User)
        public void generateAccountingRecords(int userID, string orderID, int orderStepID, int callNumber, int vttermNum, int lastState, bool finished)
        {
            //Buchungsauftrag auslösen
            try
            {
                // Anbindung VB DLL
                dynamic ITE_BAPIAllg = Activator.CreateInstance(Type.GetTypeFromProgID("ITE_BAPI.ITE_BAPI_Allgemein"));
                // Each public COM method creates a fresh ITE_BAPI_Allgemein object, initializes
                // its database connection, runs one operation and then calls Beende_DB_Zugriff.
                ITE_BAPIAllg.Init_DB_Connection(CONNECTION_STRING);

                // Convert.ToInt16 throws OverflowException for values outside -32768 to 32767; the
                // catch block logs this, and no records are created. Ref arguments need assignable
                // variables, so the values are copied into locals.
                short dummyUserID = Convert.ToInt16(userID);
                short dummyOrderStepID = Convert.ToInt16(orderStepID);
                short dummyCallNumber = Convert.ToInt16(callNumber);
                short dummyVTTermNum = Convert.ToInt16(vttermNum);
                short dummyLastState = Convert.ToInt16(lastState);
                dynamic dummyBS = Activator.CreateInstance(Type.GetTypeFromProgID("ITE_BAPI.Buchungssaetze"));
                // Because all arguments are passed by ref, the COM method may write into orderID
                // and finished. Those are value parameters of this method, so any such change does
                // not reach the caller.
                dummyBS.Erstelle_Buchungssaetze(ref dummyUserID, ref orderID, ref dummyOrderStepID, ref dummyCallNumber, 
                    ref dummyVTTermNum, ref dummyLastState, ref finished);

                // Reached only when the preceding calls succeed; the catch block only logs.
                ITE_BAPIAllg.Beende_DB_Zugriff();
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the caller gets no failure signal.
                Logging.Error("Erzeugen der Buchungsätze für OrderNum = " + orderID + ", OrderStep = " + Convert.ToString(orderStepID) +
                    ", CallNum = " + Convert.ToString(callNumber) + ", VTTermNum = " + Convert.ToString(vttermNum) +
                    ", UserID = " + Convert.ToString(userID) + ", LastStatus = " + Convert.ToString(lastState) + ", Fertigmeldung = " +
                    Convert.ToString(finished) + " fehlgeschlagen.- ", ex);
            }
        }

        /// <summary>
        /// useUser is passed on to the COM call and also picks the log text for user or workstation
        /// records. An empty list still leads to the call, with an empty collection.
        /// </summary>
        public void exportAccountingRecords(bool useUser, List<string> accountingRecordIDs)
        {
            try
            {
                // Anbindung VB DLL
                dynamic ITE_BAPIAllg = Activator.CreateInstance(Type.GetTypeFromProgID("ITE_BAPI.ITE_BAPI_Allgemein"));
                ITE_BAPIAllg.Init_DB_Connection(CONNECTION_STRING);

                // Each ID is added as item with its 1-based position as key.
                VBCollection vbCollection = new VBCollection();
                foreach (string accountingRecordID in accountingRecordIDs)
                {
                    // The key and item are boxed into object locals because Add takes ref
                    // arguments, and the item object also fills the remaining two ref slots.
                    // Duplicate IDs are added twice, each under its own position key.
                    object vbKey = vbCollection.Count() + 1;
                    object vbItem = accountingRecordID;
                    vbCollection.Add(ref vbItem, ref vbKey, ref vbItem, ref vbItem);

                }

                dynamic dummyBS = Activator.CreateInstance(Type.GetTypeFromProgID("ITE_BAPI.Buchungssaetze"));
                // useUser and the collection go by ref to the COM method.
                dummyBS.SetManuallyExportTriggerBSForIDs(ref useUser, ref vbCollection);
                
                ITE_BAPIAllg.Beende_DB_Zugriff();
            }
            catch (Exception ex)
            {
                string message = useUser ? "Exportieren der Benutzer-Buchungssätze mit den IDs =  " : "Exportieren der Arbeitsplatz-Buchungssätze mit den IDs =  ";
                // The log lists all requested IDs, comma-separated, whatever step failed.
                Logging.Error(message + String.Join(",", accountingRecordIDs) + " fehlgeschlagen. - ", ex);
            }
        }

        public void exportErrorAccountingRecords()
        {
            try
            {
                // Anbindung VB DLL
                dynamic ITE_BAPIAllg = Activator.CreateInstance(Type.GetTypeFromProgID("ITE_BAPI.ITE_BAPI_Allgemein"));
                ITE_BAPIAllg.Init_DB_Connection(CONNECTION_STRING);

                dynamic dummyBS = Activator.CreateInstance(Type.GetTypeFromProgID("ITE_BAPI.Buchungssaetze"));
                // Called twice on the same object, first with true and then with false, in that
                // order.
                dummyBS.SetManuallyExportTriggerForErrorBS(true);
                dummyBS.SetManuallyExportTriggerForErrorBS(false);
                ITE_BAPIAllg.Beende_DB_Zugriff();
            }
            catch (Exception ex)
            {
                Logging.Error("Exportieren der Buchungssätze mit Exportfehlern fehlgeschlagen. - ", ex);
            }
        }

        /// <summary>
        /// Does nothing: the context and service passed to the constructor stay owned by the
        /// caller.
        /// </summary>
        public void Dispose() {
        }
    }
}
