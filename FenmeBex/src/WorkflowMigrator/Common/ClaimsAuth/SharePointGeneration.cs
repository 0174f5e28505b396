namespace FenmeBex.WorkflowMigrator.Common.ClaimsAuth
{
    /// <summary>
    /// SharePoint release of a site, from the server's major version (14 and 15).
    /// </summary>
    public enum SharePointGeneration
    {
        Unknown,
        Sp2010,
        Sp2013
    }
}
