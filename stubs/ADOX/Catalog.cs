// Stand-in for the ADOX COM library (Microsoft ADO Ext. for DDL and Security, Interop.ADOX.dll),
// which does not exist on Mono. Only what install/setup2 calls: Catalog.Create makes the empty
// database file that the connection string's Data Source names.
using System.IO;
using System.Text.RegularExpressions;

namespace ADOX
{
    public interface Catalog
    {
        object Create(string ConnectString);
    }

    public class CatalogClass : Catalog
    {
        public object Create(string ConnectString)
        {
            File.WriteAllBytes(Regex.Match(ConnectString, "Data Source=([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value, new byte[0]);
            return null;
        }
    }
}
