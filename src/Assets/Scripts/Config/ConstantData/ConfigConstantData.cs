/*
 * A single key and its string value from the constant table.
 */
using UnityEngine;

public class ConfigConstantData : ConfigBase
{
    public string key;
    public string value;
}
