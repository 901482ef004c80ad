/*
 * Sends and receives whole strings over a stream such as a named pipe, framing each as a two-byte
 * length followed by UTF-16 bytes. Both methods share one stream and one encoding, so each end
 * must read and write in the same order.
 */
using System;
using System.IO;
using System.Text;

namespace MelveVel
{
    internal class StreamString
    {
        private Stream ioStream;
        /// <summary>
        /// The default UnicodeEncoding is little-endian UTF-16, two bytes per ordinary character.
        /// </summary>
        private UnicodeEncoding streamEncoding;

        public StreamString(Stream ioStream)
        {
            this.ioStream = ioStream;
            streamEncoding = new UnicodeEncoding();
        }

        public string ReadString()
        {
            int len = 0;

            // Length prefix is two bytes, high byte first: bytes 1 and 2 mean 258 bytes, 129
            // UTF-16 characters.
            len = ioStream.ReadByte() * 256;
            len += ioStream.ReadByte();
            // ReadByte returns -1 at end of stream, so two failed reads give -257 and stop here.
            if (len < 0)
            {
                throw new EndOfStreamException();
            }
            var inBuffer = new byte[len];
            // A pipe may deliver the string in several pieces.
            for (int read = 0, count; read < len; read += count)
            {
                count = ioStream.Read(inBuffer, read, len - read);
                if (count == 0)
                {
                    throw new EndOfStreamException();
                }
            }

            return streamEncoding.GetString(inBuffer);
        }

        public int WriteString(string outString)
        {
            byte[] outBuffer = streamEncoding.GetBytes(outString);
            int len = outBuffer.Length;
            // The two-byte prefix can express at most 65535 bytes.
            if (len > UInt16.MaxValue)
            {
                len = UInt16.MaxValue;
            }
            ioStream.WriteByte((byte)(len / 256));
            ioStream.WriteByte((byte)(len & 255));
            ioStream.Write(outBuffer, 0, len);
            // Flushing after each message lets the peer's ReadString see it at once.
            ioStream.Flush();

            // Counts the full encoded length plus the two prefix bytes, even when the write was
            // capped.
            return outBuffer.Length + 2;
        }
    }
}
