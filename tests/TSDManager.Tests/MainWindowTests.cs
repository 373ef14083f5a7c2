/*
 * Opens FormMain under different setups and checks what it shows and what closing it stops. J1
 * saves settings first and expects them on the labels. J12 expects closing to set the Bluetooth
 * handler's exit flag, end its listener thread and silence the USB poller. The third test nulls
 * both handlers and aborts the download thread, then checks that the timer tick and Close still
 * work without them.
 */
using System.Reflection;
using System.Windows.Forms;
using DeviceLibrary;
using WinBTP;
using Xunit;

namespace TSDManager.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void J1_OpensWithSavedSettingsAndVersion()
        {
            Support.Init();
            Support.ClearDisks();
            var saved = new clsGlobal();
            saved.Anagrafica.Garage = "Garage Rossi";
            saved.printer = "PDF";
            // Saved without colons. masked_MAC is expected to show the address in pairs joined by
            // colons.
            saved.lastDeviceAddress = "AABBCCDDEEFF";
            saved.save();

            var form = new FormMain();
            form.Show();
            try
            {
                Assert.Equal("TSDManager " + clsDefs.version, form.Text);
                Assert.Equal(" rel. 1.0.0", Support.Get<Label>(form, "t_version").Text);
                Assert.Equal("Garage Rossi", Support.Get<Label>(form, "t_garagedata").Text);
                Assert.Equal("PDF", Support.Get<Label>(form, "t_cur_printer").Text);
                Assert.Equal("AA:BB:CC:DD:EE:FF", Support.Get<MaskedTextBox>(form, "masked_MAC").Text);
                Assert.Equal("Connection status", Support.Get<GroupBox>(form, "g_conn").Text);
            }
            finally
            {
                form.Close();
                form.Dispose();
            }
        }

        [Fact]
        public void J12_ClosingStopsBluetoothAndUsbWatching()
        {
            Support.Init();
            var form = new FormMain();
            form.Show();
            var bt = Support.Get<object>(form, "_btConnectionHandler");
            // connect starts the listener thread, and the wait ends once that field is no longer
            // null.
            Support.Call(bt, "connect", "112233445566");
            Assert.True(Support.WaitFor(() => Support.Get<System.Threading.Thread>(bt, "listener") != null, 5));
            form.Close();
            var usb = Support.Get<clsDeviceLibrary>(form, "_usbHandler");
            Assert.True(Support.Get<bool>(bt, "exit"));
            Assert.True(Support.WaitFor(() => !Support.Get<System.Threading.Thread>(bt, "listener").IsAlive, 5));
            var monitor = Support.Get<clsWmiPoller>(usb, "_monitor");
            bool raised = false;
            monitor.OnUsbDevice += e => raised = true;
            Support.MakeDisk(7, "TPMS after close", "S-CLOSED", "002.00", "001122334455");
            // Gives the monitor 13.5 s in which a still-running poller would see the new disk
            // image. The event must not fire.
            System.Threading.Thread.Sleep(13500);
            Assert.False(raised);
            Support.ClearDisks();
        }

        [Fact]
        public void WindowWhoseBluetoothAndUsbFailedToStartStillTicksWhileProgrammingAndCloses()
        {
            Support.Init();
            var form = new FormMain();
            form.Show();
            Support.Get<clsDeviceLibrary>(form, "_usbHandler").close();
            // After the USB handler is closed, both handler fields are set to null, as after a
            // failed start.
            typeof(FormMain).GetField("_usbHandler", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, null);
            typeof(FormMain).GetField("_btConnectionHandler", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, null);
            var work = Support.Get<WinBTP.Autoupdate.clsWebHandler>(form, "_downloadHandler");
            // Aborting the runner thread keeps it from changing _status, which is then forced to
            // Programming for the tick.
            Support.Get<System.Threading.Thread>(work, "_runner").Abort();
            work._status = WinBTP.Autoupdate.clsWebHandler.checkStatus.Programming;
            Support.Call(form, "timer_connector_Tick", null, System.EventArgs.Empty);
            form.Close();
            // Close must dispose the form even with no handlers present.
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void StatusPictureShowsTheColourOfItsStatus()
        {
            var status = new cStatus();
            status.status = cStatus.ImgStatus.Error;
            Assert.Equal(System.Drawing.Color.Red, status.BackColor);
        }
    }
}
