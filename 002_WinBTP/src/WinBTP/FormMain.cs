/*
 * Runs the main window of a desktop tool that watches for a TSD USB drive, keeps a Bluetooth link
 * to a device whose address is typed or remembered, and shows the licence, version and update
 * status reported by a web handler. The constructor builds the designer controls, then InitAll
 * wires the Bluetooth, USB, settings and download handlers, each in its own try block, and finally
 * starts a ten-second timer. USB arrival and removal events feed updateDrives, which narrows the
 * drive list and hands the first TSD drive to the download handler. That handler's status and
 * progress events repaint the labels on the UI thread. The shared settings object clsDefs.store
 * carries language, printer, garage data and the last device address between these paths, and user
 * changes to language or printer are saved at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Linq.Expressions;
using System.Management;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using WinBTP.Autoupdate;
using DeviceLibrary;

namespace WinBTP
{
    public partial class FormMain : cForm
    {

        /// <summary>
        /// Stays null if its constructor throws in InitAll, so every later use checks for null
        /// first.
        /// </summary>
        private clsConnectionHandler _btConnectionHandler = null;
        private clsDeviceLibrary _usbHandler = null;
        private byte[] _printBuffer;
        private BluetoothDeviceInfo[] _btDevices;
        /// <summary>
        /// TSD drives found by the last scan; updateDrives hands only the first one to the download
        /// handler.
        /// </summary>
        private List<clsDiskDriveInfo> _drives;
        /// <summary>
        /// Drives delivered by the last USB arrival event; updateDrives merges them into _drives
        /// and then empties this list.
        /// </summary>
        private List<clsDiskDriveInfo> _event_drives;
        private clsWebHandler _downloadHandler;
        /// <summary>
        /// Reloads the settings from storage before applying the language. When the user picks a
        /// new language, the value has already been saved, so the reload returns it. The status
        /// labels are rebuilt first, then the fixed captions.
        /// </summary>
        void updateLanguage() {
            clsDefs.store = clsGlobal.Load(clsDefs.store);
            gt.SetLanguage(clsDefs.store.language);
            _downloadHandler_OnStatusChange();
            setTranslations();
        }
        public FormMain()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it writes to designer controls such as
            // cb_languages and masked_MAC.
            InitAll();
        }
        private void InitAll()
        {
            _btDevices = new BluetoothDeviceInfo[0];
            _drives = new List<clsDiskDriveInfo>();
            _event_drives = new List<clsDiskDriveInfo>();
            // Each subsystem has its own try block, so a Bluetooth, WMI or config failure shows a
            // message and the remaining setup still runs.
            try {
                _btConnectionHandler = new clsConnectionHandler();
                _btConnectionHandler.OnConnection += new onConnectionHandler(this.Cs_OnConnection);
                _btConnectionHandler.OnPrint += new onPrintReceivedHandler(Cs_OnPrint);
            } catch (Exception bte) {
                clsMessageHandler.ShowMessage("Bluetooth error:" + bte.Message,Buttons.cmd_ok);
            }

            try {
                _usbHandler = new clsDeviceLibrary();
                _usbHandler.OnUsbDevice += new OnUsbDeviceArrivedHandler(this._lib_OnUsbDevice);
                _usbHandler.OnUsbRemoved += new OnUsbDeviceArrivedHandler(this._lib_OnUsbRemoved);
            } catch (Exception wmie) {
                clsMessageHandler.ShowMessage("Wmi error:" + wmie.Message,Buttons.cmd_ok);
            }
            try {
                // Loads the stored settings before the language list and the address box read from
                // clsDefs.store.
                clsDefs.store = clsGlobal.Load(clsDefs.store);
                t_garagedata.Text = clsDefs.store.Anagrafica.Garage;
            } catch (Exception sve) {
                clsMessageHandler.ShowMessage("Config load error:" + sve.Message,Buttons.cmd_ok);
            }
            // The list of languages to choose from. The two-letter code (Sgl) is the value stored
            // in settings; the name is what the user sees.
            clsLingua[] ls = new clsLingua[]{
                new clsLingua("English","en"),
                new clsLingua("Spanish","es"),
                new clsLingua("French","fr"),
                new clsLingua("German","de"),
                new clsLingua("Italian","it"),
                new clsLingua("Portuguese","pt")
            };
            try {
                cb_languages.ValueMember = "Sgl";
                cb_languages.DisplayMember = "Name";
                cb_languages.DataSource = ls;
                // The stored language is selected before the change handler is attached, so the
                // first selection neither saves nor reloads the settings.
                cb_languages.SelectedValue = clsDefs.store.language;
                cb_languages.SelectedValueChanged += Cb_languages_SelectedValueChanged;
            } catch (Exception lgue) {
                clsMessageHandler.ShowMessage("Error language init: " + lgue.Message, Buttons.cmd_ok);
            }
            try {
                Text = "TSDManager " + clsDefs.version;
                // The window title is set first because it is passed to the web handler's
                // constructor.
                _downloadHandler = new clsWebHandler(Text, clsDefs.AppUrl);
                _downloadHandler.OnProgressChange += new VoidChangeHandler(_downloadHandler_OnProgressChange);
                _downloadHandler.OnStatusChange += new VoidChangeHandler(_downloadHandler_OnStatusChange);
                // Restart is called only after both events are attached, so the first status and
                // progress reports reach the form.
                _downloadHandler.Restart();

            }
            catch (Exception mher) {
                clsMessageHandler.ShowMessage("Main handler: " + mher.Message, Buttons.cmd_ok);
            }
            try{
                t_cur_printer.Text = clsDefs.store.printer;
                t_garagedata.Text = clsDefs.store.Anagrafica.Garage;
                masked_MAC.Text = clsDefs.store.lastDeviceAddress;
            }catch(Exception inerr){
                clsMessageHandler.ShowMessage("Init config data: " + inerr.Message, Buttons.cmd_ok);
            }
            try{
                // If _downloadHandler could not be built, the status refresh inside updateLanguage
                // fails inside its own catch, and the fixed captions are still translated.
                updateLanguage();
                setTranslations();
            }catch(Exception inerr){
                clsMessageHandler.ShowMessage("Init translation: " + inerr.Message, Buttons.cmd_ok);
            }
            try{
                updateDrives();
            }
            catch (Exception di)
            {
                clsMessageHandler.ShowMessage("Updating drives error: "+di.Message, Buttons.cmd_ok);
            }
            // Enabled last; the designer interval is 10000 ms, so CheckBtConnection runs every ten
            // seconds once setup is done.
            timer_connector.Enabled = true;
        }

        private void Cb_languages_SelectedValueChanged(object sender, EventArgs e)
        {
            // Saves before updateLanguage, because updateLanguage reloads the store and would
            // otherwise bring back the old language.
            clsDefs.store.language = (string)cb_languages.SelectedValue;
            clsDefs.store.save();
            updateLanguage();
        }

        private void setTranslations()
        {
            g_conn.Text = g._("Connection status");
            g_tsd.Text = "TSD-100 " + g._("Information");
            g_update.Text = "TSD "+ g._("Update");
            g_setting.Text = g._("Setting");
            g_message.Text = g._("Message box");
            l_serialnumber.Text = g._("Serial number");
            l_mass_licence.Text = g._("Licence status");
            l_software_status.Text = g._("Software version");
            l_language.Text = g._("Language");
            l_printer.Text = g._("Printer");
            l_garage.Text = g._("Garage data");
            l_update.Text = g._("Tool Update or Activation");
        }
        enum NotifyType { AppCheck,CardWrite,PaymentCheck,DownCheck,ProCheck,BtCheck,BtConnection,Print,DriveCheck,ProRead}
        delegate void NotifyHandler(NotifyType type);
        private delegate void VoidHandler();
        /// <summary>
        /// Can be raised from the handler's own thread. It re-enters itself on the UI thread
        /// through Invoke and returns, so the controls are only touched from the thread that owns
        /// them.
        /// </summary>
        private void _downloadHandler_OnStatusChange()
        {
            try {
                if (InvokeRequired) {
                    Invoke(new VoidHandler(_downloadHandler_OnStatusChange));
                    return;
                }
                
                string sn = g._("Idle");
                // Any status that is not listed, Idle included, shows "Idle".
                switch(_downloadHandler._status){
                    case clsWebHandler.checkStatus.LocalProCheck: sn = g._("Reading local pro file"); break;
                    case clsWebHandler.checkStatus.PaymentCheck: sn = g._("Checking database licences"); break;
                    case clsWebHandler.checkStatus.ServerProCheck: sn = g._("Checking firmware updates"); break;
                    case clsWebHandler.checkStatus.SoftwareCheck: sn = g._("Checking application updates"); break;
                    case clsWebHandler.checkStatus.Programming: sn = g._("Programming"); break;
                }
                t_status.Text = sn;

                string notdef = g._("Not connected");
                string licstatus = "-";
                string tsdvrs = "-";
                string tsdserialnum = "-";
                string tsdAddress = "";
                // With no card, the serial, licence and USB labels fall back to "-" and "Not
                // connected".
                if (_downloadHandler._curCard != null)
                {
                    tsdserialnum = _downloadHandler._curCard.Serial;
                    notdef = g._("Connected");
                    tsdAddress = _downloadHandler._curCard.MacAddress;
                    // A card reporting a different address from the one typed in the box replaces
                    // the box text and the stored serial, CRC and address. These are not saved
                    // here; a later save elsewhere writes them.
                    if (tsdAddress != getInputAddress)
                    {
                        masked_MAC.Text = tsdAddress;
                        clsDefs.store.lastDeviceCrc = _downloadHandler._curCard.PaymentCrc;
                        clsDefs.store.lastDeviceAddress = tsdAddress;
                        clsDefs.store.lastSerialNumber = tsdserialnum;
                    }
                    if (_downloadHandler._payment != null)
                    {
                        // A negative _cd leaves licstatus at "-". A value of 0 shows the warning
                        // icon and "Not activated". A positive value shows "Activated-" followed
                        // by the expiry.
                        if (_downloadHandler._payment._cd < 0)
                        {
                            g._("Error");
                        }
                        else
                        {
                            warn_pict.Visible = _downloadHandler._payment._cd == 0;
                            if (_downloadHandler._payment._cd > 0)
                            {
                                licstatus = g._("Activated") + "-" + _downloadHandler._payment._expiry;
                            }
                            else
                            {
                                licstatus = g._("Not activated");
                            }
                        }
                    }
                }
                t_connection_usb.Text = notdef;
                tsdvrs = _downloadHandler._version;
                mass_activation.Text = licstatus;
                mass_storage_sn.Text = tsdserialnum;
                mass_vrs.Text = tsdvrs;
            }catch{
            }
          
            try {
                // Programming is allowed only while the handler is Idle. This sits in its own try
                // block so that it still runs when the label update above fails.
                cmd_program.Enabled = _downloadHandler._status == clsWebHandler.checkStatus.Idle;
            }
            catch { }
        }
        private void _downloadHandler_OnProgressChange()
        {
            try {
                if (this.InvokeRequired) {
                    Invoke(new VoidHandler(_downloadHandler_OnProgressChange));
                    return;
                }
                // Clamps to 100, the bar's default maximum. For example, a reported 130 shows as a
                // full bar.
                write_prg.Value = Math.Min(_downloadHandler._progress, 100);
            } catch { }
        }
        private void StartWorkers()
        {
        }
        private void _lib_OnUsbRemoved(clsDriveEvent e) {
            updateDrives();
        }
        private void _lib_OnUsbDevice(clsDriveEvent e) {
            // Arrival events with an empty drive list are ignored; removal events always trigger a
            // rescan.
            if (e.drive.Count > 0) {
                _event_drives = e.drive;
                updateDrives();
            }
        }
        void Cs_OnPrint(clsBtConnectionPrintReceived e)
        {
            _printBuffer = e.buffer;
            // Prints the received buffer to the printer named in the settings through a
            // short-lived FormPrinter window.
            FormPrinter fp = new FormPrinter(_printBuffer, clsDefs.store.printer);
            fp.Show();
            fp.print();
            fp.Close();
        }
        void Cs_OnConnection(clsBtConnectionStatus e)
        {
            updateBtConnectionStatus();
            // Compares the upper-cased box address with the stored one, but the value saved is the
            // handler's own address.
            if(_btConnectionHandler.isConnected && getInputAddress.ToUpper()!= clsDefs.store.lastDeviceAddress){
                clsDefs.store.lastDeviceAddress = _btConnectionHandler.address;
                clsDefs.store.save();
            }
        }
        private void updateBtConnectionStatus()
        {
            // Raised from the connection handler, so it hops to the UI thread before writing the
            // label.
            if (this.InvokeRequired)
            {
                Invoke(new VoidHandler(updateBtConnectionStatus));
                return;
            }
            string det = g._("No bluetooth device found");
            if (_btConnectionHandler != null) {
                det = _btConnectionHandler.isConnected ? g._("Connected") : g._("Not connected");
            }
            t_connection_bt.Text = det;
        }
        private void updateDrives()
        {
            // With no USB handler, which happens when its WMI setup failed, nothing is scanned and
            // the message is shown on every call.
            if(_usbHandler == null){
                clsMessageHandler.ShowMessage("Null UsbHandler", Buttons.cmd_ok);
                return;
            }
            try{
                _drives = _usbHandler.GetDrives;
            }catch(Exception e){
                clsMessageHandler.ShowMessage("Error getting drives:"+e, Buttons.cmd_ok);
                return;
            }
            if (_drives == null)
            {
                // A null drive list is treated as a polling failure, and the exception kept by
                // clsWmiPoller is shown.
                clsMessageHandler.ShowMessage(clsWmiPoller._ex.Message, Buttons.cmd_ok);
                return;
            }
            // remove non TPMS
            try{
                // The index only advances when a drive is kept, so a removal does not skip the
                // next item. For example, [TSD A, other B, TSD C]: i=0 keeps A, i=1 removes B and
                // C slides to index 1, then C is kept, giving [A, C].
                for(int i =0;i<_drives.Count;){
                    clsDiskDriveInfo di = _drives[i];
                    if (!di.Caption.Contains(clsDefines.USB_DEVICE_TSD))
                    {
                        _drives.Remove(di);
                        continue;
                    }
                    i++;
                }
            } catch(Exception e){
                clsMessageHandler.ShowMessage("Drive analisys"+ e.Message, Buttons.cmd_ok);
                return;
            }
            if (_event_drives != null){
                try{
                    for (int i = 0; i < _event_drives.Count; i++)
                    {
                        clsDiskDriveInfo di = _event_drives[i];
                        if (di.Caption.Contains(clsDefines.USB_DEVICE_TSD))
                        {
                            // An event drive is added only when the scan found none. If any
                            // scanned drive has a different DeviceID, the user is told to connect
                            // a single device.
                            if (_drives.Count == 0) _drives.Add(di);
                            else if (_drives.Where(t => t.DeviceID != di.DeviceID).Count() > 0)
                            {
                                clsMessageHandler.ShowMessage(g._("Connect only a single device"), Buttons.cmd_ok);
                            }
                        }
                    }
                } catch(Exception e){
                    clsMessageHandler.ShowMessage("Drives final analsys " + e.Message, Buttons.cmd_ok);
                    return;
                }
            }
            // The first TSD drive becomes the active one; an empty list clears the drive in the
            // handler below.
            try{
                if (_drives.Count > 0) 
                    _downloadHandler.SetDrive(_drives[0]);
            } catch(Exception e){
                clsMessageHandler.ShowMessage("closure 1" + e.Message, Buttons.cmd_ok);
                return;
            }
            try{
                if (_drives.Count == 0) _downloadHandler.SetDrive(null);
            } catch(Exception e){
                clsMessageHandler.ShowMessage("closure 2" + e.Message, Buttons.cmd_ok);
                return;
            }
            // Cleared so that a later removal event does not merge the drives from an old arrival
            // again.
            if(_event_drives!=null)_event_drives.Clear();
            try{
                _downloadHandler_OnStatusChange();
            } catch (Exception e){
                clsMessageHandler.ShowMessage("Refreshing UI" + e.Message, Buttons.cmd_ok);
            }
        }
        /// <summary>
        /// Uses the printer name shown in the label. The buffer is dropped after one attempt,
        /// whether it succeeded or failed.
        /// </summary>
        private void updatePrint()
        {
            if (_printBuffer != null)
            {
                try
                {
                    FormPrinter fp = new FormPrinter(_printBuffer, t_cur_printer.Text);
                    fp.print();
                    fp.Dispose();
                }
                catch (Exception e)
                {
                    clsMessageHandler.ShowMessage(g._("Error occured during print job"), Buttons.cmd_ok);
                    clsLogger.Log(LogArea.Wmi, LogType.Exception, e, "Print error");
                }
                _printBuffer = null;
            }
        }
       
        private void CheckThreadSafe()
        {
            if (this.InvokeRequired) {
                Invoke(new VoidHandler(CheckThreadSafe));
                return;
            }
        }
        #region "form"
        /// <summary>
        /// Stops the Bluetooth link and the USB listener before the form closes; each is null if
        /// its setup failed.
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_btConnectionHandler != null)
                _btConnectionHandler.stop();
            if (_usbHandler != null)
                _usbHandler.close();
        }
        private void cmd_program_Click(object sender, EventArgs e)
        {
            bool go = true;
            string msg = g._("TDS-100 Not detected").ToUpper() + Environment.NewLine + g._("Please check your usb connection") + Environment.NewLine + g._("Check if is TSD Manager mode is active on your device") + Environment.NewLine + g._("Press ok and retry");
            // Programming needs a card reported over USB; without one only the help message is
            // shown.
            if (_downloadHandler._curCard == null) {
                clsMessageHandler.ShowMessage(msg, Buttons.cmd_ok);
                go = false;
            }
            if (go)
                _downloadHandler.RestartToProgram();
        }
        /// <summary>
        /// Gives the typed MAC as upper-case letters and digits with the colons removed, or an
        /// empty string. The mask keeps its prompt characters, so a partly typed address such as
        /// "00:11:__:__:__:__" fails the pattern and yields "". A full "00:11:22:aa:bb:cc" yields
        /// "001122AABBCC".
        /// </summary>
        private string getInputAddress
        {
            get
            {
                string bt = string.Empty;
                string inp = this.masked_MAC.Text.ToUpper().Replace(":", "");
                if (Regex.IsMatch(inp, @"^[0-9A-Z]+$")) bt = inp.ToUpper();
                return bt;
            }
        }
        private void CheckBtConnection()
        {
            string bt = getInputAddress;
            // While programming, the Bluetooth link is stopped and no new connection is tried
            // until the status changes.
            if (_downloadHandler._status == clsWebHandler.checkStatus.Programming)
            {
                if (_btConnectionHandler != null)
                    _btConnectionHandler.stop();
                return;
            }
            // Connects only when an address is typed, the handler exists and it is idle, so
            // repeated timer ticks do not start a second attempt.
            if (bt != string.Empty)
                if (_btConnectionHandler!=null)
                    if (_btConnectionHandler.isIdle)
                        _btConnectionHandler.connect(bt);
        }
        private void timer_connector_Tick(object sender, EventArgs e)
        {
            CheckBtConnection();
        }
        private void cmd_config_Click(object sender, EventArgs e)
        {
            FormAnagrafica frm = new FormAnagrafica();
            // The main window is hidden while the modal dialog is open. The garage name is read
            // back from the shared store once the dialog closes.
            Hide();
            frm.ShowDialog();
            t_garagedata.Text = clsDefs.store.Anagrafica.Garage;
            Show();
        }
        private void cmd_register_Click(object sender, EventArgs e)
        {
            FormSettings f = new FormSettings();
            Hide();
            f.ShowDialog();
            Show();
        }
        private void cmd_select_printer_Click(object sender, EventArgs e)
        {
            FormSelectPrinter f = new FormSelectPrinter();
            f.ShowDialog();
            // The setting is saved only when the dialog returns OK with a printer chosen;
            // cancelling leaves the label and the setting as they were.
            if (f.DialogResult == DialogResult.OK) {
                if (f._selected != null) {
                    t_cur_printer.Text = f._selected.printerName;
                    clsDefs.store.printer = f._selected.printerName;
                    clsDefs.store.save();
                }
            }
        }
        private void panel2_Paint(object sender, PaintEventArgs e)
        {
        }
        private void cmd_exit_Click(object sender, EventArgs e)
        {
            Close();
        }
        private void cmd_minimize_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }
        private void FormMain_Load(object sender, EventArgs e)
        {
            t_version.Text = " rel. " + clsDefs.version;
        }
        #endregion
        private void panel_header_Paint(object sender, PaintEventArgs e)
        {
        }
        private void cmd_unlock_MAC_Click(object sender, EventArgs e)
        {
            // The address box is disabled by the designer; enabling it lets the user type an
            // address, which the timer then uses to connect.
            this.masked_MAC.Enabled = true;
        }
        private void cb_languages_SelectedValueChanged(object sender, EventArgs e)
        {
        }
        private void button1_Click(object sender, EventArgs e)
        {
            // The links and the language handler of the first init are let go before they are
            // made again.
            if (_btConnectionHandler != null)
                _btConnectionHandler.stop();
            if (_usbHandler != null)
                _usbHandler.close();
            // Without this, InitAll would attach the language handler a second time, and each
            // selection would save and reload twice.
            cb_languages.SelectedValueChanged -= Cb_languages_SelectedValueChanged;
            this.InitAll();
        }
    }
}
