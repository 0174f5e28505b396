/*
 * Names the command-line vocabulary: Method values match the first argument after the program
 * path, and Target and Parameter names match /Name options, ignoring case.
 */
namespace FenmeBex.WorkflowMigrator.CommandLine
{
  public enum Method
  {
    Save,
    Upload,
    SaveFiles,
    UploadFiles
  }

  public enum Target
  {
    List,
    Workflow
  }

  public enum Parameter
  {
    Filename,
    Overwrite,
    Rename,
    User,
    Password,
    Debug,
    AssociatedList,
    Folder,
    Path,
    Filter,
    IncludeVersionHistory,
    IncludeMajorVersionHistory
  }

  public enum Overwrite
  {
    None,
    Overwrite,
    Rename
  }
}
