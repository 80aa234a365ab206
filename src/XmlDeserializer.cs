/*
 * Turns XML text into an object of a type chosen at runtime with XmlSerializer and reports
 * application/xml as its content type. The constructor needs reader settings, and
 * CreateDefaultSettings offers a set that skips comments, whitespace and processing instructions.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class XmlDeserializer : IDeserializer
{
    public const string XmlContentType = "application/xml";

    private readonly XmlReaderSettings settings;
    private readonly XmlSerializerNamespaces namespaces;

    public XmlDeserializer(XmlReaderSettings settings, XmlSerializerNamespaces namespaces)
    {
        if (settings == null)
        {
            throw new ArgumentNullException("settings");
        }
        this.settings = settings;

        // With no namespaces given, a default set maps the empty prefix to the empty namespace.
        if (namespaces == null)
        {
            namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, string.Empty);
        }
        this.namespaces = namespaces;
    }

    public string ContentType
    {
        get { return XmlContentType; }
    }

    public object Deserialize(TextReader input, Type type)
    {
        XmlReader reader = XmlReader.Create(input, settings);
        // MoveToContent skips the declaration and other non-content nodes so the serializer begins
        // at the root element.
        reader.MoveToContent();
        XmlSerializer serializer = new XmlSerializer(type);
        return serializer.Deserialize(reader);
    }

    public static XmlReaderSettings CreateDefaultSettings()
    {
        return new XmlReaderSettings
        {
            CloseInput = false,
            ConformanceLevel = ConformanceLevel.Auto,
            IgnoreComments = true,
            IgnoreWhitespace = true,
            IgnoreProcessingInstructions = true,
            XmlResolver = null
        };
    }
}
