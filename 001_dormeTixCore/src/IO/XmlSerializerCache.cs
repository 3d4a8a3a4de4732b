/*
 * Stores XmlSerializer instances per type and namespace. The single-type indexer uses a null
 * namespace, and reads go through the GetValue extension.
 */
using dormeTix.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace dormeTix.Core.IO
{
  public class XmlSerializerCache
  {
    readonly Dictionary<(Type, string), XmlSerializer> cache = new Dictionary<(Type, string), XmlSerializer>();
    public XmlSerializer this[Type type, string ns]
    {
      get { return cache.GetValue((type, ns)); }
      set { cache[(type, ns)] = value; }
    }

    public XmlSerializer this[Type type]
    {
      get { return this[type, null]; }
      set { this[type, null] = value; }
    }
  }
}
