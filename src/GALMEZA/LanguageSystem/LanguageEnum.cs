/*
 * Names the two languages; default(LanguageEnum), value zero, is Russian.
 */
namespace GALMEZA.LanguageSystem
{
	public enum LanguageEnum
	{
		Russian,
		English
	}
}
