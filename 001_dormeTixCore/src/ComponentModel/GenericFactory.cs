/*
 * Implements IFactory by invoking the supplied delegate on each Create, so each call returns what
 * the delegate returns.
 */
using System;

namespace dormeTix.Core.ComponentModel
{
    public class GenericFactory<T> : IFactory<T>
    {
        private readonly Func<T> creator;

        public GenericFactory(Func<T> creator)
        {
            this.creator = creator;
        }

        public T Create()
        {
            return creator.Invoke();
        }
    }
}
