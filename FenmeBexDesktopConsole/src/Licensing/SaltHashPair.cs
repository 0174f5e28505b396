/*
 * Holds a hash together with the salt it was made with; both are set only by the constructor.
 */
namespace FenmeBex.DesktopConsole.Licensing
{
    public class SaltHashPair
    {
        public SaltHashPair(string hash, byte[] salt)
        {
            Hash = hash;
            Salt = salt;
        }
        public string Hash { get; private set; }
        public byte[] Salt { get; private set; }
    }
}
