/*
 * Holds a client's last contact tick, refreshed on status queries and aged out after 30 seconds.
 */
namespace DioVISTAMgrLib.Auths {
    internal class ClientInfo {
        public long LastTick { get; set; }
    }
}
