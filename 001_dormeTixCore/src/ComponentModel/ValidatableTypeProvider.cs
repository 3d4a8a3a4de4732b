/*
 * Attaches a type description provider to each type in a list through TypeDescriptor, and detaches
 * them again. By default the list holds the built-in numeric types, bool, char, string and
 * DateTime, each paired with a ValidatableTypeDescriptionProvider, and Add appends further types.
 * A static flag makes repeated Register or Unregister calls do nothing. A type added while
 * registered is attached only by a later Register that follows an Unregister.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace dormeTix.Core.ComponentModel
{
    public static class ValidatableTypeProvider
    {
        private static readonly List<Item> items = new List<Item>
        {
            new Item(typeof(bool)),
            new Item(typeof(byte)),
            new Item(typeof(char)),
            new Item(typeof(short)),
            new Item(typeof(int)),
            new Item(typeof(long)),
            new Item(typeof(ushort)),
            new Item(typeof(uint)),
            new Item(typeof(ulong)),
            new Item(typeof(decimal)),
            new Item(typeof(float)),
            new Item(typeof(double)),
            new Item(typeof(string)),
            new Item(typeof(DateTime))
        };
        private static bool registered = false;

        public static void Register()
        {
            if (!registered)
            {
                foreach (Item item in items)
                    item.Add();

                registered = true;
            }
        }
        public static void Unregister()
        {
            if (registered)
            {
                foreach (Item item in items)
                    item.Remove();

                registered = false;
            }
        }

        /// <summary>
        /// The provider is created now from the type, but it is attached only by Register.
        /// </summary>
        public static void Add(Type type)
        {
            items.Add(new Item(type));
        }
        public static void Add(Type type, TypeDescriptionProvider provider)
        {
            items.Add(new Item(type, provider));
        }

        /// <summary>
        /// Keeps the provider instance it created, so Remove hands TypeDescriptor the same instance
        /// that Add attached.
        /// </summary>
        private struct Item
        {
            private readonly Type type;
            private readonly TypeDescriptionProvider provider;

            public Item(Type type)
            {
                this.type = type;
                provider = new ValidatableTypeDescriptionProvider(type);
            }
            public Item(Type type, TypeDescriptionProvider provider)
            {
                this.type = type;
                this.provider = provider;
            }

            public void Add()
            {
                TypeDescriptor.AddProvider(provider, type);
            }
            public void Remove()
            {
                TypeDescriptor.RemoveProvider(provider, type);
            }
        }
    }
}
