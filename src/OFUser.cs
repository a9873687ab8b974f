using System;
using UnityEngine;

/// <summary>
/// The offline user: an id and a token drawn once and kept in PlayerPrefs.
/// </summary>
public class OFUser
{
    public static JSON GetUserJSON()
    {
        if (!PlayerPrefs.HasKey("OF_USER_SECRET"))
        {
            PlayerPrefs.SetInt("OF_USER_ID", UnityEngine.Random.Range(100000, 1000000));
            PlayerPrefs.SetString("OF_USER_SECRET", Guid.NewGuid().ToString("N"));
        }
        int id = PlayerPrefs.GetInt("OF_USER_ID", 0);
        var json = new JSON();
        json.fields.Add("id", id);
        json.fields.Add("name", "Player " + id);
        json.fields.Add("auth_secret", PlayerPrefs.GetString("OF_USER_SECRET", string.Empty));
        return json;
    }
}
