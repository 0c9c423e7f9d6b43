namespace ZALTANO.DriversWorkSpace
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Xml.Serialization;

    /// <summary>
    /// Сериализация объектов в сжатую строку и обратно (XML, GZip, Base64).
    /// </summary>
    static class SerializeHelper
    {
        public static string CompressData<T>(T data)
        {
            using (MemoryStream targetStream = new MemoryStream())
            {
                using (GZipStream zipStream = new GZipStream(targetStream, CompressionMode.Compress, true))
                {
                    new XmlSerializer(typeof(T)).Serialize(zipStream, data);
                }

                return Convert.ToBase64String(targetStream.ToArray());
            }
        }

        public static T DecompressData<T>(string data)
        {
            using (MemoryStream sourceStream = new MemoryStream(Convert.FromBase64String(data)))
            using (GZipStream zipStream = new GZipStream(sourceStream, CompressionMode.Decompress))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(zipStream);
            }
        }
    }
}
