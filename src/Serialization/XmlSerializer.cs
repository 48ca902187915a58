/*
 * Wraps a System.Xml.Serialization.XmlSerializer built for one type and converts objects to UTF-8
 * XML strings and back. The namespace setting is made once in the constructor and reused by every
 * Serialize call.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace TorneFen.CarUtils.Serialization {
    /// <summary>
    /// 针对目标类型序列化
    /// XmlSerializer可自动缓存每个类型的XmlSerializer 
    /// </summary>
    public class XmlSerializer : ISerializer {

        private readonly System.Xml.Serialization.XmlSerializer _serializer;
        private readonly XmlSerializerNamespaces _xmlNameSpaces;

        /// <summary>
        /// 针对目标类型序列化
        /// </summary>
        /// <param name="type"></param>
        public XmlSerializer(Type type) {

            _serializer = new System.Xml.Serialization.XmlSerializer(type);
            _xmlNameSpaces = new XmlSerializerNamespaces();
            // Mapping an empty prefix to an empty namespace stops the xsi and xsd namespace
            // declarations from being written on the root element.
            _xmlNameSpaces.Add(string.Empty, string.Empty);
        }
        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public string Serialize(object obj) {
            using (var ms = new MemoryStream()) {
                _serializer.Serialize(ms, obj, _xmlNameSpaces);
                // The bytes written to the stream are decoded as UTF-8 to produce the returned
                // string.
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public object DeSerialize(string input) {
            var ms = new MemoryStream(Encoding.UTF8.GetBytes(input));
            try {
                // DTDs are skipped, and with no resolver set, no external resource is fetched
                // while reading.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                using (var reader = XmlReader.Create(ms, settings)) {
                    return _serializer.Deserialize(reader);
                }
            }
            finally {
                // The stream is closed in finally even when Deserialize throws on malformed input.
                ms.Close();
            }
        }
    }
}
