/*
 * Hands object serialization to Newtonsoft.Json and returns the resulting JSON string.
 */
using Newtonsoft;

namespace FenreLin.Net{
	public static class JsonConvert{
		public static string SerializeObject(object obj){
			return Newtonsoft.Json.JsonConvert.SerializeObject (obj);
		}
	}
}
