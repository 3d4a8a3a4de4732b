using System;
using System.ComponentModel;
using dormeTix.Core.Properties;

namespace dormeTix.Core.ComponentModel {
    /// <summary>Provides a base implementation for validators that creates a <see cref="ICustomTypeDescriptor"/> for a class.</summary>
    public class BaseValidatableTypeDescriptor : ICustomTypeDescriptor {
        private readonly ValidatableTypeDescriptionProvider provider;

        /// <summary>Initializes a new instance of the <see cref="BaseValidatableTypeDescriptor"/> class with the specified parent provider.</summary>
        /// <param name="provider">A <see cref="ValidatableTypeDescriptionProvider"/> that provides the parent instance.</param>
        protected BaseValidatableTypeDescriptor(ValidatableTypeDescriptionProvider provider) {
            // Only derived descriptors can be created. Every lookup below describes provider.Type,
            // so results depend on the type, not on the component instance.
            this.provider = provider;
        }

        /// <summary>Returns a collection of custom attributes for this instance of a component.</summary>
        /// <returns>An <see cref="AttributeCollection"/> containing the attributes for this object.</returns>
        public virtual AttributeCollection GetAttributes() {
            // Each lookup runs with the provider's Enable flag turned off. Dispose restores the
            // flag even when the TypeDescriptor call throws. Every method below follows the same
            // pattern, so a new override should wrap its call the same way.
            using (new DisableProvider(this.provider)) {
                return TypeDescriptor.GetAttributes(this.provider.Type);
            }
        }

        /// <summary>Returns the class name of this instance of a component.</summary>
        /// <returns>The class name of the object, or <see langword="null"/> if the class does not have a name.</returns>
        public virtual string GetClassName() {
            using (new DisableProvider(this.provider)) {
                return TypeDescriptor.GetClassName(this.provider.Type);
            }
        }

        /// <summary>Returns the name of this instance of a component.</summary>
        /// <returns>The name of the object, or <see langword="null"/> if the object does not have a name.</returns>
        public virtual string GetComponentName() {
            using (new DisableProvider(this.provider)) {
                return TypeDescriptor.GetComponentName(this.provider.Type);
            }
        }

        /// <summary>Returns a type converter for this instance of a component.</summary>
        /// <returns>A <see cref="TypeConverter"/> that is the converter for this object, or <see langword="null"/> if there is no <see cref="TypeConverter"/> for this object.</returns>
        public virtual TypeConverter GetConverter() {
            using (new DisableProvider(this.provider)) {
                return TypeDescriptor.GetConverter(this.provider.Type);
            }
        }

        /// <summary>Returns the default event for this instance of a component.</summary>
        /// <returns>An <see cref="EventDescriptor"/> that represents the default event for this object, or <see langword="null"/> if this object does not have events.</returns>
        public virtual EventDescriptor GetDefaultEvent() {
            using (new DisableProvider(this.provider)) {
                return TypeDescriptor.GetDefaultEvent(this.provider.Type);
            }
        }

        /// <summary>Returns the default property for this instance of a component.</summary>
        /// <returns>A <see cref="PropertyDescriptor"/> that represents the default property for this object, or <see langword="null"/> if this object does not have properties.</returns>
        public virtual PropertyDescriptor GetDefaultProperty() {
            using (new DisableProvider(this.provider)) {
                return TypeDescriptor.GetDefaultProperty(this.provider.Type);
            }
        }

        /// <summary>Returns an editor of the specified type for this instance of a component.</summary>
        /// <returns>An instance of the requested editor type, or <see langword="null"/> if an editor cannot be found.</returns>
        /// <param name="editorBaseType">A <see cref="Type"/> that represents the editor for this object.</param>
        public virtual object GetEditor(Type editorBaseType) {
            using (new DisableProvider(this.provider)) {
                // The editor base type is passed through unchanged. A null result means no editor
                // of that kind is registered for the type.
                return TypeDescriptor.GetEditor(this.provider.Type, editorBaseType);
            }
        }

        /// <summary>Returns the events for this instance of a component.</summary>
        /// <returns>An <see cref="EventDescriptorCollection"/> that represents the events for this object.</returns>
        public virtual EventDescriptorCollection GetEvents() {
            using (new DisableProvider(this.provider)) {
                return TypeDescriptor.GetEvents(this.provider.Type);
            }
        }

        /// <summary>Returns the events for this instance of a component using the attribute array as a filter.</summary>
        /// <returns>An <see cref="EventDescriptorCollection"/> that represents the filtered events for this object.</returns>
        /// <param name="attributes">An array of type <see cref="Attribute"/> that is used as a filter.</param>
        public virtual EventDescriptorCollection GetEvents(Attribute[] attributes) {
            using (new DisableProvider(this.provider)) {
                return TypeDescriptor.GetEvents(this.provider.Type, attributes);
            }
        }

        /// <summary>Returns the properties for this instance of a component.</summary>
        /// <returns>A <see cref="PropertyDescriptorCollection"/> that represents the properties for this component instance.</returns>
        public virtual PropertyDescriptorCollection GetProperties() {
            using (new DisableProvider(this.provider)) {
                return TypeDescriptor.GetProperties(this.provider.Type);
            }
        }

        /// <summary>Returns the properties for this instance of a component using the attribute array as a filter.</summary>
        /// <returns>A <see cref="PropertyDescriptorCollection"/> that represents the filtered properties for this cpomonent instance.</returns>
        /// <param name="attributes">An array of type <see cref="Attribute"/> that is used as a filter.</param>
        public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes) {
            using (new DisableProvider(this.provider)) {
                return TypeDescriptor.GetProperties(this.provider.Type, attributes);
            }
        }

        /// <summary>Returns an object that contains the property described by the specified property descriptor.</summary>
        /// <returns>An <see cref="Object"/> that represents the owner of the specified property.</returns>
        /// <param name="pd">A <see cref="PropertyDescriptor"/> that represents the property whose owner is to be found.</param>
        public virtual object GetPropertyOwner(PropertyDescriptor pd) {
            // No owner is reported for any property descriptor, so callers that need the component
            // instance must obtain it some other way.
            return null;
        }

        /// <summary>
        /// This is a scope guard for the provider's Enable flag. It is created by each using block
        /// above and holds the value seen on entry.
        /// </summary>
        private class DisableProvider : IDisposable {
            private readonly ValidatableTypeDescriptionProvider provider;
            private readonly bool ovalue;

            public DisableProvider(ValidatableTypeDescriptionProvider provider) {
                this.provider = provider;
                // The previous value is saved rather than assumed to be true, so nested guards
                // leave the flag off until the outermost guard is disposed, and a flag that was
                // already off stays off.
                this.ovalue = this.provider.Enable;
                this.provider.Enable = false;
            }

            public void Dispose() {
                // This restores the saved value without counting calls, so disposing twice only
                // writes the same value again.
                this.provider.Enable = this.ovalue;
            }
        } // End of Class 
    } // End of Class !
}
