// Stand-in for OpenNETCF.IO.Serial.Port, the serial port of OpenNETCF's serial port library.
// The device (a tty, a pseudo-terminal or a plain file) is read as a file: Mono's own SerialPort
// cannot open a pseudo-terminal. The line speed is kept but not set on the device.
using System.IO;

namespace OpenNETCF.IO.Serial
{
    public class Port
    {
        private FileStream m_stream;

        public Port(string portName, BaudRates baudRate)
        {
            PortName = portName;
            BaudRate = baudRate;
        }

        public string PortName { get; private set; }

        public BaudRates BaudRate { get; private set; }

        /// <summary>
        /// Opens the device for reading; throws if it cannot be opened.
        /// </summary>
        public void Open()
        {
            m_stream = new FileStream(PortName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
        }

        /// <summary>
        /// Reads what the device has sent, waiting for it if there is none yet; 0 at the end of a file.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            return m_stream.Read(buffer, offset, count);
        }

        public void Close()
        {
            if (m_stream != null)
            {
                m_stream.Dispose();
                m_stream = null;
            }
        }
    }
}
