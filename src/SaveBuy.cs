using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The purchase keys bought so far, listed in PlayerPrefs "Buys".
/// </summary>
public class SaveBuy
{
    public static SaveBuy instance = new SaveBuy();

    public void Save(string key)
    {
        List<string> buys = new List<string>(GetBuys());
        if (!buys.Contains(key))
        {
            buys.Add(key);
            PlayerPrefs.SetString("Buys", string.Join(",", buys));
        }
    }

    public string[] GetBuys()
    {
        return PlayerPrefs.GetString("Buys").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
    }
}
