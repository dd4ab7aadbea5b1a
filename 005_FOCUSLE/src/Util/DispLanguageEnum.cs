/*
 * Display language options: Japanese and English.
 */
namespace FOCUSLE.Util
{
    public enum DispLanguageEnum
    {
        Japanese,
        English,
    }
}
