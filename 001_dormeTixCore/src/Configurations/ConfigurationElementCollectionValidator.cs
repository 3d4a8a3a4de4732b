/*
 * Checks that a configuration collection holds a number of items within an inclusive range, and
 * offers this check as an attribute for configuration properties. The attribute's MinCount and
 * MaxCount default to 0 and int.MaxValue, so leaving both unset accepts any count; the framework
 * obtains the validator through ValidatorInstance.
 */
using System;
using System.Configuration;
using dormeTix.Core.Properties;

namespace dormeTix.Core.Configurations
{
    /// <summary>
    /// コレクションの要素数を検証する
    /// </summary>
    public class ConfigurationElementCollectionValidator : ConfigurationValidatorBase
    {
        private readonly int minCount;
        private readonly int maxCount;

        public ConfigurationElementCollectionValidator(int minCount, int maxCount)
        {
            this.minCount = minCount;
            this.maxCount = maxCount;
        }

        public override bool CanValidate(Type type)
        {
            // Only strict subclasses pass, which covers every concrete collection type because
            // ConfigurationElementCollection itself is abstract.
            return type.IsSubclassOf(typeof(ConfigurationElementCollection));
        }

        public override void Validate(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (!(value is ConfigurationElementCollection collection))
            {
                throw new ArgumentException(Resources.InvalidValidatorValueType, "value");
            }
            // Both bounds are inclusive: with minCount 1 and maxCount 3, counts 1 to 3 pass, 0
            // fails the first check and 4 fails the second.
            var count = collection.Count;
            if (count < minCount)
            {
                throw new ConfigurationErrorsException(string.Format(Resources.ValidateCollectionMinCount, minCount.ToString()));
            }
            if (count > maxCount)
            {
                throw new ConfigurationErrorsException(string.Format(Resources.ValidateCollectionMaxCount, maxCount.ToString()));
            }
        }
    }

    public class ConfigurationElementCollectionValidatorAttribute : ConfigurationValidatorAttribute
    {
        public int MinCount { get; set; }

        public int MaxCount { get; set; }

        public ConfigurationElementCollectionValidatorAttribute()
        {
            MinCount = 0;
            MaxCount = int.MaxValue;
        }

        public override ConfigurationValidatorBase ValidatorInstance => new ConfigurationElementCollectionValidator(MinCount, MaxCount);
    }
}
