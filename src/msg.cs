/*
 * Serializable pair of a string key and an integer value.
 */
using System;

[Serializable]
public class msg
{
    public string key;
    public int value;
}
