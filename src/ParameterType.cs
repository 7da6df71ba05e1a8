/*
 * Holds two small text parsers. DamageRange reads "low-high" or a single number and returns a
 * random value inside that range. MethodParameter reads "key:value;key:value" pairs and answers
 * lookups by key.
 */
using System;
using System.Collections.Generic;


public class DamageRange
{

    private float up;
    private float down;

    public DamageRange()
    {
        
    }

    public void Parse(string s)
    {
        // "2-5" gives down 2, up 5, and "3" gives both 3. A leading minus such as "-1" splits into
        // an empty first part, and float.Parse throws on it. Parsing uses the current culture.
        if (s.Contains("-"))
        {
            string[] temp = s.Split('-');
            down = float.Parse(temp[0]);
            up = float.Parse(temp[1]);
        }
        else
        {
            up = down = float.Parse(s);
        }
    }

    public float GetRangeValue()
    {
        // Both bounds are scaled by 10, drawn with Unity's float Random.Range, then scaled back: a
        // range of 2 to 5 draws from 20 to 50 and returns 2 to 5.
        float result = UnityEngine.Random.Range(down * 10, up * 10);
        result *= 0.1f;
        return result;
    }
}


public class MethodParameter
{
    private Dictionary<string, string> parameters = new Dictionary<string, string>();

    public MethodParameter()
    {
        
    }

    public void Parse(string s)
    {
        if (s.Contains(";"))
        {
            // A trailing ";" leaves an empty segment, and contents[1] then throws. A repeated key,
            // including one from an earlier Parse call, makes Add throw.
            string[] temps = s.Split(';');

            for (int i = 0; i < temps.Length; i++)
            {
                string[] contents = temps[i].Split(':');
                parameters.Add(contents[0], contents[1]);
            }
        }
        else
        {
            string[] contents = s.Split(':');
            parameters.Add(contents[0], contents[1]);
        }
    }

    public string GetValueByKey(string key)
    {
        if (parameters.ContainsKey(key))
            return parameters[key];
        // Returns null for an unknown key, so callers must test for it.
        return null;
    }
}
