/*
 * Reads and writes values under the app_base registry key, falling back to a given default on
 * reads, and closes both held keys on Dispose.
 */
using System;
using Microsoft.Win32;


namespace DeviceLibrary
{
    public class clsRegistry : IDisposable
    {

        private const string BB = "Vendorsite";
        private RegistryKey bb_base;
        private RegistryKey app_base;
        private const string MAIN_ROOT = "BBUpdaterService";

        /// <summary>
        /// Returns defaultVal when app_base is null, when GetValue throws, or when the value does
        /// not exist.
        /// </summary>
        public object GetVal(object defaultVal, string key)
        {
            object buf = null;

            try
            {
                if (app_base != null)
                {
                    buf = app_base.GetValue(key);
                }



            }
            catch { }

            if (buf == null)
            {
                buf = defaultVal;
            }

            return buf;
        }
        /// <summary>
        /// Returns false only when SetValue throws. With app_base null nothing is written and true
        /// is still returned.
        /// </summary>
        public bool SetVal(object val, string key)
        {
            bool b = true;
            try
            {
                if (app_base != null) app_base.SetValue(key, val);
            }
            catch
            {
                b = false;
            }

            return b;
        }

        private class KeyVals
        {
            public const string K_ITEM_DATA = "ItemData";

        }
        /// <summary>
        /// Opens subKey for writing, and creates it with read-write subtree permission when it does
        /// not exist.
        /// </summary>
        private RegistryKey OpenCreate(RegistryKey root, string subKey)
        {
            RegistryKey rk = null;

            rk = root.OpenSubKey(subKey, true);

            if (rk == null)
            {
                rk = root.CreateSubKey(subKey, RegistryKeyPermissionCheck.ReadWriteSubTree);
            }
            return rk;
        }

        public clsRegistry()
        {

        }

        public void Dispose()
        {
            if (app_base != null) app_base.Close();
            if (bb_base != null) bb_base.Close();
        }
    }
}
