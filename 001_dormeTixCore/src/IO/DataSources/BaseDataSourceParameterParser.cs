/*
 * Collects data source parameters: the constructor argument becomes the first entry of Args, the
 * "base" key sets BaseDataSource, and any other key is appended to Args as "key=value".
 * ParseParameter always accepts.
 */
using System.Collections.Generic;
using dormeTix.Core.Properties;
using dormeTix.Core.Utilities;

namespace dormeTix.Core.IO.DataSources
{
  public class BaseDataSourceParameterParser : IParameterParser
  {
    public string BaseDataSource { get; private set; }

    public List<string> Args { get; } = new List<string>();

    public BaseDataSourceParameterParser(string arg)
    {
      Args.Add(arg);
    }

    public bool ParseParameter(string key, string value)
    {
      if (key == "base")
      {
        BaseDataSource = value;
      }
      else
      {
        Args.Add(key + "=" + value);
      }

      return true;
    }
  }
}
