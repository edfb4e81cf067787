/*
 * Names three internal string types, numbered from one to three.
 */
namespace VALMEBEX.WebSync.Core
{
    internal enum StringType
    {
        None = 1,
        Single = 2,
        Double = 3
    }
}
