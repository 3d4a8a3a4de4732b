/*
 * Registers, for one type, a descriptor whose converter is that type's existing converter wrapped
 * in ValidatableTypeConverter, so conversions into the type are validated. The provider chains to
 * the provider current when it was built. It returns its own descriptor only for exactly the
 * registered type, and only while Enable is true.
 */
using System.ComponentModel;

namespace dormeTix.Core.ComponentModel
{
    public class ValidatableTypeDescriptionProvider : TypeDescriptionProvider
    {
        private readonly ICustomTypeDescriptor typeDescriptor;
        public System.Type Type { get; }

        public bool Enable { get; set; }

        public ValidatableTypeDescriptionProvider(System.Type type)
            : base(TypeDescriptor.GetProvider(type))
        {
            Type = type;
            Enable = true;
            typeDescriptor = new ValidatableTypeDescriptor(this,
                new ValidatableTypeConverter(TypeDescriptor.GetConverter(type)));
        }


        public override ICustomTypeDescriptor GetTypeDescriptor(System.Type objectType, object instance)
        {
            // Derived types, and any type while Enable is false, fall back to the parent provider.
            // This allows validation to be switched off at run time.
            if (Enable && objectType == Type)
                return typeDescriptor;
            return base.GetTypeDescriptor(objectType, instance);
        }
    }

    public class ValidatableTypeDescriptor : BaseValidatableTypeDescriptor
    {
        private readonly TypeConverter typeConverter;

        public ValidatableTypeDescriptor(ValidatableTypeDescriptionProvider provider, TypeConverter typeConverter)
            : base(provider)
        {
            this.typeConverter = typeConverter;
        }

        public override TypeConverter GetConverter()
        {
            return this.typeConverter;
        }
    }
}
