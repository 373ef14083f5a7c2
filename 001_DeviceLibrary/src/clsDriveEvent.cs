/*
 * Event data carrying the drives found together; the list is shared, and readonly only stops the
 * field being reassigned.
 */
using System;
using System.Collections.Generic;

namespace DeviceLibrary
{ 
    public class clsDriveEvent : EventArgs
    {
        public readonly List<clsDiskDriveInfo> drive;

        public clsDriveEvent(List<clsDiskDriveInfo> drive)
        {
            this.drive = drive;
        }
    }
}
