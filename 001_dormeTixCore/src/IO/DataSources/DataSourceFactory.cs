/*
 * Turns a short text description into an IDataSource that stream readers use, and provides the
 * sources behind it: gzip wrappers, HTTP downloads, in-memory buffers with transactions, and a
 * null source. DataSourceFactory.Create splits a semicolon-separated string into trimmed
 * arguments. If no type name is given, it offers them to each creator delegate in turn. Otherwise
 * it resolves the type by alias or by name and builds it through reflection. Context objects carry
 * the arguments and a call depth, so that a creator can ask the factory for an inner source.
 * Location strings pass through DataSourceVariables, whose static map must be filled by
 * LoadConfiguration before any placeholder can resolve.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Cache;
using dormeTix.Core.Extensions;
using dormeTix.Core.Transactions;
using dormeTix.Core.Utilities;

namespace dormeTix.Core.IO.DataSources;

#region DataSourceFactory

public class DataSourceFactory : IDataSourceFactory
{
	/// <summary>
	/// Shared instance with only the built-in creators and the GZipDataSource alias.
	/// </summary>
	public static readonly DataSourceFactory Default = new DataSourceFactory();

	#region Creators

	/// <summary>
	/// Each creator returns null to decline the arguments, and the first non-null result wins, so
	/// list order decides precedence.
	/// </summary>
	protected readonly List<Func<ICreateDataSourceContext, IDataSource>> creators;

	public DataSourceFactory(params Func<ICreateDataSourceContext, IDataSource>[] creators) : this(null, creators)
	{
	}

	#endregion

	#region KnownDataSources

	private static readonly Type[] ICreateDataSourceContextType = { typeof(ICreateDataSourceContext) };

	protected readonly Dictionary<string, Type> knownDataSources = new()
															 	   {
																   	   { "GZipDataSource", typeof(GZipDataSource) },
																   };

	public DataSourceFactory(KeyValuePair<string, Type>[]? knownDataSources, params Func<ICreateDataSourceContext, IDataSource>[] creators)
	{
		// The collection initializer runs after the list is copied from the caller's delegates, so
		// caller-supplied creators are tried before the Zip, GZip, Http and plain DataSource
		// creators.
		this.creators = new(creators)
						{
							ZipDataSource.FromArgs,
							GZipDataSource.FromArgs,
							HttpDataSource.FromArgs,
							DataSource.FromArgs,
						};
		if (knownDataSources != null)
		{
			foreach (var source in knownDataSources)
			{
				// The indexer assignment lets a caller-supplied alias replace a built-in one with
				// the same key rather than throwing.
				this.knownDataSources[source.Key] = source.Value;
			}
		}
	}

	#endregion

	public virtual IDataSource Create(string typeName, string value)
	{
		if (value == null)
		{
			value = string.Empty;
		}

		return Create(typeName, Array.ConvertAll(value.Split(';'), s => s.Trim()).RemoveAll(x => x.Length == 0), 0);
	}

	protected virtual IDataSource Create(string typeName, string[] args, int callDepth)
	{
		// Creators are consulted only when no type name was given and there is at least one
		// argument; otherwise control falls through to type resolution.
		if (string.IsNullOrEmpty(typeName) && args.Length != 0)
		{
			// try the registered creators
			var context = new Context(this, args, callDepth);
			foreach (var creator in creators)
			{
				var dataSource = creator(context);
				if (dataSource != null)
				{
					return dataSource;
				}
			}
		}

		if (typeName == null)
		{
			throw new ArgumentNullException(nameof(typeName));
		}

		// Aliases in knownDataSources are checked before Type.GetType, and the second argument
		// makes an unknown name throw instead of returning null.
		var type = knownDataSources.GetValue(typeName) ?? Type.GetType(typeName, true);
		// A type with a constructor taking ICreateDataSourceContext receives the factory context,
		// so it can build nested sources; any other type gets the raw string arguments as
		// constructor arguments.
		if (type.GetConstructor(ICreateDataSourceContextType) != null)
		{
			return Utility.CreateInstance<IDataSource>(type,
													   new Context(this, args, callDepth));
		}

		return Utility.CreateInstance<IDataSource>(type, args);
	}

	#region Context

	private class Context : ICreateDataSourceContext
	{
		public DataSourceFactory Factory { get; }

		public string[] Args { get; }

		public string Arg0 { get; }

		public int CallDepth { get; }

		public IDataSource? Create(string[] args)
		{
			// The nested call passes no type name and raises the depth by one, which lets creators
			// such as GZipDataSource.FromArgs refuse to match again on the same arguments.
			return Factory.Create(null, args, CallDepth + 1);
		}

		public Context(DataSourceFactory factory, string[] args, int callDepth)
		{
			Factory = factory;
			Args = args;
			// Arg0 is the first argument after variable substitution, while Args keeps the
			// unsubstituted strings.
			Arg0 = DataSourceVariables.SubstituteParameters(args[0])!;
			CallDepth = callDepth;
		}
	}

	#endregion
}

#endregion

#region DataSourceVariables

public static class DataSourceVariables
{
	/// <summary>
	/// Process-wide map shared by every factory and data source; LoadConfiguration replaces its
	/// whole content.
	/// </summary>
	private static readonly Dictionary<string, string> variablesMap = new();

	public static void LoadConfiguration(Configurations.VariableConfigurationElementCollection? variables)
	{
		// Clearing first means a null collection leaves no variables defined at all. Elements with
		// an empty name are skipped, and a repeated name keeps its last value.
		variablesMap.Clear();
		if (variables == null)
		{
			return;
		}

		foreach (Configurations.VariableConfigurationElement variableElement in variables)
		{
			string variableName = variableElement.Name;
			string variableValue = variableElement.Value;
			if (!string.IsNullOrEmpty(variableName))
			{
				variablesMap[variableName] = variableValue;
			}
		}
	}

	[return: NotNullIfNotNull("format")]
	public static string? SubstituteParameters(string? format)
	{
		if (string.IsNullOrEmpty(format))
		{
			return format;
		}

		return StringUtility.SubstituteParameters(format, ResolveVariable);
	}

	public static string ResolveVariable(string name)
	{
		if (variablesMap.TryGetValue(name, out var variable))
		{
			return variable;
		}

		// Any placeholder without a configured value aborts the substitution with a
		// FormatException naming the variable.
		throw new FormatException(string.Format(Properties.Resources.UndefinedParameter, name));
	}
}

#endregion

#region GZipDataSource

public class GZipDataSource : DataSourceBase
{
	#region properties

	private readonly IDataSource baseDataSource;

	/// <summary>
	/// Reloadability is whatever the wrapped source reports.
	/// </summary>
	public override bool Reloadable => baseDataSource?.Reloadable ?? false;

	#endregion

	public GZipDataSource(string location, params object[] args)
	{
		var parser = new BaseDataSourceParameterParser(location);
		// Parsing starts at index 0 here because location is passed separately and args holds only
		// options.
		ParameterHelper.ParseParameters(parser, args, 0);

		if (string.IsNullOrEmpty(parser.BaseDataSource))
		{
			// Without a BaseDataSource option, the compressed data is read through a plain
			// DataSource at the same location.
			baseDataSource = new DataSource(location);
		}
		else
		{
			baseDataSource = Utility.CreateInstance<IDataSource>(parser.BaseDataSource, parser.Args.ToArray());
		}
	}

	public GZipDataSource(ICreateDataSourceContext context)
	{
		var parser = new BaseDataSourceParameterParser(context.Arg0);
		// Index 1 skips the location in Args[0], which was already used to build the parser.
		ParameterHelper.ParseParameters(parser, context.Args, 1);
		if (string.IsNullOrEmpty(parser.BaseDataSource))
		{
			// The same arguments go back to the factory one level deeper, where the depth check in
			// FromArgs keeps this creator from wrapping a second time.
			baseDataSource = context.Create(context.Args);
		}
		else
		{
			baseDataSource = Utility.CreateInstance<IDataSource>(parser.BaseDataSource, parser.Args.ToArray());
		}
	}

	public GZipDataSource(IDataSource baseDataSource)
	{
		this.baseDataSource = baseDataSource;
	}

	public override void Close()
	{
		(baseDataSource as IDisposable)?.Dispose();
	}

	public override Resource GetInputStream(object? dataKey)
	{
		// Each key is mapped to its compressed name, for example "data" becomes "data.gz"; a null
		// key stays null, so the base source's default entry is read as-is.
		var resource = baseDataSource.GetInputStream(dataKey != null ? dataKey + ".gz" : null);
		return new(new System.IO.Compression.GZipStream(resource.Stream,
														 System.IO.Compression.CompressionMode.Decompress),
				   resource.Description);
	}

	public override void WriteInfo(IWritable writable)
	{
		baseDataSource.WriteInfo(writable);
	}

	internal static IDataSource? FromArgs(ICreateDataSourceContext context)
	{
		// Matching only at depth 0 on a case-insensitive ".gz" suffix means "file.GZ" is wrapped
		// once, and the inner factory call then resolves the same arguments through the later
		// creators.
		if (context.CallDepth == 0 && context.Arg0.EndsWith(".gz", StringComparison.OrdinalIgnoreCase))
		{
			return new GZipDataSource(context.Create(context.Args));
		}

		return null;
	}
}

#endregion

#region HttpDataSource

public class HttpDataSource : HttpDataSourceBase
{
	private readonly Uri directory;

	public Uri Location { get; private set; }

	#region constructors

	public HttpDataSource(string location, params object[] args) : base(args)
	{
		location = DataSourceVariables.SubstituteParameters(location)!;
		Location = directory = new(location);
		if (!location.EndsWith("/"))
		{
			directory = new(location + "/");
		}
	}

	public HttpDataSource(Uri location) : base(null)
	{
		Location = directory = location;
	}

	#endregion

	protected override Uri GetDataUri(object? dataKey)
	{
		var baseUri = Location;
		if (dataKey != null)
		{
			// A null key fetches Location itself; any other key is resolved relative to directory
			// through its ToString.
			baseUri = new(directory, dataKey.ToString());
		}

		return baseUri;
	}

	public override void WriteInfo(IWritable writable)
	{
		writable.WriteLine($"   http url={Location}");
	}

	internal static IDataSource? FromArgs(ICreateDataSourceContext context)
	{
		// The prefix check is ordinal and case-sensitive, so "HTTP:" is not claimed by this
		// creator.
		if (context.Arg0.StartsWith("http:", StringComparison.Ordinal) || context.Arg0.StartsWith("https:", StringComparison.Ordinal))
		{
			string[]? args = null;
			if (context.Args.Length > 1)
			{
				args = new string[context.Args.Length - 1];
				Array.Copy(context.Args, 1, args, 0, args.Length);
			}

			// Args[0] is passed unsubstituted because the constructor performs the substitution;
			// the remaining arguments become the option list, or null when there are none.
			return new HttpDataSource(context.Args[0], args);
		}

		return null;
	}
}

#endregion

#region HttpDataSourceBase

public abstract class HttpDataSourceBase : DataSourceBase, Utilities.IParameterParser
{
	#region fields

	private RequestCachePolicy cachePolicy;
	private bool enableCompression;

	#endregion

	#region constructors

	protected HttpDataSourceBase(object?[]? args)
	{
		// Starts from the process-wide default policy until a useCache option overrides it.
		cachePolicy = HttpWebRequest.DefaultCachePolicy;
		if (args != null)
		{
			ParameterHelper.ParseParameters(this, args);
		}
	}

	#endregion

	#region public virtual bool ParseParameter(string key, string value)

	/// <summary>
	/// Returning false reports the key as not handled by this class.
	/// </summary>
	public virtual bool ParseParameter(string key, string value)
	{
		switch (key)
		{
			case "useCache":
				// True allows cached responses when available, and false always goes to the
				// server.
				cachePolicy = new(ParameterHelper.GetBool(key, value)
									  ? RequestCacheLevel.CacheIfAvailable
									  : RequestCacheLevel.BypassCache);
				return true;
			case "enableCompression":
				enableCompression = ParameterHelper.GetBool(key, value);
				return true;
			default:
				return false;
		}
	}

	#endregion

	protected abstract Uri GetDataUri(object? dataKey);

	#region IDataSource 成员

	#region public override Resource GetInputStream(object dataKey = null)

	public override Resource GetInputStream(object? dataKey = null)
	{
		try
		{
			var uri = GetDataUri(dataKey);
			var req = WebRequest.Create(uri);
			req.CachePolicy = cachePolicy;
			if (enableCompression)
			{
				// 只有http的协议才支持压缩, 如 ftp 不支持压缩
				if (req is HttpWebRequest httpRequest)
				{
					httpRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
				}
			}

			var resp = req.GetResponse();
			var input = resp.GetResponseStream();
			return new WebResource(resp, input, uri.AbsoluteUri);
		}
		catch (WebException exception)
		{
			// The && binds before ||, so the condition means either a 404 response or a connection
			// failure; both become UnretryableException, while other web errors are rethrown
			// unchanged.
			if (exception.Response is HttpWebResponse httpResponse
			 && httpResponse.StatusCode == HttpStatusCode.NotFound 
			 || exception.Status == WebExceptionStatus.ConnectFailure)
			{
				throw new Exceptions.UnretryableException(exception.Message, exception);
			}

			throw;
		}
	}

	#endregion

	#endregion
}

#endregion

#region MemoryDataSource

public class MemoryDataSource : DataSourceBase
{
	public event EventHandler<MemoryDataSourceEventArgs>? Commit;

	#region properties

	#region EditSupported

	public override bool EditSupported => true;

	#endregion

	#region Reloadable

	/// <summary>
	/// As soon as the stream stored in memory, the value always returns false.
	/// </summary>
	public override bool Reloadable => false;

	#endregion

	#endregion

	#region fields

	/// <summary>
	/// Private sentinel key for the unkeyed stream; DataKey returns it for a null key.
	/// </summary>
	private readonly object DefaultDataKey = new();

	private readonly Dictionary<object, MemoryStream?> iMemStreams = new(); //输入原始数据流
	private readonly Dictionary<object, MemoryStream?> oMemStreams = new(); //输出流
	private readonly HashSet<object> lockObjs = new HashSet<object>();

	#endregion

	#region constructors

	public MemoryDataSource()
	{
	}

	public MemoryDataSource(byte[] bytes) : this(new MemoryStream(bytes))
	{
	}

	public MemoryDataSource(MemoryStream memStream)
	{
		iMemStreams[DefaultDataKey] = memStream;
	}

	#endregion

	/// <summary>
	/// Non-null keys are reduced to their string form, so 1 and "1" address the same entry.
	/// </summary>
	private object DataKey(object? dataKey)
	{
		var key = dataKey?.ToString();
		return key ?? DefaultDataKey;
	}

	#region IDataSource

	public override Resource GetInputStream(object? dataKey = null)
	{
		lock (iMemStreams)
		{
			if (!iMemStreams.TryGetValue(DataKey(dataKey), out var rawStream))
			{
				throw new ArgumentException("data key not found");
			}

			// Each caller gets its own copy positioned at 0, so readers never share a position
			// with one another or with the stored stream.
			var iMemStream = new MemoryStream();
			rawStream.Seek(0, SeekOrigin.Begin);
			rawStream.CopyTo(iMemStream);
			iMemStream.Seek(0, SeekOrigin.Begin);

			return new(iMemStream, "memoryStream");
		}
	}

	#region Close

	public override void Close()
	{
		lock (iMemStreams)
		{
			foreach (MemoryStream? iMemStream in iMemStreams.Values)
			{
				iMemStream?.Dispose();
			}
			iMemStreams.Clear();
		}
	}

	#endregion

	#region WriteInfo

	public override void WriteInfo(IWritable writable)
	{
		writable.WriteLine("   MemoryDataSource=");
	}

	#endregion

	#region Lock

	/// <summary>
	/// Locking always succeeds, and locks are not counted, so one Unlock releases a key however
	/// many times it was locked.
	/// </summary>
	public override bool Lock(object? dataKey = null)
	{
		lock (lockObjs)
		{
			if (!lockObjs.Contains(DataKey(dataKey)))
			{
				lockObjs.Add(DataKey(dataKey));
			}

			return true;
		}
	}

	#region UnLock

	public override void Unlock(object? dataKey = null)
	{
		lock (lockObjs)
		{
			if (lockObjs.Contains(DataKey(dataKey)))
			{
				lockObjs.Remove(DataKey(dataKey));
			}
		}
	}

	#endregion

	#endregion

	#region UnlockAll

	public override void UnlockAll()
	{
		lock (lockObjs)
		{
			lockObjs.Clear();
		}
	}

	#endregion

	#region IsLocked

	public bool IsLocked(object? dataKey = null)
	{
		lock (lockObjs)
		{
			return lockObjs.Contains(DataKey(dataKey));
		}
	}

	#endregion

	#region public override void BeginTransaction(ITransactionSetting setting = null)

	public override void BeginTransaction(ITransactionSetting? setting = null)
	{
		// nothing to do
	}

	#endregion

	#region public override Resource GetOutputStream(object dataKey = null)

	public override Resource? GetOutputStream(object? dataKey = null)
	{
		// Writing is allowed only on a locked key; otherwise null is returned instead of a stream.
		if (!IsLocked(dataKey))
		{
			return null;
		}

		lock (oMemStreams)
		{
			// Repeated requests for the same key within a transaction reuse one pending buffer, so
			// earlier writes are kept.
			if (!oMemStreams.TryGetValue(DataKey(dataKey), out var oMemStream))
			{
				oMemStream = new();
				oMemStreams[DataKey(dataKey)] = oMemStream;
			}

			return new(new BridgeStream(oMemStream), "memoryStream");
		}
	}

	#endregion

	#region public override void CommitTransaction()

	public override void CommitTransaction()
	{
		// Locks are taken in the order iMemStreams then oMemStreams; the other methods take only
		// one of them, so they cannot deadlock with this nesting.
		lock (iMemStreams)
		{
			lock (oMemStreams)
			{
				// set the ouput streams to the input streams
				foreach (var pair in oMemStreams)
				{
					var dataKey = pair.Key;
					var oMemStream = pair.Value;
					if (!iMemStreams.TryGetValue(dataKey, out var iMemStream))
					{
						// A key written for the first time gets an empty original stream for the
						// Commit event.
						iMemStream = new();
					}

					oMemStream.Seek(0, SeekOrigin.Begin); // 设置数据源数据输出区指针
					iMemStream.Seek(0, SeekOrigin.Begin);   // 设置数据源数据输入区指针
					// Handlers see the old and new content both rewound to position 0, before the
					// old content is discarded.
					Commit?.Invoke(this, new(this, iMemStream, oMemStream));
					oMemStream.Seek(0, SeekOrigin.Begin); // 设置数据源数据输出区指针
					iMemStream.Dispose();           // 清空原有数据

					iMemStream = new();              // 创建新数据区
					// The pending bytes are copied into a fresh stream because the output buffer
					// is disposed right after.
					oMemStream.CopyTo(iMemStream);
					oMemStream.Dispose();

					iMemStreams[dataKey] = iMemStream;
				}

				oMemStreams.Clear();
			}
		}
	}

	#endregion

	#region public override void RollbackTransaction()

	/// <summary>
	/// Only pending writes are discarded; committed content and held locks stay as they are.
	/// </summary>
	public override void RollbackTransaction()
	{
		lock (oMemStreams)
		{
			// clear all ouput streams
			foreach (MemoryStream? oMemStream in oMemStreams.Values)
			{
				oMemStream?.Dispose();
			}

			oMemStreams.Clear();
		}
	}

	#endregion

	#endregion
}

/// <summary>
/// Commit payload. OrigStream holds the previously committed bytes, or an empty stream for a new
/// key, and NewStream holds the bytes about to replace them.
/// </summary>
public class MemoryDataSourceEventArgs : EventArgs
{
	public MemoryDataSource DataSource { get; }

	public MemoryStream OrigStream { get; }

	public MemoryStream NewStream { get; }

	public MemoryDataSourceEventArgs(MemoryDataSource dataSource, MemoryStream origStream, MemoryStream newStream)
	{
		DataSource = dataSource;
		OrigStream = origStream;
		NewStream = newStream;
	}
}
#endregion

#region NullDataSource

/// <summary>
/// Stateless placeholder source. Close and WriteInfo do nothing, and every data, lock and
/// transaction operation throws NotSupportedException.
/// </summary>
public class NullDataSource : IDataSource, ITransaction
{
	public static readonly NullDataSource Default = new();

	#region NotSupported Members

	#region Editable

	/// <summary>
	/// Never assigned, so this and Reloadable always read false.
	/// </summary>
	public bool EditSupported { get; }

	#endregion

	#region Reloadable

	public bool Reloadable { get; }

	#endregion

	#region public Resource GetInputStream(object dataKey = null)

	/// <summary>
	/// DoesNotReturn lets nullable flow analysis treat code after these calls as unreachable.
	/// </summary>
	[DoesNotReturn]
	public Resource GetInputStream(object? dataKey = null)
	{
		throw new NotSupportedException();
	}

	#endregion

	#region public void Close()

	public void Close()
	{ }

	#endregion

	#region Lock/LockEx

	[DoesNotReturn]
	public bool Lock(object? dataKey = null)
	{
		throw new NotSupportedException();
	}

	[DoesNotReturn]
	public DataSourceLockInfo LockEx(object? dataKey = null)
	{
		throw new NotSupportedException();
	}

	[DoesNotReturn]
	public void Unlock(object? dataKey = null)
	{
		throw new NotSupportedException();
	}

	[DoesNotReturn]
	public void UnlockAll()
	{
		throw new NotSupportedException();
	}

	#endregion

	#region public Resource GetOutputStream(object dataKey = null)

	[DoesNotReturn]
	public Resource GetOutputStream(object? dataKey = null)
	{
		throw new NotSupportedException();
	}

	#endregion

	#region public void WriteInfo(IWritable writable)

	public void WriteInfo(IWritable writable)
	{ }

	#endregion

	#endregion

	#region ITransaction

	#region public void BeginTransaction(ITransactionSetting setting = null)

	[DoesNotReturn]
	public void BeginTransaction(ITransactionSetting? setting = null)
	{
		throw new NotSupportedException();
	}

	#endregion

	#region public void CommitTransaction()

	[DoesNotReturn]
	public void CommitTransaction()
	{
		throw new NotSupportedException();
	}

	#endregion

	#region public void RollbackTransaction()

	[DoesNotReturn]
	public void RollbackTransaction()
	{
		throw new NotSupportedException();
	}

	#endregion

	#endregion
}

#endregion
