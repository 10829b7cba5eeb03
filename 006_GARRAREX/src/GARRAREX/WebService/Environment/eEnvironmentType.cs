/*
 * Kinds of web API environment; CreateEnvironment returns Custom unless its caller overrides it.
 */
namespace GARRAREX.WebService
{
	public enum eEnvironmentType
	{
		Production,
		Staging,
		Development,
		Local,
		Custom,
	}
}
