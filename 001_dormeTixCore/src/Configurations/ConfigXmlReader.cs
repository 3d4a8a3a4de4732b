using System.Configuration.Internal;
using System.IO;
using System.Xml;

namespace dormeTix.Core.Configurations
{
    /// <summary>
    /// 1要素だけ読み戻しができるXmlTextReader
    /// </summary>
    public sealed class ConfigXmlReader : XmlTextReader, IConfigErrorInfo
    {
        private readonly string fileName;
        private bool hasUnread;
        private bool lastReadResult;

        public ConfigXmlReader(string fileName) : base(fileName)
        {
            this.fileName = fileName;
            hasUnread = false;
            // With no resolver, external DTDs and entities are never fetched.
            XmlResolver = null;
        }

        public ConfigXmlReader(string fileName, TextReader input) : base(fileName, input)
        {
            this.fileName = fileName;
            hasUnread = false;
            XmlResolver = null;
        }

        public override bool Read()
        {
            // After Unread, the next Read returns the previous result without advancing, so the
            // reader stays on the same node. Only one step back is kept.
            if (hasUnread)
            {
                hasUnread = false;
            }
            else
            {
                lastReadResult = base.Read();
            }
            return lastReadResult;
        }

        public void Unread()
        {
            hasUnread = true;
        }

        /// <summary>
        /// After Unread the next node is the current one, so moving to content takes the step back
        /// instead of leaving it for a later Read. Mono's DeserializeSection starts with
        /// MoveToContent where .NET Framework's starts with Read.
        /// </summary>
        public override XmlNodeType MoveToContent()
        {
            hasUnread = false;
            return base.MoveToContent();
        }

        /// <summary>
        /// This supplies positions for ConfigurationErrorsException built from this reader.
        /// </summary>
        int IConfigErrorInfo.LineNumber => LineNumber;

        /// <summary>
        /// This is the name given at construction, which may be empty.
        /// </summary>
        string IConfigErrorInfo.Filename => fileName;
    }
}
