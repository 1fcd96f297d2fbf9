// Stand-in for GsmComm (the GSM modem library the parents' SMS is sent through): a device, so a plain
// one. GsmCommMain has the modem's open/closed state; each message sent while it is open is appended,
// one line each (time, port, number, text), to the outbox file named by the appSettings key
// "GsmOutbox" (a path, "~/" = the site's root), where a person or a test reads it.
using System;
using System.Configuration;
using System.IO;
using System.Web.Hosting;

namespace GsmComm.PduConverter
{
    public class SmsSubmitPdu
    {
        public SmsSubmitPdu(string userDataText, string destinationAddress)
        {
            UserDataText = userDataText;
            DestinationAddress = destinationAddress;
        }

        public string UserDataText { get; private set; }

        public string DestinationAddress { get; private set; }
    }
}

namespace GsmComm.GsmCommunication
{
    public class GsmCommMain
    {
        static readonly object outboxLock = new object();
        readonly int portNumber;
        bool open;

        public GsmCommMain(int portNumber, int baudRate, int timeout)
        {
            this.portNumber = portNumber;
        }

        static string Outbox
        {
            get
            {
                string path = ConfigurationManager.AppSettings["GsmOutbox"];
                if (string.IsNullOrEmpty(path))
                    throw new InvalidOperationException("No GSM outbox set (appSettings GsmOutbox).");
                return path.StartsWith("~") ? HostingEnvironment.MapPath(path) : path;
            }
        }

        public void Open()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Outbox));
            open = true;
        }

        public bool IsOpen()
        {
            return open;
        }

        public void Close()
        {
            open = false;
        }

        public void SendMessage(PduConverter.SmsSubmitPdu pdu)
        {
            if (!open)
                throw new InvalidOperationException("Port not open.");
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\tCOM" + portNumber + "\t" + pdu.DestinationAddress + "\t"
                + pdu.UserDataText.Replace("\r", " ").Replace("\n", " ") + Environment.NewLine;
            lock (outboxLock)
                File.AppendAllText(Outbox, line);
        }
    }
}
