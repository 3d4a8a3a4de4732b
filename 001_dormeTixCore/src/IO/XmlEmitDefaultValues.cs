/*
 * Builds XmlAttributeOverrides that make XmlSerializer write members carrying
 * DefaultValueAttribute even when they hold that default, which XmlSerializer otherwise omits.
 * Only types in the given assemblies that are marked with XmlEmitDefaultValuesAttribute are
 * scanned, and only their public properties and fields. The overrides take effect once passed to
 * an XmlSerializer constructor.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;

namespace dormeTix.Core.IO
{
  public static class XmlEmitDefaultValues
  {
    public static XmlAttributeOverrides CreateOverrides(params System.Reflection.Assembly[] assemblies)
    {
      var overrides = new XmlAttributeOverrides();
      // すべてのクラスのプロパティを調べる
      foreach (var a in assemblies)
      {
        overrides.AddOverrides(a);
      }
      return overrides;
    }

    public static void AddOverrides(this XmlAttributeOverrides overrides, System.Reflection.Assembly assembly)
    {
      foreach (var type in assembly.GetTypes())
      {
        if (type.GetCustomAttribute<XmlEmitDefaultValuesAttribute>() != null)
        {
          overrides.AddOverrides(type);
        }
      }
    }

    public static void AddOverrides(this XmlAttributeOverrides overrides, Type type)
    {
      foreach (var info in type.GetProperties())
      {
        overrides.AddOverrides(type, info);
      }

      foreach (var info in type.GetFields())
      {
        overrides.AddOverrides(type, info);
      }
    }

    /// <summary>
    /// XmlAttributes(info) copies the member's existing XML attributes, so element names and other
    /// settings survive and only XmlDefaultValue is cleared. Members without DefaultValue, or
    /// marked XmlIgnore, are left alone.
    /// </summary>
    static void AddOverrides(this XmlAttributeOverrides overrides,  Type type, System.Reflection.MemberInfo info)
    {
      // DefaultValue属性がないなら終わり
      if (info.GetCustomAttribute<DefaultValueAttribute>() == null)
      {
        return;
      }

      // XmlIgnore属性がついているなら終わり
      if (info.GetCustomAttribute<XmlIgnoreAttribute>() != null)
      {
        return;
      }

      // XmlProperty属性のXmlDefaultValueプロパティをnullにセットする
      var a = new XmlAttributes(info)
              {
                XmlDefaultValue = null
              };

      // XmlAttributeOverridesに追加する
      overrides.Add(type, info.Name, a);
    }
  }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
  public class XmlEmitDefaultValuesAttribute : Attribute
  {
  }
}
