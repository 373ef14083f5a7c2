/*
 * Binds a disk to the low-level layer by the numeric Index parsed when the wrapper is built. Reads
 * go by that index, writes by the disk info, and every read or write stores its result. LockDrive
 * and UnlockDrive return that stored result without touching the drive, and Dispose only drops the
 * disk info reference.
 */
using DeviceLibrary.DiskIo.LowLevel;
using System;
using System.Linq;

namespace DeviceLibrary
{
    public class  clsDiskWrapper: IDisposable
    {
        public clsDiskDriveInfo dInfo;
        clsLowLevelDisk _lowLevel = new clsLowLevelDisk();
        clsDriveResult _lastResult = new clsDriveResult(0, null, string.Empty);
        public int _driveIndex = -1;

        public clsDiskWrapper(clsDiskDriveInfo dInfo)
	    {
            this.dInfo = dInfo;
            // A non-numeric Index throws here; a null one gives 0.
            this._driveIndex = Convert.ToInt32(dInfo.Index);
	    }

        public void RemoveDiskLetter()
        {
            dInfo.RemoveDriveLetters();
        }


        public clsDriveResult LockDrive()
        {
            return _lastResult;

        }

        public clsDriveResult ReadBuffer(int offset, int len)
        {
            _lastResult=_lowLevel.read(this._driveIndex, offset, len);
            return _lastResult;
        }



        public clsDriveResult WriteBuffer(uint offset, byte[] buffer,bool jumpMode,bool lockVolume,bool dismountVolume)
        {
            _lastResult = _lowLevel.write(dInfo, offset, buffer, jumpMode, lockVolume, dismountVolume);
            return _lastResult;
        }


        public clsDriveResult UnlockDrive()
        {
            return _lastResult;

        }

        public void Dispose()
        {
            this.dInfo = null;
        }


    }
}
