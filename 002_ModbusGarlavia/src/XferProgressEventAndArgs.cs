/*
 * Delegates for transfer progress, which passes the state and byte counts, and for cancel queries,
 * where a handler sets the ref doCancel flag.
 */
namespace Modbus.Garlavia
{
    public delegate void XferProgressEventHandler(object sender, FileTransferState XferState, ulong curBytes, ulong maxBytes);

    public delegate void XferCancelQueryEvent(object sender, ulong bytesTransferred, ref bool doCancel);
}
