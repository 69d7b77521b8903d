using System;
using System.Collections.Concurrent;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Extensions.Configuration;

namespace GALLANIX.WebServer.Services
{
    /// <summary>
    /// The settings that Program loads once; the handlers and EncryptionUtil read them.
    /// </summary>
    public static class WebServerSettings
    {
        public static IConfiguration Configuration { get; set; }
    }

    /// <summary>
    /// Writes and reads the XML of the CommServe messages. The root element is the full type name, so
    /// that two types of one name in different namespaces stay apart.
    /// </summary>
    public static class MessageXml
    {
        private static readonly ConcurrentDictionary<Type, XmlSerializer> serializers = new();

        private static XmlSerializer For(Type type) => serializers.GetOrAdd(type, t => new XmlSerializer(t, new XmlRootAttribute(t.FullName)));

        public static string Write(object message)
        {
            var writer = new StringWriter();
            For(message.GetType()).Serialize(writer, message);
            return writer.ToString();
        }

        public static string RootName(string xml)
        {
            using var reader = XmlReader.Create(new StringReader(xml));
            reader.MoveToContent();
            return reader.LocalName;
        }

        public static object Read(string xml, Type type) => For(type).Deserialize(new StringReader(xml));
    }

    public static class XMLDecoder
    {
        /// <summary>
        /// Fills target from an XML text of its type; an empty text leaves target as it is.
        /// </summary>
        public static void ReadXml(string xml, object target)
        {
            if (string.IsNullOrEmpty(xml))
                return;
            object source = MessageXml.Read(xml, target.GetType());
            foreach (var property in target.GetType().GetProperties())
                property.SetValue(target, property.GetValue(source));
        }
    }
}
