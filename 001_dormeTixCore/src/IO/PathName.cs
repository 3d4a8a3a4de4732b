/*
 * Wraps a path string and forwards most tests and edits to FileSystem helpers. PathNameConverter
 * converts it from strings, and XML serialization stores it as plain element text. Instances are
 * mutable: the FileName setter, AppendSepChar, AppendFormat and RemoveTrailSepChars change the
 * stored string in place, while ToBackslash, ToSlash and operator + return new instances.
 * Combining with + runs Path.Combine and then TidyPath, so results come back absolute where the
 * framework can resolve them.
 */
using dormeTix.Core.ComponentModel;
using dormeTix.Core.Properties;
using dormeTix.Core.Types;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace dormeTix.Core.IO
{
  [TypeConverter(typeof(PathNameConverter))]
  public class PathName : IXmlSerializable
  {
    private string pathnameString;
    
    public PathName()
    {
      this.pathnameString = "";
    }

    /// <summary>
    /// Stores the text as given, with no trimming or normalization; null is stored as well.
    /// </summary>
    public PathName(string path)
    {
      this.pathnameString = path;
    }

    public PathName(PathName path)
    {
      this.pathnameString = path.pathnameString;
    }

    public override string ToString()
    {
      return this.pathnameString;
    }

    public int Length
    {
      get { return pathnameString.Length; }
    }

    public string FileName
    {
      get
      {
        // Returns the text after the last separator: C:\dir\a.txt gives a.txt. A path with no
        // separator gives an empty string, not the whole text.
        var index = FindLastSepChar();
        return index == -1 ? String.Empty : this.pathnameString.Substring(index + 1, this.pathnameString.Length - index - 1);
      }
      set
      {
        var index = this.FindLastSepChar();

        // Replaces only the part after the last separator: setting b.txt on C:\dir\a.txt gives
        // C:\dir\b.txt. Without a separator, the whole text is replaced.
        if (index != -1)
        {
          this.pathnameString = this.pathnameString.Substring(0, index + 1);
          this.pathnameString += value;
        }
        else
        {
          this.pathnameString = value;
        }
      }
    }

    public string DirectoryName
    {
      get { return FileSystem.GetDirectoryName(this.pathnameString); }
    }

    public void AppendSepChar(char sep = '\\')
    {
      this.pathnameString = PathName.AppendSepChar(this.pathnameString, sep);
    }
    public static string AppendSepChar(string s, char sep = '\\')
    {
      return FileSystem.AppendSepChar(s, sep);
    }

    public void AppendFormat(string format, params object[] args)
    {
      this.pathnameString += String.Format(format, args);
    }

    public void RemoveTrailSepChars()
    {
      this.pathnameString = RemoveTrailSepChars(this.pathnameString);
    }

    public static string RemoveTrailSepChars(string s)
    {
      return FileSystem.RemoveTrailSepChars(s);
    }
    public bool IsExists
    {
      get { return TestExists(this.pathnameString); }
    }

    public bool IsAbsolute
    {
      get { return TestAbsolute(this.pathnameString); }
    }

    public bool IsDirectory
    {
      get { return TestDirectory(this.pathnameString); }
    }

    public bool IsEmpty
    {
      get { return TestEmpty(this.pathnameString); }
    }

    public bool CreateDirectory()
    {
      return FileSystem.CreateDirectoryQuietly(this.pathnameString);
    }

    public int FindSepChar(int n = 0)
    {
      return FindSepChar(this.pathnameString, n);
    }

    public int FindLastSepChar()
    {
      return FindLastSepChar(this.pathnameString);
    }

    public static int FindSepChar(string s, int n = 0)
    {

      return FileSystem.FindSepChar(s, n);
    }
    
    public static int FindLastSepChar(string s)
    {
      return FileSystem.FindLastSepChar(s);
    }

    /// <summary>
    /// Returns the index just past the root: C:\dir gives 3, C:dir gives 2, \dir gives 1 and dir
    /// gives 0. For a UNC path it returns the index after the separator that ends the share part,
    /// or -1 when the separator after the server or after the share is not found.
    /// </summary>
    protected int SkipRoot()
    {
      int rootEndIndex = 0;
      if (Length >= 2)
      {
        char c = pathnameString[0];
        char c2 = pathnameString[1];
        if (IsSepChar(c) && IsSepChar(c2))
        {

          rootEndIndex = this.FindSepChar(2);
          if (rootEndIndex < 0)
          {
            return -1;
          }

          // this is the "servername" part of a UNC path
          rootEndIndex = this.FindSepChar(rootEndIndex + 1);
          if (rootEndIndex < 0)
          {
            return -1;
          }

          return rootEndIndex + 1;
        }
        else if (c2 == ':' && Char.IsLetter(c))
        {

          // this is the "C:" part of a drive name mapped to the root
          rootEndIndex = 2;
        }
      }

      if (rootEndIndex < Length && IsSepChar(pathnameString[rootEndIndex]))
      {
        rootEndIndex++;
      }

      return rootEndIndex;
    }

    public bool RemoveDirectory()
    {
      // Only a path that IsDirectory accepts is attempted; any exception from the delete turns
      // into false.
      if (!IsDirectory)
      {
        return false;
      }

      try
      {
        FileSystem.DeleteDirectory(ToString(), false, FileOperationOption.None);
        return true;
      }
      catch(Exception)
      {
        return false;
      }
    }

    public bool RemoveFile()
    {
      if (IsDirectory)
      {
        return false;
      }

      try
      {
        FileSystem.Delete(ToString(), FileOperationOption.None);
        return true;
      }
      catch(Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Empties a directory depth first: each subdirectory is emptied and then removed, then the
    /// files are deleted, stopping at the first removal that fails. The directory passed in is
    /// kept.
    /// </summary>
    private static bool RemoveFiles1(PathName path)
    {
      foreach (string str in Directory.GetDirectories(path.ToString()))
      {
        var dir = new PathName(str);

        RemoveFiles1(dir);
        if (!dir.RemoveDirectory())
        {
          return false;
        }
      }

      foreach (string str in Directory.GetFiles(path.ToString()))
      {
        var file = new PathName(str);

        if (!file.RemoveFile())
        {
          return false;
        }
      }

      return true;
    }

    public bool RemoveFiles()
    {
      // A blank path returns false before any file system call. A directory is emptied but kept;
      // anything else is deleted as a file.
      if (IsEmpty)
      {
        return false;
      }

      if (IsDirectory)
      {
        return RemoveFiles1(this);
      }
      else
      {
        return RemoveFile();
      }
    }

    public PathName ToBackslash()
    {
      return new PathName(FileSystem.ToBackslash(this.pathnameString));
    }

    public PathName ToSlash()
    {
      return new PathName(FileSystem.ToSlash(this.pathnameString));
    }

    public static PathName operator +(PathName p1, PathName p2)
    {
      try
      {
        // Path.Combine returns p2 alone when p2 is rooted, and TidyPath then resolves . and ..
        // parts, so C:\data plus ..\x gives C:\x. An ArgumentException from Path.Combine yields an
        // empty PathName instead of an exception.
        return new PathName(TidyPath(Path.Combine(p1.ToString(), p2.ToString())));
      }
      catch (ArgumentException)
      {
      }

      return new PathName();
    }

    public static PathName operator +(PathName p1, string p2)
    {
      return p1 + new PathName(p2);
    }

    #region static

    public static bool IsSepChar(char c)
    {
      return FileSystem.IsSepChar(c);
    }

    public static bool IsExtSepChar(char c)
    {
      return FileSystem.IsExtSepChar(c);
    }

    public static bool TestAbsolute(string path)
    {
      return FileSystem.IsAbsolute(path);
    }

    public static bool TestDirectory(string path)
    {
      return FileSystem.IsDirectory(path);
    }

    public static bool TestExists(string path)
    {
      return FileSystem.Exists(path);
    }

    public static bool TestEmpty(string path)
    {
      return String.IsNullOrWhiteSpace(path);
    }

    public static string TidyPath(string str)
    {
      // Path.GetFullPath resolves relative text against the process's current directory, so the
      // same input can give different results. On any exception the input comes back unchanged.
      try
      {
        return Path.GetFullPath(str);
      }
      catch (System.Exception)
      {
        return str;
      }
    }

    public static PathName GetSpecialFolder(Environment.SpecialFolder folder)
    {
      return new PathName(FileSystem.GetSpecialFolder(folder, true));
    }

    public static PathName GetRelativePath(PathName fromPath, PathName toPath)
    {
      return new PathName(FileSystem.GetRelativePath(fromPath.ToString(), toPath.ToString()));
    }

    /// <summary>
    /// The Glob, FormatGlob and Match members below only forward to GlobHelper.
    /// </summary>
    [Obsolete("Use GlobHelper.TryParse")]
    public static bool Glob(string pattern, string target, out DateTimeInfo dateTimeInfo)
    {
      return GlobHelper.TryParse(pattern, target, out dateTimeInfo);
    }

    [Obsolete("Use GlobHelper.Format")]
    public static string FormatGlob(string pattern, DateTime dateTime)
    {
      return GlobHelper.Format(pattern, dateTime);
    }

    [Obsolete("Use GlobHelper.Format")]
    public static string FormatGlob(string pattern, DateTimeInfo dateTimeInfo)
    {
      return GlobHelper.Format(pattern, dateTimeInfo);
    }

    [Obsolete("Use GlobHelper.Match")]
    public static bool Match(string pattern, string target)
    {
      return GlobHelper.Match(pattern, target);
    }

    #endregion

    #region IXmlSerializable

    public XmlSchema GetSchema()
    {
      return null;
    }

    public void ReadXml(XmlReader reader)
    {
      // Reads the whole element as text, matching WriteXml, which writes the string as the
      // element's content.
      pathnameString = reader.ReadElementString();
    }

    public void WriteXml(XmlWriter writer)
    {
      writer.WriteString(pathnameString);
    }

    #endregion

  }

  /// <summary>
  /// Converts a string to a PathName by trimming it, wrapping it and passing the result to
  /// ValidatableTypeConverter.Validate. Converting back to a string returns the stored text
  /// unchanged.
  /// </summary>
  class PathNameConverter : TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if (sourceType == typeof(string))
      {
        return true;
      }
      return base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {

      if (value is string str)
      {
        value = new PathName(str.Trim());
        return ValidatableTypeConverter.Validate(context, value);
      }
      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == null)
      {
        throw new ArgumentNullException("destinationType");
      }

      if ((value is PathName pathName) && (destinationType == typeof(string)))
      {
        return pathName.ToString();
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

  }
}
