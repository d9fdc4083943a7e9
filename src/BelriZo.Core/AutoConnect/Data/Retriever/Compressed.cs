/*
 * Holds a byte payload and turns it back into a string on demand through ToString.
 * FromUncompressed gzips a string's raw two-bytes-per-char form. FromCompressed wraps caller bytes
 * tagged as gzip, zlib or plain UTF-8. ToString picks the decoder from the stored DecompressType.
 * Gzip and zlib output is then read as two bytes per char, not as UTF-8, so such payloads decode
 * to readable text only when they hold UTF-16 in this machine's byte order.
 */
namespace BelriZo.Core.AutoConnect.Data.Retriever
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Runtime.CompilerServices;

    public class Compressed
    {
        /// <summary>
        /// GZip is member 0, so it is also the value of any field left unset; that is why
        /// FromUncompressed output decodes correctly without setting the type.
        /// </summary>
        public enum DecompressType
        {
            GZip,
            Zlib,
            Utf8
        }

        /// <summary>
        /// Set only by FromCompressed; objects from FromUncompressed keep the default GZip, which
        /// matches the format CompressString writes.
        /// </summary>
        private DecompressType decompressType_;
        private byte[] compressed_;

        public static Compressed FromUncompressed(string source)
        {
            Compressed compressed = new Compressed();
            compressed.compressed_ = CompressString(source);
            return compressed;
        }

        /// <summary>
        /// Any source that is not a byte[] is ignored, leaving compressed_ null, and ToString then
        /// returns "". Utf8 marks bytes that are UTF-8 text and not compressed at all.
        /// </summary>
        public static Compressed FromCompressed(object capsCompressed, DecompressType decompressType = DecompressType.GZip)
        {
            Compressed compressed = new Compressed();
            if (capsCompressed is byte[] bytes)
            {
                compressed.decompressType_ = decompressType;
                // The caller's array is stored by reference, so later changes to it show up in
                // AsBytes and ToString.
                compressed.compressed_ = bytes;
            }
            return compressed;
        }

        public byte[] AsBytes()
        {
            // Returns the stored array itself, not a copy, and null when FromCompressed was given
            // a non-array source.
            return this.compressed_;
        }

        /// <summary>
        /// Zlib data is read with ZLibStream, which takes the zlib header and checksum.
        /// </summary>
        private string DecompressBytesToString(byte[] compressed)
        {
            Stream stream = null;
            // Utf8 returns before the using block; the other two cases wrap the input in a
            // MemoryStream and decompress it.
            switch (this.decompressType_)
            {
                case DecompressType.GZip:
                    stream = new GZipStream(new MemoryStream(compressed), CompressionMode.Decompress);
                    break;

                case DecompressType.Zlib:
                    stream = new ZLibStream(new MemoryStream(compressed), CompressionMode.Decompress);
                    break;

                case DecompressType.Utf8:
                    return System.Text.Encoding.UTF8.GetString(compressed);
            }
            // Disposing the decompression stream also disposes the MemoryStream under it. The
            // decompressed bytes then pass through GetString, so 6 output bytes become a 3-char
            // string.
            using (stream)
                return GetString(ReadWholeStream(stream), 0, -1);
        }

        public static byte[] GetBytes(string str)
        {
            // Two bytes per char: a 3-char string gives 6 bytes. BlockCopy copies the chars as
            // they sit in memory, so the byte order is the machine's. A null string throws on
            // str.Length.
            byte[] dst = new byte[str.Length * 2];
            Buffer.BlockCopy(str.ToCharArray(), 0, dst, 0, dst.Length);
            return dst;
        }

        /// <summary>
        /// Two bytes make one char; for 4 bytes the result holds 2 chars, and an odd last byte
        /// fills one more.
        /// </summary>
        public static string GetString(byte[] bytes, int index = 0, int count = -1)
        {
            // The only call in this class, from DecompressBytesToString, passes index 0 and count
            // -1, so the whole array is used.
            count = (count == -1) ? bytes.Length : count;
            // Rounds up so the char buffer has room for every byte: 5 bytes need (5+1)/2 = 3
            // chars, which is 6 bytes of space, and the sixth byte stays zero.
            char[] destination = new char[(count + 1) / 2];
            Buffer.BlockCopy(bytes, index, destination, 0, count);
            return new string(destination);
        }

        private static byte[] CompressString(string uncompressed)
        {
            MemoryStream baseStream = new MemoryStream();
            // The third argument leaves baseStream open after the gzip stream is closed, so its
            // position and buffer can still be read.
            GZipStream stream = new GZipStream(baseStream, CompressionMode.Compress, true);
            new MemoryStream(GetBytes(uncompressed)).WriteTo(stream);
            stream.Flush();
            // Closing writes the final gzip block and footer; reading baseStream before this would
            // give a truncated archive.
            stream.Close();
            // After Close, Position sits at the end of everything written, so it equals the
            // compressed length.
            int count = (int) baseStream.Position;
            baseStream.Position = 0L;
            byte[] buffer = new byte[count];
            // GetBuffer returns the whole internal buffer, which can be longer than the data, so
            // only count bytes are copied out.
            Buffer.BlockCopy(baseStream.GetBuffer(), 0, buffer, 0, buffer.Length);
            return buffer;
        }

        public static byte[] ReadWholeStream(Stream stream)
        {
            int read;
            MemoryStream result = new MemoryStream();
            // Reads in 8192-byte chunks.
            byte[] buffer = new byte[0x2000];
            do
            {
                // The loop ends when Read returns 0; that last pass writes zero bytes and changes
                // nothing. The stream is read from its current position and is neither rewound nor
                // disposed here.
                read = stream.Read(buffer, 0, buffer.Length);
                result.Write(buffer, 0, read);
            }
            while (read > 0);
            return result.ToArray();
        }

        public override string ToString()
        {
            return ((this.compressed_ == null) ? "" : this.DecompressBytesToString(this.compressed_));
        }
    }
}
