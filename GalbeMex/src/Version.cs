/*
 * A four-part version number (Major.Minor.Revision.Build) that XmlSerializer can write as element
 * text. The serializer ignores the separate parts; instead Value round-trips through ToString and
 * the private ParseParts, which reads up to four dot-separated decimal numbers. Parse, TryParse and
 * the string constructor all go through ParseParts, and the < and > operators compare the parts in
 * order from Major to Build.
 */
using System;
using System.Xml.Serialization;

namespace GalbeMex
{
  /// <summary>
  /// .Net nem szerializálhatja a Version típust, ez emiatt van szükség erre
  /// </summary>
  [Serializable]
  public class Version
  {
    /// <summary>
    /// Each part is kept out of the XML on its own; Value carries all four together.
    /// </summary>
    [XmlIgnore]
    public int Major { get; set; }
    [XmlIgnore]
    public int Minor { get; set; }
    [XmlIgnore]
    public int Revision { get; set; }
    [XmlIgnore]
    public int Build { get; set; }

    /// <summary>
    /// Igy tudja szerializálni az xml serializer. és beállítja a helyes property-ket.
    /// </summary>
    [XmlText]
    public string Value
    {
      // Serialization writes the dotted form, e.g. 1.2.0.0.
      get { return this.ToString(); }
      set 
      {
        // Deserialization calls this setter after the parameterless constructor, so the -1
        // defaults are overwritten here.
        ParseParts(value);
      }
    }

    #region Private methodjai
    private void ParseParts(string argVersion)
    {
      // All parts are cleared first because Value can be set on an instance that already holds a
      // version.
      Major = 0;
      Minor = 0;
      Revision = 0;
      Build = 0;

      int lStrPos = 0;
      bool lInRange = true;

      // lInRange becomes false on a dot, which ends this part; lStrPos is already past the dot
      // when the next loop starts.
      while (lStrPos < argVersion.Length && lInRange)
      {
        char lChar = argVersion[lStrPos++];

        switch (lChar)
        {
          // Each digit shifts the part one decimal place and adds its value: for "12", 1 becomes
          // the part, then 1*10+2 = 12.
          case '0':
            Major *= 10;
            break;
          case '1':
            Major = (Major * 10) + 1;
            break;
          case '2':
            Major = (Major * 10) + 2;
            break;
          case '3':
            Major = (Major * 10) + 3;
            break;
          case '4':
            Major = (Major * 10) + 4;
            break;
          case '5':
            Major = (Major * 10) + 5;
            break;
          case '6':
            Major = (Major * 10) + 6;
            break;
          case '7':
            Major = (Major * 10) + 7;
            break;
          case '8':
            Major = (Major * 10) + 8;
            break;
          case '9':
            Major = (Major * 10) + 9;
            break;
          case '.':
            lInRange = false;
            break;
          default:
            Major = 0;
            Minor = 0;
            Revision = 0;
            Build = 0;
            return;
        }
      }

      // The same digit scan for Minor, continuing from where the Major loop stopped.
      lInRange = true;
      while (lStrPos < argVersion.Length && lInRange)
      {
        char lChar = argVersion[lStrPos++];

        switch (lChar)
        {
          case '0':
            Minor *= 10;
            break;
          case '1':
            Minor = (Minor * 10) + 1;
            break;
          case '2':
            Minor = (Minor * 10) + 2;
            break;
          case '3':
            Minor = (Minor * 10) + 3;
            break;
          case '4':
            Minor = (Minor * 10) + 4;
            break;
          case '5':
            Minor = (Minor * 10) + 5;
            break;
          case '6':
            Minor = (Minor * 10) + 6;
            break;
          case '7':
            Minor = (Minor * 10) + 7;
            break;
          case '8':
            Minor = (Minor * 10) + 8;
            break;
          case '9':
            Minor = (Minor * 10) + 9;
            break;
          case '.':
            lInRange = false;
            break;
          default:
            Major = 0;
            Minor = 0;
            Revision = 0;
            Build = 0;
            return;
        }
      }
      
      lInRange = true;
      while (lStrPos < argVersion.Length && lInRange)
      {
        char lChar = argVersion[lStrPos++];

        switch (lChar)
        {
          case '0':
            Revision *= 10;
            break;
          case '1':
            Revision = (Revision * 10) + 1;
            break;
          case '2':
            Revision = (Revision * 10) + 2;
            break;
          case '3':
            Revision = (Revision * 10) + 3;
            break;
          case '4':
            Revision = (Revision * 10) + 4;
            break;
          case '5':
            Revision = (Revision * 10) + 5;
            break;
          case '6':
            Revision = (Revision * 10) + 6;
            break;
          case '7':
            Revision = (Revision * 10) + 7;
            break;
          case '8':
            Revision = (Revision * 10) + 8;
            break;
          case '9':
            Revision = (Revision * 10) + 9;
            break;
          case '.':
            lInRange = false;
            break;
          default:
            Major = 0;
            Minor = 0;
            Revision = 0;
            Build = 0;
            return;
        }
      }
      
      lInRange = true;
      // The Build loop also stops at a dot, and whatever follows is never read: "1.2.3.4.5" gives
      // 1.2.3.4.
      while (lStrPos < argVersion.Length && lInRange)
      {
        char lChar = argVersion[lStrPos++];

        switch (lChar)
        {
          case '0':
            Build *= 10;
            break;
          case '1':
            Build = (Build * 10) + 1;
            break;
          case '2':
            Build = (Build * 10) + 2;
            break;
          case '3':
            Build = (Build * 10) + 3;
            break;
          case '4':
            Build = (Build * 10) + 4;
            break;
          case '5':
            Build = (Build * 10) + 5;
            break;
          case '6':
            Build = (Build * 10) + 6;
            break;
          case '7':
            Build = (Build * 10) + 7;
            break;
          case '8':
            Build = (Build * 10) + 8;
            break;
          case '9':
            Build = (Build * 10) + 9;
            break;
          case '.':
            lInRange = false;
            break;
          default:
            Major = 0;
            Minor = 0;
            Revision = 0;
            Build = 0;
            return;
        }
      }
    }
    #endregion

    #region Static methodjai
    /// <summary>
    /// Version objektumot generál egy stringből
    /// </summary>
    /// <param name="argVersion">Version string</param>
    /// <returns>Version objektum</returns>
    public static Version Parse(string argVersion)
    {
      Version lNewVersion = new Version(0,0,0,0);
      // A null argument makes ParseParts throw when it reads Length.
      lNewVersion.ParseParts(argVersion);
      return lNewVersion;
    }

    /// <summary>
    /// Ugyanaz mint a Version.Parse() de nem fog kivételt eldobni.
    /// </summary>
    public static bool TryParse(string argSource, out Version argTarget)
    {
      try { argTarget = Version.Parse(argSource); }
      catch { argTarget = null; }
      return argTarget != null;
    } 

    /// <summary>
    /// Összehasonlítja 2 verzió objektumot.
    /// </summary>
    /// <param name="argLeft">Eddigi verzió.</param>
    /// <param name="argRight">Új verzió.</param>
    /// <returns>Visszatérési értéke true ha az argRight újabb.</returns>
    public static bool operator < (Version argLeft, Version argRight)
    {
      if (argLeft.Major < argRight.Major) return true;
      if (argLeft.Major > argRight.Major) return false;
      if (argLeft.Minor < argRight.Minor) return true;
      if (argLeft.Minor > argRight.Minor) return false;
      if (argLeft.Revision < argRight.Revision) return true;
      if (argLeft.Revision > argRight.Revision) return false;
      if (argLeft.Build < argRight.Build) return true;
      return false; 
    } 

    /// <summary>
    /// Összehasonlítja 2 verzió objektumot.
    /// </summary>
    /// <param name="argLeft">Eddigi verzió.</param>
    /// <param name="argRight">Új verzió.</param>
    /// <returns>Visszatérési értéke true ha régebbi.</returns>
    public static bool operator > (Version argLeft, Version argRight) 
    {
      if (argLeft.Major > argRight.Major) return true;
      if (argLeft.Major < argRight.Major) return false;
      if (argLeft.Minor > argRight.Minor) return true;
      if (argLeft.Minor < argRight.Minor) return false;
      if (argLeft.Revision > argRight.Revision) return true;
      if (argLeft.Revision < argRight.Revision) return false;
      if (argLeft.Build > argRight.Build) return true;
      return false;
    } 
    #endregion

    #region Constructorjai
    /// <summary>
    /// Verzió objektum.
    /// </summary>
    public Version()
    {
      // -1 in every part marks a version that was never set; ToString then gives -1.-1.-1.-1.
      Major = -1;
      Minor = -1;
      Revision = -1;
      Build = -1;
    }

    /// <summary>
    /// Verzió objektum.
    /// </summary>
    /// <param name="argVersion">Canonical version string. (Ex.: 10.11.15.12)</param>
    public Version(string argVersion)
    {
      // Parses into a temporary instance and copies its four parts, so invalid text gives 0.0.0.0.
      Version lParsedVersion = Version.Parse(argVersion);
      this.Major = lParsedVersion.Major;
      this.Minor = lParsedVersion.Minor;
      this.Revision = lParsedVersion.Revision;
      this.Build = lParsedVersion.Build;
    }

    public Version(int argMajor, int argMinor, int argRevision, int argBuild)
    {
      this.Major = argMajor;
      this.Minor = argMinor;
      this.Revision = argRevision;
      this.Build = argBuild;
    }
    #endregion

    /// <summary>
    /// Always writes all four parts, which is the form ParseParts reads back through Value.
    /// </summary>
    public override string ToString()
    {
      return Major.ToString() + '.' 
           + Minor.ToString() + '.' 
           + Revision.ToString() + '.' 
           + Build.ToString();
    }
  }
}
