using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The saved game and the bubble game's touch and cat-movement flags.
/// </summary>
public static class GameData
{
    public static GameState S = new GameState();

    public static bool isTouchScreen;
    public static bool isCatMovingToBubble;
    public static bool isCatMovingHome;

    static string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "GameState.xml"); }
    }

    /// <summary>
    /// Reads the player's save file; with none, the game starts from a new state.
    /// </summary>
    public static void Load()
    {
        S = new GameState();
        if (!File.Exists(SavePath))
        {
            return;
        }
        IDeserializer deserializer = new XmlDeserializer(XmlDeserializer.CreateDefaultSettings(), null);
        using (var reader = File.OpenText(SavePath))
        {
            S = (GameState)deserializer.Deserialize(reader, typeof(GameState));
        }
    }

    public static void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        using (var writer = File.CreateText(SavePath))
        {
            new XmlSerializer(typeof(GameState)).Serialize(writer, S);
        }
    }
}
