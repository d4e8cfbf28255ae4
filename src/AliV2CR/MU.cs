/*
 * Holds static helpers: two blocking HTTP POST senders that return the reply body as UTF-8 text,
 * modal message-box wrappers, an exception-to-text formatter used for logging, and a file
 * downloader. The two HttpReq overloads run the same steps. They differ only in where the timeout
 * comes from: the shared GParam.httpTimeOut setting or a caller-supplied value, both in seconds.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Net;
using System.IO;

namespace AliV2CR
{
    public class MU//尽量加上public，如果要给VB使用，这个是一定的
    {
        /// <summary>
        /// Both the connect/response timeout and the stream read/write timeout come from
        /// GParam.httpTimeOut in seconds, so a setting of 30 gives 30000 ms for each.
        /// </summary>
        public static string HttpReq(string url, string postStr)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(postStr);
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Timeout = GParam.httpTimeOut * 1000;
            request.ReadWriteTimeout = GParam.httpTimeOut * 1000;
            request.Method = "POST";
            // With keep-alive off, each call opens its own connection and lets it close after the
            // reply instead of reusing it.
            request.KeepAlive = false;
            request.ContentType = "application/json;charset=utf-8";
            // The length is the UTF-8 byte count, not the character count, so a body holding one
            // Chinese character sends three bytes.
            request.ContentLength = bytes.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
            // For non-success HTTP status codes, GetResponse throws a WebException, so the caller
            // gets an exception rather than the error body.
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            byte[] bytes_Return;
            using (Stream stream = response.GetResponseStream())
            {
                int BufferSize = 1024;
                int ReadSize = 0;
                using (MemoryStream ms = new MemoryStream())
                {
                    Byte[] buffer = new Byte[BufferSize];
                    // Reads 1 KB chunks until Read returns 0. The final pass writes zero bytes,
                    // which leaves the buffer unchanged.
                    do
                    {
                        ReadSize = stream.Read(buffer, 0, BufferSize);
                        ms.Write(buffer, 0, ReadSize);
                    } while (ReadSize > 0);

                    bytes_Return = ms.ToArray();//转换成byte[]               
                }
            }
            // The body is always decoded as UTF-8, whatever charset the server declares.
            return Encoding.UTF8.GetString(bytes_Return);
        }


        /// <summary>
        /// Identical to the overload above, except that the timeout in seconds comes from the
        /// caller, so 5 gives 5000 ms for both timeouts.
        /// </summary>
        public static string HttpReq(string url, string postStr, int timeOut)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(postStr);
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Timeout = timeOut * 1000;
            request.ReadWriteTimeout = timeOut * 1000;
            request.Method = "POST";
            request.KeepAlive = false;
            request.ContentType = "application/json;charset=utf-8";
            request.ContentLength = bytes.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            byte[] bytes_Return;
            using (Stream stream = response.GetResponseStream())
            {
                int BufferSize = 1024;
                int ReadSize = 0;
                using (MemoryStream ms = new MemoryStream())
                {
                    Byte[] buffer = new Byte[BufferSize];
                    do
                    {
                        ReadSize = stream.Read(buffer, 0, BufferSize);
                        ms.Write(buffer, 0, ReadSize);
                    } while (ReadSize > 0);

                    bytes_Return = ms.ToArray();//转换成byte[]               
                }
            }
            return Encoding.UTF8.GetString(bytes_Return);
        }



        /// <summary>
        /// 显示YesNo消息提示框
        /// </summary>
        public static DialogResult ShowYNtop(string msg)
        {
            // ServiceNotification shows the box on the active desktop without an owner window. The
            // call blocks until the user answers and returns the clicked button.
            return MessageBox.Show(msg, "确定", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
        }

        /// <summary>
        /// 显示OKCancel消息提示框
        /// </summary>
        public static DialogResult ShowOKCancel_top(string msg)
        {
            return MessageBox.Show(msg, "确定", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
        }

        /// <summary>
        /// 显示YesNoCancel消息提示框
        /// </summary>
        public static DialogResult ShowYesNoCancel_top(string msg)
        {
            return MessageBox.Show(msg, "确定", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
        }

        /// <summary>
        /// 显示OK消息提示框
        /// </summary>
        public static DialogResult ShowOK_top(string msg)
        {
            return MessageBox.Show(msg, "确定", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
        }

        /// <summary>
        /// Returns an empty string for null. Otherwise it builds type, message and stack trace
        /// lines, then appends one level of InnerException. Deeper nested exceptions are not
        /// included.
        /// </summary>
        public static string GED(Exception ex)
        {
            string resultStr = string.Empty;
            if (ex == null)
            {
                return resultStr;
            }
            try
            {
                resultStr = string.Format("异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.GetType().Name, ex.Message, ex.StackTrace);
                if (ex.InnerException != null)
                {
                    resultStr += string.Format("InnerException异常类型：{0}\r\n异常消息：{1}\r\n异常信息：{2}\r\n", ex.InnerException.GetType().Name, ex.InnerException.Message, ex.InnerException.StackTrace);
                }
            }
            catch { }
            return resultStr;
        }

        public static void DownLoadFile(string URL, string FileFullName)
        {
            // The download goes into a new file, which replaces one of the same name.
            HttpWebRequest Myrq = (HttpWebRequest)HttpWebRequest.Create(URL);
            Myrq.Method = "GET";
            using (HttpWebResponse myrp = (HttpWebResponse)Myrq.GetResponse())
            using (Stream st = myrp.GetResponseStream())
            using (Stream so = new FileStream(FileFullName, FileMode.Create, FileAccess.Write))
            {
                byte[] by = new byte[1024];
                int osize = st.Read(by, 0, by.Length);
                while (osize > 0)
                {
                    // Lets the calling thread's message loop process pending window messages
                    // between 1 KB chunks while the download blocks.
                    System.Windows.Forms.Application.DoEvents();
                    so.Write(by, 0, osize);
                    // Flushing after each chunk pushes the bytes written so far to the file as the
                    // download proceeds.
                    so.Flush();
                    osize = st.Read(by, 0, by.Length);
                }
            }
            // Blocks for another half second after the response and file streams are closed.
            System.Threading.Thread.Sleep(500);
        }
    }
}
