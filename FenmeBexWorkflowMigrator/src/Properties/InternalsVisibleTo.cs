// The command line (WorkflowMigratorCon) runs the console's headless save actions and texts.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("WorkflowMigratorCon")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("FenmeBex.Tests")]
