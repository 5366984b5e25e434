// Stand-in for the .NET Framework's HMACRIPEMD160, which .NET no longer has: a keyed hash
// algorithm that hands the work on to BouncyCastle's HMAC over RIPEMD-160.
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Parameters;

namespace System.Security.Cryptography
{
    public class HMACRIPEMD160 : HashAlgorithm
    {
        private readonly HMac mac = new HMac(new RipeMD160Digest());
        private readonly byte[] key;

        public HMACRIPEMD160(byte[] key)
        {
            this.key = key;
            HashSizeValue = 160;
            Initialize();
        }

        public override void Initialize()
        {
            mac.Init(new KeyParameter(key));
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            mac.BlockUpdate(array, ibStart, cbSize);
        }

        protected override byte[] HashFinal()
        {
            byte[] result = new byte[mac.GetMacSize()];
            mac.DoFinal(result, 0);
            return result;
        }
    }
}
