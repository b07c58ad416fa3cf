// Stand-in for the maker's JSON helper (Assets._GarvoVoLibs.Net.JsonHelper), over Newtonsoft.Json.
using Newtonsoft.Json;

namespace Assets._GarvoVoLibs.Net
{
	public static class JsonHelper
	{
		public static T Deserialize<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}
	}
}
