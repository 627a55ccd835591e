/*
 * Loads customers from the CUSTOMER table into caller-supplied DataTables for two list shapes, and
 * looks up a single customer through the injected BDEEntities context. Each public filler hands
 * its table to a private helper. The helper runs a raw SELECT on a BAPIConnection, adds the rows
 * directly to that table and returns the same instance, which the public method then merges into
 * it. Errors in the helpers are rethrown, then logged by the public wrappers, which return null.
 * The single lookup also returns null when nothing matches.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ServiceLog;
using RENRILIO.Service.BAPI.Utilities;
using RENRILIO.Model.Shared;

namespace RENRILIO.Service.BAPI {
    public class CustomerData : IDisposable {
        /// <summary>
        /// The caller's context is only referenced, and Dispose does not release it.
        /// </summary>
        private BDEEntities _context = null;

        public CustomerData(BDEEntities context) {
            _context = context;
        }

        /// <summary>
        /// Needs a "Customer" table with ID, Value, Label, Description and ShortCut columns; a
        /// missing table or column ends in a logged error and a null result.
        /// </summary>
        public DataSet fillCustomerStructure(DataSet customerStructure) {
            try {
                DataTable customers = fillCustomers(customerStructure.Tables["Customer"]);

                customerStructure.Tables["Customer"].Merge(customers);

                return customerStructure;
            }
            catch (Exception ex) {
                Logging.Error("Laden der Kundenliste fehlgeschlagen. - ", ex);

                return null;
            }
        }


        private DataTable fillCustomers(DataTable customers) {
            string getCustomers = null;

            try {
                getCustomers =   "SELECT CUSTUMERNUM, CustomerBez, ShortCut"
                               + " FROM CUSTOMER";

                using (BAPIConnection connection = new BAPIConnection()) {
                    SqlDataReader tableReader = connection.executeSQLReader(getCustomers);

                    while (tableReader.Read()) {
                        DataRow row = customers.NewRow();
                        // CUSTUMERNUM fills ID, Value and Label alike, with "0" for null. Customer
                        // 1042 with CustomerBez "Depot" and ShortCut "DP" becomes ID/Value/Label
                        // "1042", Description "Depot", ShortCut "DP".
                        row["ID"] = (Equals(tableReader["CUSTUMERNUM"], DBNull.Value)) ? "0" : Convert.ToString(tableReader["CUSTUMERNUM"]);
                        row["Value"] = (Equals(tableReader["CUSTUMERNUM"], DBNull.Value)) ? "0" : Convert.ToString(tableReader["CUSTUMERNUM"]);
                        row["Label"] = (Equals(tableReader["CUSTUMERNUM"], DBNull.Value)) ? "0" : Convert.ToString(tableReader["CUSTUMERNUM"]);
                        row["Description"] = (Equals(tableReader["CustomerBez"], DBNull.Value)) ? "" : Convert.ToString(tableReader["CustomerBez"]);
                        row["ShortCut"] = (Equals(tableReader["ShortCut"], DBNull.Value)) ? "" : Convert.ToString(tableReader["ShortCut"]);
                        
                        customers.Rows.Add(row);
                    }
                }
                return customers;
            }
            catch (Exception ex) {
                throw ex;
            }
        }

        /// <summary>
        /// First throws when no customer has this number; the error is logged and null is returned,
        /// so callers must check for null.
        /// </summary>
        public CUSTOMER getCustomer(int customerID) {
            CUSTOMER customer;

            try {
                customer = (from c in _context.CUSTOMER.Where(c => c.CUSTUMERNUM == customerID)
                            select c).First();
            }
            catch (Exception ex) {
                Logging.Error("Laden des Kunden mit CUSTUMERNUM = " + Convert.ToString(customerID) + " fehlgeschlagen. - ", ex);
                customer = null;
            }
            return customer;
        }

        /// <summary>
        /// Gives the order-form list shape; on any failure it logs and returns null instead of the
        /// table.
        /// </summary>
        public DataTable fillCustomerTableForOrder(DataTable customerTable) {
            try {
                DataTable customerList = fillCustomersForOrder(customerTable);

                customerTable.Merge(customerList);

                return customerTable;
            }
            catch (Exception ex) {
                Logging.Error("Laden der Kundenliste fehlgeschlagen. - ", ex);

                return null;
            }
        }


        private DataTable fillCustomersForOrder(DataTable customers) {
            string getCustomers = null;

            try {
                // Sorting by ShortCut makes the running IDs below follow shortcut order.
                getCustomers = "SELECT CUSTUMERNUM, ShortCut, COMPANY"
                               + " FROM CUSTOMER"
                               + " ORDER BY ShortCut ASC";

                using (BAPIConnection connection = new BAPIConnection()) {
                    SqlDataReader tableReader = connection.executeSQLReader(getCustomers);

                    while (tableReader.Read()) {
                        DataRow row = customers.NewRow();
                        // The ID is a position, not the customer number: on an empty table the
                        // rows get 1, 2, 3 in ShortCut order, and the number itself goes into
                        // Value.
                        row["ID"] = (customers.Rows.Count + 1);
                        row["Value"] = (Equals(tableReader["CUSTUMERNUM"], DBNull.Value)) ? "0" : Convert.ToString(tableReader["CUSTUMERNUM"]);
                        row["Label"] = (Equals(tableReader["ShortCut"], DBNull.Value)) ? "" : Convert.ToString(tableReader["ShortCut"]);
                        row["Description"] = (Equals(tableReader["COMPANY"], DBNull.Value)) ? "" : Convert.ToString(tableReader["COMPANY"]);

                        customers.Rows.Add(row);
                    }
                }
                return customers;
            }
            catch (Exception ex) {
                throw ex;
            }
        }

        /// <summary>
        /// Holds nothing of its own to release.
        /// </summary>
        public void Dispose() { }
    }

}
