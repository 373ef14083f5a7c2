/*
 * Declares the enums and delegates shared by the Bluetooth printer code: the button sets, speed
 * levels, connection and diagnostic states, and the list of programmer makers with explicit
 * numeric codes.
 */
using System;
using DeviceLibrary;
using ClassGetText;
using InTheHand.Net;
using InTheHand.Net.Sockets;
using System.Windows.Forms;
using System.Management;
using System.Drawing.Printing;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace WinBTP
{
    #region Enum
    /// <summary>
    /// The values 1, 2 and 4 are distinct single bits.
    /// </summary>
    public enum Buttons
    {
        cmd_ok = 1,
        cmd_okcancel = 2,
        cmd_yesno = 4,
    }

    public enum speed
    {
        safe, standard, fast
    }

    enum btConnectionStatus
    {
        idle,
        notConnected,
        Connecting,
        ConnectionError,
        Listening,
        Disconnected
    }

    enum eDiagStatus
    {
        dsNone,
        dsMeasuring,
        dsEndOk,
        dsEndError
    }

    enum eProgramMaker
    {
        pmNone = 0,
        pmSchraderEz1 = 1,
        pmHuf = 2,
        pmAlligator = 3,
        pmSchraderEz2 = 4,
        pmHamatonEU = 5,
        pmHamatonTP = 6,
        pmAlcar = 7,
        pmHamatonTP2 = 8,
        pmHamatonTP1 = 9
    }
    #endregion

    #region Delegate

    /// <summary>
    /// Each delegate type takes one event object that carries a received print or a connection
    /// status.
    /// </summary>
    delegate void onPrintReceivedHandler(clsBtConnectionPrintReceived e);
    delegate void onConnectionHandler(clsBtConnectionStatus e);

    #endregion
}
