namespace DioVISTAMgrLib.Auths
{

    class Product
    {
        /// <summary>
        /// Hiword of Hiword
        /// </summary>
        public byte Major { get; }
        /// <summary>
        /// Loword of Hiword
        /// </summary>
        public byte Minor { get; }
        /// <summary>
        /// Hiword of Loword
        /// </summary>
        public byte Patch { get; }
        /// <summary>
        /// Loword of Loword
        /// </summary>
        public byte Revision { get; }
        public int Edition { get; }

        public Product(uint version, ushort edition)
        {
            Major = (byte)(version >> 24);
            Minor = (byte)(version >> 16);
            Patch = (byte)(version >> 8);
            Revision = (byte)version;
            Edition = edition;
        }

        public string VersionText
        {
            get => string.Format("{0}.{1}.{2}.{3}", Major, Minor, Patch, Revision);
        }

        public string EditionText
        {
            get
            {
                // Only edition 0 has a name; any other value, such as 3, is reported as
                // "Unknown(3)".
                if (Edition == 0)
                {
                    return "Professional";
                }
                return string.Format("Unknown({0})", Edition);
            }
        }
    }
}
