using System;
using System.IO;

/// <summary>
/// Reads an object of the given type from text; the cat's clip data and the saved game are read
/// through it.
/// </summary>
public interface IDeserializer
{
    string ContentType { get; }

    object Deserialize(TextReader input, Type type);
}
