using System;

//Patch server addresses: the address the code names is the default; an environment variable points it elsewhere.
//GAME_PATCH_URL      -> WWWResLoader.WWW_URL            (version pack, settings pack)
//GAME_FRONTSTART_URL -> WWWResLoader.WWW_FRONTSTART_URL (connection.xml, agreement.txt)
public static class PatchSettings
{
	public static string PatchUrl(string codeUrl)
	{
		return Get("GAME_PATCH_URL", codeUrl);
	}

	public static string FrontStartUrl(string codeUrl)
	{
		return Get("GAME_FRONTSTART_URL", codeUrl);
	}

	static string Get(string name, string codeUrl)
	{
		string url = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(url) ? codeUrl : url;
	}
}
