/*
 * A serializable pair of an int key and a string value; the empty constructor lets serializers
 * create it and then set both properties.
 */
using System;

namespace GalbeMex
{
  /// <summary>
  /// Int32, string értékpár.
  /// </summary>
  [Serializable]
  public class Int32StringPair
  {
    public int Key { get; set; }
    public string Value { get; set; }

    public Int32StringPair() { }
    public Int32StringPair(int argKey, string argValue)
    { 
      this.Key = argKey;
      this.Value = argValue;
    }
  }
}
