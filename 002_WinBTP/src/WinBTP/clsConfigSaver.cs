using System;
using System.IO;
using System.Xml.Serialization;

namespace WinBTP
{
    /// <summary>
    /// classe statica per il salvataggio e caricamento delle configurazioni
    /// </summary>
    class clsConfigSaver<T>
    {
        /// <summary>
        /// Paths are built once from ProductName under the all-users application data folder.
        /// Nothing here creates those directories.
        /// </summary>
        static public String fileMainPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + System.Windows.Forms.Application.ProductName;
        static public String PathData = fileMainPath + @"\" + @"Extra" + @"\";
        static public String CfgData = fileMainPath + @"\" + @"Config" + @"\";
        static public String PrintData = fileMainPath + @"\" + @"User" + @"\";
        static public String CfgFile = CfgData + @"config.xml";

        /// <summary>
        /// metodo per il salvataggio in modo serializzato o xml
        /// </summary>
        /// <param name="data">Oggetto da salvare</param>
        /// <param name="file">file da salvare in serializzazione</param>
        public void Save(T data, String file)
        {
            // The serializer uses the runtime type of data, so data must not be null. File.Create
            // overwrites an existing file.
            XmlSerializer xs = new XmlSerializer(data.GetType());

            using (Stream xml = File.Create(file))
            {
                xs.Serialize(xml, data);
                xml.Close();
            }


        }
        public T Load(T obj, String file)
        {
            return Load(obj, file, new Type[0]);
        }

            /// <summary>
            /// metodo per il caricamento di un oggetto in modo serializzato o xml
            /// </summary>
            /// <param name="obj">Oggetto da caricare</param>
            /// <param name="file">file da leggere in formato serializzato</param>
        public T Load(T obj, String file, params Type[] types)
        {
            // When the file is missing, obj is returned unchanged, so callers pass in the defaults
            // to fall back on.
            if (File.Exists(file))
            {

                // obj must not be null, since its runtime type picks the serializer. types lists
                // extra types the XML may contain.
                XmlSerializer xs = new XmlSerializer(obj.GetType(), types);

                using (Stream st = File.Open(file, FileMode.Open, FileAccess.Read))
                {
                    obj = (T)xs.Deserialize(st);
                    st.Close();

                }
            }
            return obj;
        }

        
    }
}
