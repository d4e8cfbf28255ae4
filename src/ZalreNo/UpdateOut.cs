/*
 * Holds a version-check result: a status code and message, the app code, the minimum and current
 * versions, and a URL.
 */
using System;

namespace ZalreNo
{
    public class UpdateOut
    {
        public int code { get; set; }
        public string msg { get; set; }
        //2014-10-24 16:39:06
        public string app_code { get; set; }
        public string MinVersion { get; set; }
        public string Version { get; set; }
        public string URL { get; set; }
    }
}
