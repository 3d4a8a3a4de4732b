/*
 * Sequential values 0 to 3 without the Flags attribute, so each value is one level.
 */
namespace DioVISTAMgrLib.Credentials
{
    internal enum Persist
    {
        None = 0,
        Session = 1,
        LocalMachine = 2,
        Enterprise = 3,
    }
}
