// Stand-in for MiniJSON, the small JSON encoder ShareSDK's plugin ships: it hands on to LitJson.
using LitJson;

public static class MiniJSON
{
	public static string jsonEncode(object json)
	{
		return JsonMapper.ToJson(json);
	}
}
