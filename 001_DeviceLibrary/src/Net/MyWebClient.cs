/*
 * A WebClient whose every request gets a 30-second timeout when it is created.
 */
#region using
using System;
using System.Net;
#endregion

namespace DeviceLibrary.Net
{
    public class MyWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest w = base.GetWebRequest(uri);
            w.Timeout = 30000; // 30 secs
            return w;
        }
    }
}
