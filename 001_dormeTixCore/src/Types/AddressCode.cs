/*
 * Holds a four-level code as four strings and compares, orders and trims it level by level. Each
 * level reads as an empty string rather than null, whether it was set to null or left unset, so
 * equality, hashing and ordering never see null. Ordering compares level 1 ordinally first, then
 * levels 2, 3 and 4, and a natural-order variant follows the same sequence. Static helpers split a
 * level-1 code into a two-character head and a three-character tail, and join them back.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using dormeTix.Core.Properties;
using dormeTix.Core.Utilities;

namespace dormeTix.Core.Types;
#pragma warning disable CA2231  // Overload operator equals on overriding value type Equals

public struct AddressCode(string? level1Code, string? level2Code, string? level3Code, string? level4Code)
	: IEquatable<AddressCode>, IComparable, IComparable<AddressCode>
{
	[XmlAttribute]
	public string Level1Code
	{
		// Null falls back to empty here as well, because default(AddressCode) or new AddressCode()
		// skips the field initializers and leaves all four fields null.
		readonly get => this.level1Code ?? string.Empty;
		[param: AllowNull]
		set => this.level1Code = value ?? string.Empty;
	}

	[XmlAttribute]
	public string Level2Code
	{
		readonly get => this.level2Code ?? string.Empty;
		[param: AllowNull]
		set => this.level2Code = value ?? string.Empty;
	}

	[XmlAttribute]
	public string Level3Code
	{
		readonly get => this.level3Code ?? string.Empty;
		[param: AllowNull]
		set => this.level3Code = value ?? string.Empty;
	}

	[XmlAttribute]
	public string Level4Code
	{
		readonly get => this.level4Code ?? string.Empty;
		[param: AllowNull]
		set => this.level4Code = value ?? string.Empty;
	}

	/// <summary>
	/// One-based access to the four levels, used by the level-limited Equals; any index outside 1
	/// to 4 throws IndexOutOfRangeException on both get and set.
	/// </summary>
	public string this[int level]
	{
		readonly get
		{
			return level switch
			{
				1 => this.Level1Code,
				2 => this.Level2Code,
				3 => this.Level3Code,
				4 => this.Level4Code,
				_ => throw new IndexOutOfRangeException(string.Format(Resources.LevelOutOfRange, level)),
			};
		}

		[param: AllowNull]
		set
		{
			switch (level)
			{
				case 1:
					this.Level1Code = value;
					break;

				case 2:
					this.Level2Code = value;
					break;

				case 3:
					this.Level3Code = value;
					break;

				case 4:
					this.Level4Code = value;
					break;

				default:
					throw new IndexOutOfRangeException(string.Format(Resources.LevelOutOfRange, level));
			}
		}
	}

	[XmlIgnore, Browsable(false)]
	public readonly string PrefectureCode => ToPrefectureCode(this.Level1Code);

	[XmlIgnore, Browsable(false)]
	public readonly string MunicipalityCode => ToMunicipalityCode(this.Level1Code);

	/// <summary>
	/// Returns the deepest non-empty level without checking the levels above it: {"13101", "", "7",
	/// ""} gives 3, and an all-empty code gives 0.
	/// </summary>
	[XmlIgnore, Browsable(false)]
	public readonly int Level
	{
		get
		{
			if (this.Level4Code.Length > 0)
				return 4;
			if (this.Level3Code.Length > 0)
				return 3;
			if (this.Level2Code.Length > 0)
				return 2;
			if (this.Level1Code.Length > 0)
				return 1;
			return 0;
		}
	}

	[XmlIgnore, Browsable(false)]
	public readonly bool IsEmpty
	{
		get
		{
			return this.Level1Code.Length == 0 &&
				this.Level2Code.Length == 0 &&
				this.Level3Code.Length == 0 &&
				this.Level4Code.Length == 0;
		}
	}

	public readonly bool Equals(AddressCode other)
	{
		return
			this.Level1Code == other.Level1Code &&
			this.Level2Code == other.Level2Code &&
			this.Level3Code == other.Level3Code &&
			this.Level4Code == other.Level4Code;
	}

	public override readonly bool Equals(object? obj)
	{
		return obj is AddressCode addressCode && this.Equals(addressCode);
	}

	/// <summary>
	/// Compares only levels 1 through level, so two codes that differ only at level 3 are equal for
	/// level 2; a level of 0 or below returns true without comparing, and above 4 the indexer
	/// throws.
	/// </summary>
	public readonly bool Equals(AddressCode other, int level)
	{
		for (int lp = 1; lp <= level; lp++)
		{
			if (this[lp] != other[lp])
				return false;
		}

		return true;
	}

	/// <summary>
	/// XOR of the four string hashes; equal codes have equal level strings, so they hash alike, as
	/// Equals requires.
	/// </summary>
	public override readonly int GetHashCode()
	{
		return this.Level1Code.GetHashCode() ^ this.Level2Code.GetHashCode() ^ this.Level3Code.GetHashCode() ^ this.Level4Code.GetHashCode();
	}

	public override readonly string ToString()
	{
		return "{" + this.Level1Code + ", " + this.Level2Code + ", " + this.Level3Code + ", " + this.Level4Code + "}";
	}

	/// <summary>
	/// The first differing level decides the ordinal order, so an empty level sorts before any
	/// non-empty one: {"13101", ""} comes before {"13101", "1"}.
	/// </summary>
	public readonly int CompareTo(AddressCode other)
	{
		int val;

		if ((val = string.CompareOrdinal(this.Level1Code, other.Level1Code)) != 0)
			return val;

		if ((val = string.CompareOrdinal(this.Level2Code, other.Level2Code)) != 0)
			return val;

		if ((val = string.CompareOrdinal(this.Level3Code, other.Level3Code)) != 0)
			return val;

		return string.CompareOrdinal(this.Level4Code, other.Level4Code);
	}

	/// <summary>
	/// A null argument sorts after this value; any object that is not an AddressCode throws
	/// ArgumentException.
	/// </summary>
	public readonly int CompareTo(object? obj)
	{
		if (obj is AddressCode addressCode)
			return this.CompareTo(addressCode);

		if (obj == null)
			return 1;

		throw new ArgumentException(string.Format(Resources.IsNotATypeOf, nameof(obj), nameof(AddressCode)), nameof(obj));
	}

	/// <summary>
	/// Same level order as CompareTo, but each level goes through the CompareNaturalTo string
	/// extension with ordinal comparison; the relational operators below use CompareTo, not this.
	/// </summary>
	public readonly int CompareNaturalTo(AddressCode other)
	{
		int val;

		if ((val = this.Level1Code.CompareNaturalTo(other.Level1Code, StringComparison.Ordinal)) != 0)
			return val;

		if ((val = this.Level2Code.CompareNaturalTo(other.Level2Code, StringComparison.Ordinal)) != 0)
			return val;

		if ((val = this.Level3Code.CompareNaturalTo(other.Level3Code, StringComparison.Ordinal)) != 0)
			return val;

		return this.Level4Code.CompareNaturalTo(other.Level4Code, StringComparison.Ordinal);
	}

	public readonly int CompareNaturalTo(object? obj)
	{
		if (obj is AddressCode addressCode)
			return this.CompareNaturalTo(addressCode);

		if (obj == null)
			return 1;

		throw new ArgumentException(string.Format(Resources.IsNotATypeOf, nameof(obj), nameof(AddressCode)), nameof(obj));
	}

	public static bool operator ==(AddressCode addressCode1, AddressCode addressCode2)
	{
		return addressCode1.Equals(addressCode2);
	}

	public static bool operator !=(AddressCode addressCode1, AddressCode addressCode2)
	{
		return !addressCode1.Equals(addressCode2);
	}

	public static bool operator <(AddressCode addressCode1, AddressCode addressCode2)
	{
		return addressCode1.CompareTo(addressCode2) < 0;
	}

	public static bool operator >(AddressCode addressCode1, AddressCode addressCode2)
	{
		return addressCode1.CompareTo(addressCode2) > 0;
	}

	public static bool operator <=(AddressCode addressCode1, AddressCode addressCode2)
	{
		return addressCode1.CompareTo(addressCode2) <= 0;
	}

	public static bool operator >=(AddressCode addressCode1, AddressCode addressCode2)
	{
		return addressCode1.CompareTo(addressCode2) >= 0;
	}

	/// <summary>
	/// Needs at least five characters and returns the first two: "13101" gives "13", while "131"
	/// gives an empty string.
	/// </summary>
	public static string ToPrefectureCode(string? code)
	{
		return !(code?.Length >= 5) ? string.Empty : code![..2];
	}

	/// <summary>
	/// Returns the last three characters of any code with three or more: "13101" gives "101".
	/// </summary>
	public static string ToMunicipalityCode(string? code)
	{
		return !(code?.Length >= 3) ? string.Empty : code![^3..];
	}

	/// <summary>
	/// Joins only a two-character head with a tail of three or more characters, the reverse of the
	/// two helpers above: "13" and "101" give "13101"; any other lengths, or null, give an empty
	/// string.
	/// </summary>
	public static string ToLevel1Code(string? prefectureCode, string? municipalityCode)
	{
		if (prefectureCode?.Length == 2 && municipalityCode?.Length >= 3)
			return prefectureCode + municipalityCode;

		return string.Empty;
	}

	/// <summary>
	/// Clears the given level and every deeper one, so Trim(2) keeps only level 1 and Trim(1)
	/// empties the whole code.
	/// </summary>
	public void Trim(int level)
	{
		switch (level)
		{
			case 1:
				this.Level1Code = string.Empty;
				this.Level2Code = string.Empty;
				this.Level3Code = string.Empty;
				this.Level4Code = string.Empty;
				break;

			case 2:
				this.Level2Code = string.Empty;
				this.Level3Code = string.Empty;
				this.Level4Code = string.Empty;
				break;

			case 3:
				this.Level3Code = string.Empty;
				this.Level4Code = string.Empty;
				break;

			case 4:
				this.Level4Code = string.Empty;
				break;

			default:
				throw new IndexOutOfRangeException(string.Format(Resources.LevelOutOfRange, level));
		}
	}

	/// <summary>
	/// The struct parameter is a copy, so the caller's value stays unchanged and the trimmed copy
	/// is returned.
	/// </summary>
	public static AddressCode Trim(AddressCode addressCode, int level)
	{
		addressCode.Trim(level);
		return addressCode;
	}

	private string? level1Code = level1Code ?? string.Empty;
	private string? level2Code = level2Code ?? string.Empty;
	private string? level3Code = level3Code ?? string.Empty;
	private string? level4Code = level4Code ?? string.Empty;

	/// <summary>
	/// Also equals default(AddressCode), since its null fields read back as empty strings.
	/// </summary>
	public static readonly AddressCode Empty = new(string.Empty, string.Empty, string.Empty, string.Empty);
}
