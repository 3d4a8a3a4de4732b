/*
 * Wraps an existing PropertyDescriptor and forwards its members to it, so a subclass can change
 * one aspect; PropertyDescriptorReadOnlyProxy changes IsReadOnly. Public members call the inner
 * descriptor directly. Protected members cannot be called on another instance from C#, so they are
 * reached through reflection with InvokeMember and non-public binding flags.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;

namespace dormeTix.Core.ComponentModel
{
    public class PropertyDescriptorProxy : PropertyDescriptor
    {
        private readonly PropertyDescriptor inner;

        public PropertyDescriptorProxy(PropertyDescriptor inner) : base(inner)
        {
            this.inner = inner;
        }

        protected override Attribute[] AttributeArray
        {
            get
            {
                // The member is resolved on inner's runtime type. The NonPublic flag also finds
                // protected members inherited from MemberDescriptor, and a missing member throws
                // from InvokeMember.
                return (Attribute[])inner.GetType().InvokeMember("AttributeArray", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, inner, null);
            }
            set
            {
                // The assignment writes through to inner, so attribute changes land on the wrapped
                // descriptor, not on this proxy's own copy.
                inner.GetType().InvokeMember("AttributeArray", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetProperty, null, inner, new object[] { value });
            }
        }

        public override AttributeCollection Attributes
        {
            get
            {
                return inner.Attributes;
            }
        }

        public override string Category
        {
            get
            {
                return inner.Category;
            }
        }

        public override string Description
        {
            get
            {
                return inner.Description;
            }
        }

        public override bool DesignTimeOnly
        {
            get
            {
                return inner.DesignTimeOnly;
            }
        }

        public override string DisplayName
        {
            get
            {
                return inner.DisplayName;
            }
        }

        public override bool IsBrowsable
        {
            get
            {
                return inner.IsBrowsable;
            }
        }

        public override string Name
        {
            get
            {
                return inner.Name;
            }
        }

        protected override int NameHashCode
        {
            get
            {
                // Only the getter is forwarded, because the base declares no setter.
                return (int)inner.GetType().InvokeMember("NameHashCode", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, inner, null);
            }
        }

        protected override AttributeCollection CreateAttributeCollection()
        {
            return (AttributeCollection)inner.GetType().InvokeMember("CreateAttributeCollection", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, inner, null);
        }

        public override Type ComponentType
        {
            get
            {
                return inner.ComponentType;
            }
        }

        public override TypeConverter Converter
        {
            get
            {
                return inner.Converter;
            }
        }

        public override bool IsLocalizable
        {
            get
            {
                return inner.IsLocalizable;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return inner.IsReadOnly;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return inner.PropertyType;
            }
        }

        public override bool SupportsChangeEvents
        {
            get
            {
                return inner.SupportsChangeEvents;
            }
        }

        public override void AddValueChanged(object component, EventHandler handler)
        {
            inner.AddValueChanged(component, handler);
        }

        public override bool CanResetValue(object component)
        {
            return inner.CanResetValue(component);
        }

        public override bool Equals(object obj)
        {
            // Equality and hashing are inner's, so whether the proxy equals something depends on
            // how inner compares against it.
            return inner.Equals(obj);
        }

        protected override void FillAttributes(IList attributeList)
        {
            // Attributes are filled from the wrapped member's metadata, matching what inner
            // reports through Attributes.
            inner.GetType().InvokeMember("FillAttributes", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, inner, new object[] { attributeList });
        }

        public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter)
        {
            return inner.GetChildProperties(instance, filter);
        }

        public override object GetEditor(Type editorBaseType)
        {
            return inner.GetEditor(editorBaseType);
        }

        public override int GetHashCode()
        {
            return inner.GetHashCode();
        }

        protected override object GetInvocationTarget(Type type, object instance)
        {
            return inner.GetType().InvokeMember("GetInvocationTarget", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, inner, new object[] { type, instance });
        }

        public override object GetValue(object component)
        {
            return inner.GetValue(component);
        }

        protected override void OnValueChanged(object component, EventArgs e)
        {
            // AddValueChanged and RemoveValueChanged register handlers on inner. Raising the event
            // through inner therefore reaches those same handlers.
            inner.GetType().InvokeMember("OnValueChanged", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, inner, new object[] { component, e });
        }

        public override void RemoveValueChanged(object component, EventHandler handler)
        {
            inner.RemoveValueChanged(component, handler);
        }

        public override void ResetValue(object component)
        {
            inner.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            inner.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return inner.ShouldSerializeValue(component);
        }
    }

    /// <summary>
    /// Same forwarding, but IsReadOnly reports a fixed flag. readOnly defaults to true.
    /// </summary>
    public class PropertyDescriptorReadOnlyProxy : PropertyDescriptorProxy
    {
        private readonly bool readOnly;

        public PropertyDescriptorReadOnlyProxy(PropertyDescriptor inner, bool readOnly = true) : base(inner)
        {
            this.readOnly = readOnly;
        }

        /// <summary>
        /// Only the reported flag changes. SetValue still forwards to inner, so callers such as a
        /// property grid must honor IsReadOnly themselves.
        /// </summary>
        public override bool IsReadOnly => readOnly;
    }
}
