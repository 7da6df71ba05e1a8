// Stand-in for System.Web.Script.Serialization.JavaScriptSerializer (.NET Framework): writes an object's
// public fields and properties as JSON text, enums as their numbers, through System.Text.Json.
using System.Text.Encodings.Web;
using System.Text.Json;

namespace System.Web.Script.Serialization
{
	public class JavaScriptSerializer
	{
		private static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
		};

		public string Serialize(object obj)
		{
			if (obj == null)
			{
				return "null";
			}
			return JsonSerializer.Serialize(obj, obj.GetType(), options);
		}
	}
}
