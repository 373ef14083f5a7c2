using System;
using System.Text;

namespace DeviceLibrary
{
    public class clsBinaryHelper
    {
        public static string BufferToString(byte[] buffer, int columns)
        {
            StringBuilder strBuilder = new StringBuilder();

            int i = 0;
            var strBuilder2 = new StringBuilder();
            foreach (byte b in buffer)
            {
                // Lowercase hex padded to two digits, so byte 10 becomes "0a ".
                strBuilder.Append(Convert.ToString(b, 16).PadLeft(2, '0') + " ");

                // Bytes 0 to 20 show as a space; bytes above 127 decode as "?".
                if (b > 20)
                {
                    strBuilder2.Append(Encoding.ASCII.GetString(new byte[] { b }));
                }
                else
                {
                    strBuilder2.Append(" ");
                }

                i++; if ((i % 4)==0)
                {
                    strBuilder.Append(" | ");
                }

                // Zero columns makes the modulo throw; each full row gets its text column, then a
                // new line. A last, partial row gets its text column after the loop.
                if ((i % columns) == 0)
                {
                    strBuilder.Append(" --- ");
                    strBuilder.Append(strBuilder2);
                    strBuilder2 = new StringBuilder();
                    strBuilder.AppendLine("");
                }
            }
            if (strBuilder2.Length > 0)
            {
                strBuilder.Append(" --- ");
                strBuilder.Append(strBuilder2);
            }
            return strBuilder.ToString();
        }
    }
}
