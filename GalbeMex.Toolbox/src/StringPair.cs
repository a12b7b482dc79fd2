/*
 * A serializable pair of a string key and a string value; the empty constructor lets serializers
 * create it and then set both properties.
 */
using System;

namespace GalbeMex
{
  [Serializable]
  public class StringPair
  {
    public string Key { get; set; }
    public string Value { get; set; }

    public StringPair() { }
    public StringPair(string argKey, string argValue)
    {
      this.Key = argKey;
      this.Value = argValue;
    }
  }
}
