/*
 * Enemy record saved in PlayerPrefs as one SEPARATOR-joined string of id, type number, army key,
 * magic and setting. Load accepts three to five fields, sets any missing magic and setting to 0,
 * and returns null for any other count. The defeated flag can only be written, under a key that
 * combines the player id and the enemy id.
 */
using UnityEngine;

[System.Serializable]
public class Enemy
{
    public enum Type
    {
        Gang,
        Castle,
        Crypt
    }

    /// <summary>
    /// If id or army contains this character, Load sees extra fields and returns null.
    /// </summary>
    private const char SEPARATOR = '&';

    public string id;
    public Type type;
    public string army;

    public int setting;
    public int magic;

    public Enemy(string id, Type type, string army, int magic = 0, int setting = 0)
    {
        this.id = id;
        this.type = type;
        this.army = army;

        this.setting = setting;
        this.magic = magic;
    }

    public bool defeated
    {
        set { PlayerPrefs.SetInt(string.Format("player.{0}.enemy.{1}.defeated", Player.id, id), value ? 1 : 0); }
    }

    public void Save(string url)
    {
        // Example: id "e1", Castle, army "a", magic 2 and setting 0 are saved as "e1&1&a&2&0".
        PlayerPrefs.SetString(url, string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}", SEPARATOR, id, (int)type, army, magic, setting));
    }

    public static Enemy Load(string url)
    {
        string[] parsed = PlayerPrefs.GetString(url).Split(SEPARATOR);

        if (parsed.Length == 3)
            return new Enemy(parsed[0], (Type)(int.Parse(parsed[1])), parsed[2]);

        if (parsed.Length == 4)
            return new Enemy(parsed[0], (Type)(int.Parse(parsed[1])), parsed[2], int.Parse(parsed[3]));

        if (parsed.Length == 5)
            return new Enemy(parsed[0], (Type)(int.Parse(parsed[1])), parsed[2], int.Parse(parsed[3]), int.Parse(parsed[4]));

        return null;
    }
}
