/*
 * Transfer states numbered from 1: reads 1 to 4, writes 5 to 8, each going init, progress, done,
 * failed.
 */
namespace Modbus.Garlavia
{
    public enum FileTransferState
    {
        FileReadInit = 1,
        FileReadProgress = 2,
        FileReadDone = 3,
        FileReadFailed = 4,
        FileWriteInit = 5,
        FileWriteProgress = 6,
        FileWriteDone = 7,
        FileWriteFailed = 8,
    }
}
