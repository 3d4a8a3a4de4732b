/*
 * Builds XmlAttributeOverrides that make XmlSerializer write a type's public read-write properties
 * and writable instance fields as XML attributes instead of elements. Members marked XmlIgnore and
 * members that already declare an XmlAttribute are left as they are. One shared
 * XmlAttributeAttribute instance is used for all overrides.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace dormeTix.Core.Extensions
{
    public static class XmlAttributeOverridesExtensions
    {
        private static readonly XmlAttributeAttribute attributeAttribute = new XmlAttributeAttribute();

        public static void AddXmlAttributeAttribute(this XmlAttributeOverrides overrides, params Type[] types)
        {
            foreach (var type in types)
            {
                AddXmlAttributeAttribute(overrides, type);
            }
        }

        /// <summary>
        /// 読み書き可能なプロパティと公開フィールドをXML属性として出力する
        /// </summary>
        public static void AddXmlAttributeAttribute(this XmlAttributeOverrides overrides, Type type)
        {
            foreach (var property in type.GetProperties())
            {
                if (property.CanRead && property.CanWrite)
                {
                    AddXmlAttributeAttribute(overrides, type, property);
                }
            }
            foreach (var field in type.GetFields())
            {
                // Static and readonly fields are skipped, as XmlSerializer does not write them.
                if (!field.IsStatic && !field.IsInitOnly)
                {
                    AddXmlAttributeAttribute(overrides, type, field);
                }
            }
        }

        private static void AddXmlAttributeAttribute(this XmlAttributeOverrides overrides, Type type, MemberInfo info)
        {
            if (info.GetCustomAttribute<XmlIgnoreAttribute>() != null)
            {
                return;
            }
            // XmlAttributes built from the member keeps its other serialization attributes, so the
            // override only adds the attribute mapping.
            var attributes = new XmlAttributes(info);
            if (attributes.XmlAttribute != null)
            {
                return;
            }
            attributes.XmlAttribute = attributeAttribute;
            overrides.Add(type, info.Name, attributes);
        }
    }
}
