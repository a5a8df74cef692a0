/*
 * Saves objects to XML files and loads them back with XmlSerializer. Files live at path + "/" +
 * filename + ".xml". SaveFile creates the folder if needed and overwrites any earlier file.
 * LoadFile opens the file and hands the stream to ReadFromStream, which parses it into a T.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace DRARITEC.Generic {
    public class XmlUtils {
        private const string XmlPostfix = ".xml";

        public static void SaveFile<T>(string path, string filename, T obj) where T : class {
            var path_and_filename = path + "/" + filename + XmlPostfix;

            if (!Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }

            using (var file_stream = new FileStream(path_and_filename, FileMode.Create)) {
                var xml_serializer = new XmlSerializer(typeof(T));
                var xml_namespaces = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace keeps the serializer from
                // writing its xsi and xsd namespace declarations on the root element.
                xml_namespaces.Add(string.Empty, string.Empty);
                xml_serializer.Serialize(file_stream, obj, xml_namespaces);
                file_stream.Flush();
                file_stream.Close();
            }
        }

        public static T LoadFile<T>(string path, string filename) where T : class, new() {
            var path_and_filename = path + "/" + filename + XmlPostfix;

            // A missing folder or file is logged as an error and yields null, so callers must
            // check for null. A malformed file throws from Deserialize instead.
            if (!Directory.Exists(path) || !File.Exists(path_and_filename)) {
                Debug.LogError(string.Format("Couldn't find file \"{0}\" at \"{1}\"!", filename + XmlPostfix, path));
                return null;
            }

            return ReadFromStream<T>(new FileStream(path_and_filename, FileMode.Open));
        }

        /// <summary>
        /// Takes ownership of the stream, which is disposed when this method returns, even when
        /// parsing throws.
        /// </summary>
        public static T ReadFromStream<T>(Stream stream) where T : class, new() {
            using (stream) {
                var xml_serializer = new XmlSerializer(typeof(T));
                var xml_namespaces = new XmlSerializerNamespaces();
                xml_namespaces.Add(string.Empty, string.Empty);
                // DTDs are skipped and no external resources are resolved while reading.
                var reader_settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                T readed;
                using (var xml_reader = XmlReader.Create(stream, reader_settings)) {
                    readed = (T) xml_serializer.Deserialize(xml_reader);
                }
                stream.Flush();
                stream.Dispose();
                return readed;
            }
        }
    }
}
