/*
 * DataSet whose constructors both turn CaseSensitive on, so string comparisons, sorting and
 * filtering in its tables distinguish letter case.
 */
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace Ralranor.Data
{
    public class DataSetEx : DataSet
    {
        public DataSetEx() : base ()
        {
            CaseSensitive = true;
        }

        public DataSetEx(string dataSetName)
            : base(dataSetName)
        {
            CaseSensitive = true;
        }        
    }    
}
