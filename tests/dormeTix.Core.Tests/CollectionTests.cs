/*
 * Exercises the collections through their public behaviour: a sorted dictionary that keeps
 * duplicate keys in insertion order, a least-recently-used cache and a weak-reference list. It
 * also checks XML round trips of a dictionary and a keyed collection, and a combinator that yields
 * each pick of one item per set.
 */
using System.Xml.Serialization;

using dormeTix.Core.Algorithms;
using dormeTix.Core.Collections;

using Xunit;

namespace dormeTix.Core.Tests;

public class CollectionTests
{
	/// <summary>
	/// Walks from First along Next and stops on reaching Last without printing it. Last is
	/// therefore an end marker, while Tail is the final entry (key 9 below).
	/// </summary>
	private static string Keys(MultipleSortedDictionary<int, string> dict)
	{
		string result = "";
		for (var node = dict.First; !ReferenceEquals(node, dict.Last); node = node.Next)
			result += node.Key + node.Value + " ";
		return result.TrimEnd();
	}

	[Fact]
	public void MultipleSortedDictionaryKeepsDuplicatesInOrder()
	{
		MultipleSortedDictionary<int, string> dict = new();
		foreach (string entry in "5 3a 8 3b 1 9 3c 7 2 6 4".Split(' '))
			dict.Add(entry[0] - '0', entry.Substring(1));
		Assert.True(dict.Verify());
		Assert.Equal("1 2 3a 3b 3c 4 5 6 7 8 9", Keys(dict));

		// By these asserts, LowerBound gives the last node whose key is at most the argument ("c",
		// the third 3). UpperBound gives the first node with a greater key. Each returns null when
		// no node qualifies.
		Assert.Equal("c", dict.LowerBound(3).Value);
		Assert.Equal(4, dict.UpperBound(3).Key);
		Assert.Null(dict.LowerBound(0));
		Assert.Null(dict.UpperBound(9));
		Assert.Equal(9, dict.Tail.Key);

		// Removes from the first node after key 2 (3a) up to, but not including, the first node
		// after key 6 (7).
		dict.RemoveRange(dict.UpperBound(2), dict.UpperBound(6));
		Assert.True(dict.Verify());
		Assert.Equal("1 2 7 8 9", Keys(dict));

		var node = dict.Find(8)!;
		dict.Remove(node);
		// A removed node can be added again, but adding it while it is already in the dictionary
		// throws.
		dict.Add(node);
		Assert.Throws<InvalidOperationException>(() => dict.Add(node));
		dict.Clear();
		Assert.True(dict.Empty);
	}

	[Fact]
	public void LRUDictionaryEvictsTheLeastRecentlyUsed()
	{
		LRUDictionary<string, int> lru = new(2);
		lru.Add("a", 1);
		lru.Add("b", 2);
		// Reading "a" makes it the most recent entry, so adding "c" beyond the capacity of two
		// evicts "b".
		Assert.True(lru.TryGetValue("a", out _));
		lru.Add("c", 3);
		Assert.False(lru.TryGetValue("b", out _));
		Assert.True(lru.TryGetValue("a", out int a) && a == 1);
		Assert.Equal(2, lru.Count);
	}

	[Fact]
	public void WeakReferenceListDropsCollectedItems()
	{
		object kept = new();
		WeakReferenceList<object> list = new();
		list.Add(kept);
		// Added from a thread that has ended, so no stale stack slot keeps them alive under Mono's
		// conservative stack scan.
		Thread thread = new(() => AddGarbage(list));
		thread.Start();
		thread.Join();
		GC.Collect();
		GC.WaitForPendingFinalizers();

		// AddNew refuses kept because it is already present, and the count of 1 shows the three
		// collected objects were dropped.
		Assert.False(list.AddNew(kept));
		Assert.Equal(1, list.Count);
		Assert.Equal([kept], list.ToArray());
		Assert.True(list.Remove(kept));
		Assert.False(list.Contains(kept));
		GC.KeepAlive(kept);
	}

	private static void AddGarbage(WeakReferenceList<object> list)
	{
		for (int i = 0; i < 3; i++)
			list.Add(new object());
	}

	public class Item : IGenericKeyedCollectionItem<string>
	{
		public string Key { get; set; } = "";
		public int Size { get; set; }
	}

	[Fact]
	public void XmlRoundTrips()
	{
		SerializableDictionary<string, int> dict = new() { ["one"] = 1, ["two"] = 2 };
		// The ordinal case-insensitive comparer lets "b" find the item keyed "B".
		GenericKeyedCollection<string, Item> items = new(StringComparer.OrdinalIgnoreCase) { new() { Key = "a", Size = 1 }, new() { Key = "B", Size = 2 } };

		var dictCopy = RoundTrip(dict);
		var itemsCopy = RoundTrip(items);

		Assert.Equal(dict.OrderBy(p => p.Key), dictCopy.OrderBy(p => p.Key));
		Assert.Equal(2, itemsCopy.GetValue("B")!.Size);
		Assert.Equal(2, items.GetValue("b")!.Size);
		Assert.Null(itemsCopy.GetValue("c"));
		Assert.Empty(RoundTrip(new SerializableDictionary<string, int>()));
	}

	private static T RoundTrip<T>(T value)
	{
		XmlSerializer serializer = new(typeof(T));
		StringWriter writer = new();
		serializer.Serialize(writer, value);
		return (T)serializer.Deserialize(new StringReader(writer.ToString()));
	}

	[Fact]
	public void EnumeratorCombinatorCombinesUniqueOrNot()
	{
		int[][] sets = [[1, 2], [1, 3]];
		// The first position varies fastest. With an equality test, picks holding two equal items
		// such as "1,1" are left out, and a set with no items yields nothing.
		Assert.Equal(["1,1", "2,1", "1,3", "2,3"], new EnumeratorCombinator<int>(sets).Select(c => string.Join(",", c)));
		Assert.Equal(["2,1", "1,3", "2,3"], new EnumeratorCombinator<int>(sets, (a, b) => a == b).Select(c => string.Join(",", c)));
		Assert.Empty(new EnumeratorCombinator<int>([[1], []]));
	}

	[Fact]
	public void EnumeratorCombinatorCarriesWhenNoLowerValueIsUnique()
	{
		static string[] Unique(string[][] sets) => new EnumeratorCombinator<string>(sets, (x, y) => x == y).Select(c => string.Join(",", c)).ToArray();
		// Restarting position 0 finds nothing unique against "a", so position 1 moves on to "c".
		Assert.Equal(["a,b", "a,c"], Unique([["a"], ["b", "a", "c"]]));
		// Priming position 1 finds nothing unique against "a", so position 2 moves on to "c".
		Assert.Equal(["b,a,c"], Unique([["a", "b"], ["a"], ["a", "c"]]));
	}
}
