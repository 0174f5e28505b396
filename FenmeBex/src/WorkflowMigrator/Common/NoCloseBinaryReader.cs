using System.IO;
using System.Text;

namespace FenmeBex.WorkflowMigrator.Common
{
    /// <summary>
    /// Binary reader that leaves its stream open when it is disposed.
    /// </summary>
    public class NoCloseBinaryReader : BinaryReader
    {
        public NoCloseBinaryReader(Stream input, Encoding encoding) : base(input, encoding, true)
        {
        }
    }
}
