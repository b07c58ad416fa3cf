// Stand-in for the I2 Localization asset (I2.Loc). No translation tables ship with the scripts, so a term's
// text is the term itself (never null; callers format and concatenate it).
namespace I2.Loc
{
	public static class ScriptLocalization
	{
		public static string Get(string Term) => LocalizationManager.GetTermTranslation(Term);
	}

	public static class LocalizationManager
	{
		public static string GetTermTranslation(string Term) => Term ?? "";
	}
}
