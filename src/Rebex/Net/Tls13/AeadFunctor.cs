namespace Rebex.Net.Tls13
{
    /// <summary>
    /// Class <c>AeadFunctor</c>.
    /// </summary>
    internal class AeadFunctor
    {
        /// <summary>
        /// The tag and block sizes are stored as given, with no check that they fit each other.
        /// </summary>
        private WBlockSize internalWBlockSize;

        private WAesTagSize internalTagSize;

        public AeadFunctor(WAesTagSize tagSize, WBlockSize blockSize)
        {
            TagSize = tagSize;
            WBlockSize = blockSize;
        }

        public WBlockSize WBlockSize
        {
            get => internalWBlockSize;
            private set => internalWBlockSize = value;
        }

        public WAesTagSize TagSize
        {
            get => internalTagSize;
            set => internalTagSize = value;
        }
    }
}
