using System;
using System.Collections.Generic;

namespace dormeTix.Core.IO.DataSources
{
  /// <summary>
  /// Dictionary and hash-set key that may wrap null. Two keys are equal when the wrapped keys are
  /// equal, and null equals null.
  /// </summary>
  public readonly struct NullableKey<T> : IEquatable<NullableKey<T>>
  {
    public T Value { get; }

    public NullableKey(T value)
    {
      Value = value;
    }

    public static implicit operator NullableKey<T>(T value)
    {
      return new NullableKey<T>(value);
    }

    public bool Equals(NullableKey<T> other)
    {
      return EqualityComparer<T>.Default.Equals(Value, other.Value);
    }

    public override bool Equals(object obj)
    {
      return obj is NullableKey<T> other && Equals(other);
    }

    public override int GetHashCode()
    {
      // The default comparer gives 0 for null.
      return EqualityComparer<T>.Default.GetHashCode(Value);
    }
  }
}
