/*
 * Stores downloaded games and textures as files in one cache folder under the persistent data
 * path. Every key or url maps to a file named by its hash. Games are only marked by a file's
 * presence, while textures are written as PNG and read back into new textures.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Downloaded games and textures, kept as files under the persistent data path.
/// </summary>
public static class GameCache
{
    static string PathFor(string key)
    {
        string dir = Path.Combine(Application.persistentDataPath, "cache");
        Directory.CreateDirectory(dir);
        // Each key becomes the hex SHA-1 of its UTF-8 bytes, which gives a fixed-length name that
        // is safe as a path for any url. The folder is created if absent on every call.
        return Path.Combine(dir, Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(key))));
    }

    static string GameKey(GameInfo info)
    {
        return "game_" + info.id;
    }

    public static bool isGameCached(GameInfo info)
    {
        // A built-in game counts as cached with no file at all.
        return info.built_in || File.Exists(PathFor(GameKey(info)));
    }

    public static void SaveGame(GameInfo info, byte[] bytes)
    {
        File.WriteAllBytes(PathFor(GameKey(info)), bytes);
    }

    public static bool isCached(string url)
    {
        return File.Exists(PathFor(url));
    }

    public static Texture2D LoadTexture(string url)
    {
        if (!isCached(url))
            return null;
        // LoadImage resizes the texture to the size of the stored image.
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(PathFor(url)));
        return texture;
    }

    public static void SaveTexture(Texture2D texture, string url)
    {
        // Textures are always saved as PNG, whatever format they were downloaded in.
        File.WriteAllBytes(PathFor(url), texture.EncodeToPNG());
    }
}
