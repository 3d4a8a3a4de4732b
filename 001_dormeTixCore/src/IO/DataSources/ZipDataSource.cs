using System;
using System.IO;
using System.IO.Compression;

namespace dormeTix.Core.IO.DataSources;

#region ZipDataSource

/// <summary>
/// Reads a ".zip" archive that the base source gives for its default key. Each data key names an
/// entry of the archive, and a null key reads the first entry.
/// </summary>
public class ZipDataSource : DataSourceBase
{
	#region properties

	private readonly IDataSource baseDataSource;

	public override bool Reloadable => baseDataSource?.Reloadable ?? false;

	#endregion

	public ZipDataSource(IDataSource baseDataSource)
	{
		this.baseDataSource = baseDataSource;
	}

	public override void Close()
	{
		(baseDataSource as IDisposable)?.Dispose();
	}

	public override Resource GetInputStream(object? dataKey)
	{
		// The entry is copied out, so the archive and the base stream are closed before returning.
		using var resource = baseDataSource.GetInputStream(null);
		using var archive = new ZipArchive(resource.Stream, ZipArchiveMode.Read);
		var entry = dataKey != null ? archive.GetEntry(dataKey.ToString()) : archive.Entries.FirstOrDefault();
		if (entry == null)
		{
			throw new FileNotFoundException(string.Format(Properties.Resources.FileNotFound, dataKey), dataKey?.ToString());
		}

		var memStream = new MemoryStream();
		using (var entryStream = entry.Open())
		{
			entryStream.CopyTo(memStream);
		}
		memStream.Seek(0, SeekOrigin.Begin);
		return new(memStream, resource.Description + "/" + entry.FullName);
	}

	public override void WriteInfo(IWritable writable)
	{
		baseDataSource.WriteInfo(writable);
	}

	internal static IDataSource? FromArgs(ICreateDataSourceContext context)
	{
		// As with ".gz", only top-level arguments are wrapped; the archive itself comes from the
		// same argument list at depth 1.
		if (context.CallDepth == 0 && context.Arg0.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
		{
			return new ZipDataSource(context.Create(context.Args));
		}

		return null;
	}
}

#endregion
