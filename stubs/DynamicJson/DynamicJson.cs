// Stand-in for Codeplex.Data.DynamicJson, which no registry here serves: only Serialize, the one
// member that GraphDlg calls, handed on to the framework's JavaScriptSerializer.
using System.Web.Script.Serialization;

namespace Codeplex.Data
{
    public class DynamicJson
    {
        /// <summary>
        /// JSON text of the object's public properties, nested objects included.
        /// </summary>
        public static string Serialize(object obj) => new JavaScriptSerializer().Serialize(obj);
    }
}
