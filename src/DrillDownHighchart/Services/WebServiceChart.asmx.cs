/*
 * Exposes two web methods that script can call, each running a stored procedure through the
 * "ChartDb" connection string and turning the returned rows into a list of small objects. GetTotal
 * returns one count per age, with a drilldown key built as "Age" plus the age text. GetTotalDetail
 * takes an AgeType and returns name-level counts whose Age is given the same "Age" prefix, so
 * detail rows and total rows can be matched on that key. The methods share no state, and each one
 * opens and disposes its own connection.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.Data;
using System.Data.SqlClient;
using System.Web.Configuration;

namespace DrillDownHighchart.Services
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class WebServiceChart : System.Web.Services.WebService
    {
        /// <summary>
        /// One total row; drilldown is "Age" followed by the Age text, so Age "30" gives "Age30".
        /// </summary>
        public class RevenueEntity
        {
          public  string Age { get; set; }
          public  int AgeCount { get; set; }
          public  string drilldown { get; set; }
        }
        /// <summary>
        /// One detail row; Age holds the prefixed form, for example "Age30", not the raw age.
        /// </summary>
        public class RevenueNameEntity
        {
            public  string Age { get; set; }
            public  string Name { get; set; }
            public  int AgeCount { get; set; }
        }

        [WebMethod()]
        public List<RevenueEntity> GetTotal(int intSystemId, int intLoggedinUserId)
        {
            List<RevenueEntity> objRevenueList = new List<RevenueEntity>();
            DataSet ds = new DataSet();
            try
            {
                using (SqlConnection objConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["ChartDb"].ConnectionString))
                {
                    using (SqlCommand objCmd = new SqlCommand())
                    {
                        SqlParameter objParameter1 = new SqlParameter("@intSystemId", SqlDbType.Int, int.MaxValue);
                        objParameter1.Value = intSystemId;
                        SqlParameter objParameter2 = new SqlParameter("@intLoggedinUserId", SqlDbType.Int, int.MaxValue);
                        objParameter2.Value = intLoggedinUserId;
                        objCmd.Parameters.Add(objParameter1);
                        objCmd.Parameters.Add(objParameter2);
                        objCmd.Connection = objConnection;
                        objCmd.CommandType = CommandType.StoredProcedure;
                        objCmd.CommandText = "usp_ManagerMetrix_AgeDashboardTotal";
                        // The connection is opened here, so the adapter leaves it open, and the
                        // enclosing using block closes it.
                        objConnection.Open();
                        using (SqlDataAdapter objSqlDataAdap = new SqlDataAdapter(objCmd))
                        {
                            // Fill names the first result table "dsTotal", and the lookups below
                            // depend on that name. Any further result sets become "dsTotal1" and
                            // so on and are not read.
                            objSqlDataAdap.Fill(ds, "dsTotal");

                        }
                    }
                }
                if (ds != null)
                {
                    if (ds.Tables.Count > 0)
                    {
                        // When the procedure returns no rows, the method returns an empty list,
                        // not null.
                        if (ds.Tables["dsTotal"].Rows.Count > 0)
                        {
                            foreach (DataRow dr in ds.Tables["dsTotal"].Rows)
                            {
                                // Convert.ToInt32 throws on a DBNull AgeCount, while a DBNull Age
                                // becomes an empty string, giving the drilldown "Age".
                                objRevenueList.Add(new RevenueEntity
                                {
                                    Age = dr["Age"].ToString(),
                                    AgeCount = Convert.ToInt32(dr["AgeCount"]),
                                    drilldown = "Age" + dr["Age"].ToString()
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The bare throw rethrows the same exception with its stack trace intact, so a
                // database error reaches the caller as a failed call.
                throw;
            }
            return objRevenueList;
        }
        [WebMethod()]
        public List<RevenueNameEntity> GetTotalDetail(int intSystemId, int intLoggedinUserId, string AgeType)
        {
            List<RevenueNameEntity> objRevenueDetailList = new List<RevenueNameEntity>();
            DataSet ds = new DataSet();
            // The connection is never opened explicitly here; Fill opens it and closes it again
            // around the query.
            using (SqlConnection objConnection = new SqlConnection(WebConfigurationManager.ConnectionStrings["ChartDb"].ConnectionString))
            {
                using (SqlCommand objCmd = new SqlCommand())
                {
                    objCmd.CommandText = "usp_ManagerMetrix_AgeDashboardDetail";
                    objCmd.CommandType = CommandType.StoredProcedure;
                    // AddWithValue infers each parameter type from its value, so the two ints
                    // become Int parameters and AgeType becomes NVarChar.
                    objCmd.Parameters.AddWithValue("@intSystemId", intSystemId);
                    objCmd.Parameters.AddWithValue("@intLoggedinUserId", intLoggedinUserId);
                    objCmd.Parameters.AddWithValue("@AgeType", AgeType);
                    objCmd.Connection = objConnection;
                    using (SqlDataAdapter objSqlDataAdap = new SqlDataAdapter(objCmd))
                    {
                        objSqlDataAdap.Fill(ds, "dsDetail");
                    }
                }
            }
            if (ds != null)
            {
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables["dsDetail"].Rows.Count > 0)
                    {
                        foreach (DataRow dr in ds.Tables["dsDetail"].Rows)
                        {
                            // The Age prefix makes the value take the same form as GetTotal's
                            // drilldown; for example, a raw age of 30 becomes "Age30" in both.
                            objRevenueDetailList.Add(new RevenueNameEntity
                            {
                                Age ="Age"+dr["Age"].ToString(),
                                Name = dr["Name"].ToString(),
                                AgeCount = Convert.ToInt32(dr["AgeCount"])
                            });
                        }
                    }
                }
            }
            // An empty list comes back when the detail procedure returns no rows.
            return objRevenueDetailList;
        }
    }
}
