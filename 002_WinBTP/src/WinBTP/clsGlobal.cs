/*
 * Application settings that are serialized as XML to config.xml in clsDefs.AppFilePath through
 * clsConfigSaver. The constructor sets the defaults, among them the first default printer. save
 * first copies useProxy into the downloader's static flag and then writes the file. Load returns
 * the deserialized settings, or the object it was given when the file does not exist. clsPrinter
 * lists the installed printers for choosing one.
 */
using System;
using System.Collections.Generic;

using System.Xml.Serialization;
using System.Linq;

namespace WinBTP
{
    public class clsGlobal
    {
        [System.ComponentModel.DefaultValue(speed.standard)]


        const string filename = "config.xml";
        public speed CURRENT_SPEED { get; set; }


        public string lastSerialNumber { get; set; }
        public bool useProxy { get; set; }

        public string lastDeviceAddress { get; set; }
        public byte[] lastDeviceCrc { get; set; }

        public DeviceLibrary.Anagrafica Anagrafica { get; set; }
        public string printer { get; set; }

        public string language { get; set; }

        /// <summary>
        /// Copies the setting into a static flag of the downloader. It runs only in the constructor
        /// and in save.
        /// </summary>
        private void UpdateProxy()
        {
            DeviceLibrary.Net.clsFileDownloader._useProxy = useProxy;
        }

        public clsGlobal()
        {
            Anagrafica = new DeviceLibrary.Anagrafica();
            useProxy = true;
            lastSerialNumber = string.Empty;
            lastDeviceAddress = string.Empty;
            language = "en";
            // Enumerates the installed printers each time an instance is built, which includes
            // deserialization.
            printer = clsPrinter.getDefaultPrinter();
            UpdateProxy();
        }

        public void save()
        {
            UpdateProxy();
            clsConfigSaver<clsGlobal> cl = new clsConfigSaver<clsGlobal>();
            cl.Save(this, clsDefs.AppFilePath + filename);
        }

        /// <summary>
        /// Anagrafica and speed are passed as extra types to the serializer. When the file is
        /// missing, data itself is returned unchanged.
        /// </summary>
        public static clsGlobal Load(clsGlobal data)
        {
            clsConfigSaver<clsGlobal> cl = new clsConfigSaver<clsGlobal>();
            return cl.Load(data, clsDefs.AppFilePath + filename,typeof(DeviceLibrary.Anagrafica),typeof(speed));
        }
    }



    public class clsPrinter
    {
        public string printerName { get; set; }
        public bool isDefault { get; set; }

        /// <summary>
        /// A default printer gets a translated suffix, for example "Name - (Default printer)" with
        /// the English text.
        /// </summary>
        public override string ToString()
        {
            string str = printerName;
            if (isDefault)
                str += string.Format(" - ({0})", g._("Default printer"));
            return str;
        }


        public clsPrinter(string printer, bool isDefault)
        {
            this.printerName = printer;
            this.isDefault = isDefault;

        }

        /// <summary>
        /// Starts with the first installed printer and replaces it with the first one marked
        /// default. With no printers it returns an empty string.
        /// </summary>
        public static string getDefaultPrinter()
        {
            string rt = string.Empty;
            clsPrinter[] prnts = getPrinters();
            if (prnts.Length > 0)
            {
                rt = prnts[0].printerName;

                prnts = prnts.Where(t => t.isDefault).ToArray();
                if (prnts.Length > 0)
                    rt = prnts[0].printerName;
                
            }
            return rt;
        }

        public static clsPrinter[] getPrinters()
        {
            // One PrintDocument is reused: setting PrinterName first makes IsDefaultPrinter answer
            // for that printer.
            System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
            List<clsPrinter> lp = new List<clsPrinter>();
            foreach (String printer in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                pd.PrinterSettings.PrinterName = printer;
                lp.Add(new clsPrinter(printer, pd.PrinterSettings.IsDefaultPrinter));
            }
            return lp.ToArray();
        }



    }
}
