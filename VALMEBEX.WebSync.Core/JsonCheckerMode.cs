/*
 * Names five internal checker modes, numbered from one to five.
 */
namespace VALMEBEX.WebSync.Core
{
    internal enum JsonCheckerMode
    {
        Array = 1,
        Done = 2,
        Key = 3,
        Object = 4,
        String = 5
    }
}
