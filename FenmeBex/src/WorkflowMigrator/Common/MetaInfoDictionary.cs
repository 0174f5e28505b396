using System;
using System.Collections.Generic;

namespace FenmeBex.WorkflowMigrator.Common
{
    /// <summary>
    /// FrontPage RPC document properties: keys are <see cref="MetaInfoProperty"/> names, values made by
    /// its encoders. Keys compare case-insensitively, as the server does.
    /// </summary>
    public class MetaInfoDictionary : Dictionary<string, string>
    {
        public MetaInfoDictionary() : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }
}
