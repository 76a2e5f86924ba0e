using System;
using System.IO.Ports;

namespace SyvaBex.Aclas
{
    /// <summary>
    /// The register on its serial port: one text line a command, one answer line back.
    /// </summary>
    class AclasRegister : IDisposable
    {
        SerialPort port;
        int retryCount;

        public AclasRegister(string portName, int timeout, int retryCount)
        {
            port = new SerialPort(portName) { ReadTimeout = timeout, WriteTimeout = timeout };
            this.retryCount = retryCount;
        }

        public bool Open()
        {
            try
            {
                port.Open();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the line again when no answer comes within the timeout, up to the retry count;
        /// returns null when the register never answers.
        /// </summary>
        public string Send(string line)
        {
            for (int i = 0; i <= retryCount; i++)
            {
                try
                {
                    port.DiscardInBuffer();
                    port.WriteLine(line);
                    return port.ReadLine().TrimEnd('\r');
                }
                catch (TimeoutException)
                {
                }
            }
            return null;
        }

        public void Dispose()
        {
            port.Dispose();
        }
    }
}
