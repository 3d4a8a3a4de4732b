namespace dormeTix.Core.Configurations {
    /// <summary>
    /// ロガーの設定コレクション要素。
    /// </summary>
    public class LoggersConfigurationElementCollection : ConfigurationElementCollectionExtBase<LoggerConfigurationElement> {}
}
