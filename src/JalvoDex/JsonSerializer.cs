/*
 * Thin facade over JsonHelper; Serialize always writes compact JSON, never pretty printed.
 */
namespace JalvoDex {
	using JsonSchema;

	public static class JsonSerializer {
		public static string Serialize(object o) {
			return JsonHelper.Serialize(o, prettyPrint: false);
		}
		public static T Deserialize<T>(string json) {
			return JsonHelper.Deserialize<T>(json);
		}
	}
}
